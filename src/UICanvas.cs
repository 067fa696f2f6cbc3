using UnityEngine;
using UnityEngine.UI;

public class UICanvas : MonoBehaviour
{
    public Transform noconnectDialog;
    public Text playerText;
    public GameObject normalTiaozhanPanel;
    public JLTiaozhanBtn tiaozhanBtn;
    public void SetPlayerText()
    {
        playerText.text = GameManager.Instance.totalCoin.ToString("0");
    }
    /// <summary>
    /// Starts the free-reward challenge: one attempt is spent and the button shows what is left.
    /// </summary>
    public void ShowNormalTiaozhan()
    {
        PlayerPrefs.SetInt("tzTimes", PlayerPrefs.GetInt("tzTimes") - 1);
        PlayerPrefs.SetInt("isNormalTiaozhan", 1);
        normalTiaozhanPanel.SetActive(true);
        tiaozhanBtn.Init();
    }
}

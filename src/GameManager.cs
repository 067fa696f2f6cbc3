using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GameObject uiCanvas;
    public GameObject knife;
    public List<Sprite> knifeSpriteList;
    public GameObject csj;
    [HideInInspector]
    public float totalCoin;
    private void Awake()
    {
        Instance = this;
        totalCoin = PlayerPrefs.GetFloat("totalCoin", 0);
    }
    private void Start()
    {
        // The tool stored as equipped stays on the knife after a restart.
        knife.GetComponent<Image>().sprite = knifeSpriteList[PlayerPrefs.GetInt("currKnifeIndex", 0)];
        uiCanvas.GetComponent<UICanvas>().SetPlayerText();
    }
    /// <summary>
    /// Every finished reward video counts toward today's three videos, and toward the tools'
    /// videos when it was started from a tool slot.
    /// </summary>
    public void GetVideoReward()
    {
        PlayerPrefs.SetInt("todayWatchTimes", PlayerPrefs.GetInt("todayWatchTimes", 0) + 1);
        if (PlayerPrefs.GetString("scene", "") == "knifewatch")
        {
            PlayerPrefs.SetInt("knifeWatch", PlayerPrefs.GetInt("knifeWatch", 0) + 1);
        }
    }
    // "offline" is the time the game was left; JLTiaozhanBtn reads it to start a new day.
    private void OnApplicationQuit()
    {
        PlayerPrefs.SetString("offline", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
    }
    private void OnApplicationPause(bool pause)
    {
        if (pause)
            OnApplicationQuit();
    }
}

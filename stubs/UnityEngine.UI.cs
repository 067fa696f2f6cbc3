// Stand-in for the engine's UI components.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>
    /// Unlike Unity's Button, this stub has no onClick event; presses are direct calls made by the
    /// host.
    /// </summary>
    public class Button : Component
    {
        public bool interactable = true;
    }
}

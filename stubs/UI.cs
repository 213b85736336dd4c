// Stand-in for the Unity engine's UI (UnityEngine.UI), not Unity itself: only the members that the game's scripts and
// the start (example/) call. Nothing is drawn; the values are kept for the scripts and the start's `show`.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool raycastTarget = true;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

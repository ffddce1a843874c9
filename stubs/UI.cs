// Stand-in for the Unity engine's UI (UnityEngine.UI): the HUD's texts and images, which hold what
// they would show; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Behaviour { }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

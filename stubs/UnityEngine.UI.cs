// Stand-in for Unity's UI package (UnityEngine.UI): the label, toggle and canvas components the game sets and reads.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Toggle : Component
    {
        public bool isOn = true;
    }

    public class Canvas : Component { }
}

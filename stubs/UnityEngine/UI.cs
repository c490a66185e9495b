// Stand-in for Unity's UI widgets (UnityEngine.UI): MonoBehaviours that hold the value a widget
// would show; nothing is drawn. Written from src/'s calls and shared/standin.md.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Button : MonoBehaviour
    {
    }

    public class Image : MonoBehaviour
    {
        public Color color;
    }
}

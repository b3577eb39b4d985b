// Stand-in for Unity's text mesh, UI graphics (Image, Text) and the drag event of the event system.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnDrag(PointerEventData eventData) { }
    }
}

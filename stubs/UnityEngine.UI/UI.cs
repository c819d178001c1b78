// Stand-in for Unity's UnityEngine.UI (engine not available here): graphics, controls, scroll rect and
// layout groups keep the values they are given; nothing is drawn or laid out. Button.onClick is a working
// UnityEvent. Image.SetNativeSize sizes the rect to the sprite.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Material m_Material;

        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual Texture mainTexture { get { return null; } }
        /// <summary>
        /// When no material is set, this stub creates and keeps a new Material; Unity returns the
        /// shared default material without storing it.
        /// </summary>
        public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }

        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        float m_FillAmount = 1;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }

        public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }

        public override void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>
    /// Unlike Unity's Toggle, this stub has no isOn or onValueChanged.
    /// </summary>
    public class Toggle : Selectable { }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content { get; set; }
        public Vector2 normalizedPosition { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class GraphicRaycaster : UIBehaviour { }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight { get; set; } = -1;
    }

    /// <summary>
    /// These methods compute and place nothing here; in Unity, the layout system calls them to size
    /// and place the child rects.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        protected DrivenRectTransformTracker m_Tracker;

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }
}

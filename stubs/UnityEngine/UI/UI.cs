// Stand-in for the Unity engine (headless): UnityEngine.UI. Nothing is drawn; each component keeps
// what it shows, and a Button turns a pointer click into its onClick.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    [RequireComponent(typeof(RectTransform))]
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
        public float verticalNormalizedPosition { get; set; }

        /// <summary>Headless, there is no layout to redo.</summary>
        public void Rebuild(CanvasUpdate executing) { }
    }
}

// Stand-in for the Unity engine (headless): UnityEngine.EventSystems. There is no graphic
// raycaster: the start and the tests say which UI object the pointer is on (PointerOn), and a
// press or release of button 0 there becomes pointer events, as the real event system sends them.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        static GameObject pointerOn, pressed;

        public static EventSystem current { get; set; }

        /// <summary>Puts the pointer on a UI object; null takes it off.</summary>
        public static void PointerOn(GameObject uiObject) { pointerOn = uiObject; }

        public bool IsPointerOverGameObject()
        {
            return pointerOn && pointerOn.activeInHierarchy;
        }

        void OnEnable() { current = this; }

        void OnDisable()
        {
            if (ReferenceEquals(current, this)) current = null;
        }

        internal static void Reset()
        {
            pointerOn = pressed = null;
        }

        /// <summary>
        /// Down goes to the nearest object up from the pointer's that handles it; up goes to the
        /// object that got the down, and click too when the pointer is still on it.
        /// </summary>
        internal static void ProcessInput()
        {
            if (!current) return;
            var data = new PointerEventData(current);
            if (Input.GetMouseButtonDown(0) && current.IsPointerOverGameObject())
            {
                pressed = Handler<IPointerDownHandler>(pointerOn) ?? Handler<IPointerClickHandler>(pointerOn);
                Send<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            }
            if (Input.GetMouseButtonUp(0) && pressed)
            {
                GameObject target = pressed;
                pressed = null;
                Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                if (current.IsPointerOverGameObject() && ReferenceEquals(Handler<IPointerClickHandler>(pointerOn), target))
                {
                    Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
                }
            }
        }

        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.transform; !(t is null); t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            }
            return null;
        }

        static T[] Handlers<T>(GameObject go)
        {
            return go.components.Where(c => c is Behaviour b && b.isActiveAndEnabled && !b.destroyed).OfType<T>().ToArray();
        }

        static void Send<T>(GameObject go, Action<T> call)
        {
            if (!go) return;
            foreach (T handler in Handlers<T>(go))
            {
                try { call(handler); }
                catch (Exception e) { Debug.LogError(e); }
            }
        }
    }
}

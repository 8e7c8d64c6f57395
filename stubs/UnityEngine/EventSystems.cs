// Stand-in for Unity's event system (UnityEngine.EventSystems): pointer handlers and EventTrigger entries, fed by the
// host (EventSystem.Pointer) with screen points, as a finger on the phone would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored here, whereas Unity's BaseEventData keeps it to
        /// serve currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module { get; set; }
        public Vector2 screenPosition { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// Only the press, release, click and drag events are listed here; Unity's EventTriggerType
    /// also has enter, exit, drop, scroll, select, deselect, move, submit, cancel and
    /// potential-drag entries.
    /// </summary>
    public enum EventTriggerType { PointerDown, PointerUp, PointerClick, Drag, BeginDrag, EndDrag }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        internal void Fire(EventTriggerType type, BaseEventData data)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(data);
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>
        /// A press, an optional drag and a release on one object, in screen points: pointer handlers and EventTrigger
        /// entries on the object get down, begin-drag/drag/end-drag (through each step) and up, then click when the
        /// press did not move.
        /// </summary>
        public static void Pointer(GameObject target, Vector2 from, Vector2 to, int steps = 10, Action betweenSteps = null)
        {
            if (target == null || !target.activeInHierarchy) return;
            var data = Press(target, from);
            // Any movement beyond one point counts as a drag here, while Unity's event system
            // waits until the pointer passes its pixelDragThreshold, 10 pixels by default.
            bool moved = (to - from).magnitude > 1f;
            if (moved)
            {
                data.dragging = true;
                data.pointerDrag = target;
                Send<IBeginDragHandler>(target, EventTriggerType.BeginDrag, data, h => h.OnBeginDrag(data));
                for (int i = 1; i <= steps; i++)
                {
                    Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                    data.delta = p - data.position;
                    data.position = p;
                    Send<IDragHandler>(target, EventTriggerType.Drag, data, h => h.OnDrag(data));
                    betweenSteps?.Invoke();
                }
                Send<IEndDragHandler>(target, EventTriggerType.EndDrag, data, h => h.OnEndDrag(data));
            }
            Release(target, data, !moved);
        }

        /// <summary>A press on the object at the screen point: its pointer-down handlers and entries.</summary>
        public static PointerEventData Press(GameObject target, Vector2 at)
        {
            var data = new PointerEventData(current) { position = at, pressPosition = at, pointerPress = target };
            Send<IPointerDownHandler>(target, EventTriggerType.PointerDown, data, h => h.OnPointerDown(data));
            return data;
        }

        /// <summary>The release of a press: pointer-up, then click when asked (the press did not move).</summary>
        public static void Release(GameObject target, PointerEventData data, bool click)
        {
            Send<IPointerUpHandler>(target, EventTriggerType.PointerUp, data, h => h.OnPointerUp(data));
            data.dragging = false;
            if (click) Send<IPointerClickHandler>(target, EventTriggerType.PointerClick, data, h => h.OnPointerClick(data));
        }

        static void Send<T>(GameObject target, EventTriggerType type, PointerEventData data, Action<T> call) where T : class
        {
            if (!target.activeInHierarchy) return;
            foreach (var c in target.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                if (c is T h) call(h);
                if (c is EventTrigger et && et.triggers.Any(e => e.eventID == type)) et.Fire(type, data);
            }
        }
    }
}

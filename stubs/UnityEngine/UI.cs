// Stand-in for Unity's UI (UnityEngine.UI): buttons, toggles, texts, images and scroll views that hold what the
// game sets; a click comes from the host (Button.Press) or from EventSystem pointer events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material materialField;
        public virtual Material material { get => materialField; set => materialField = value; }
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Empty here; Unity's Image.SetNativeSize resizes the rect to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Filled }
        public Sprite sprite;
        public Sprite overrideSpriteField;
        public Type type;
        public float fillAmount = 1f;
        public Sprite overrideSprite { get => overrideSpriteField ?? sprite; set => overrideSpriteField = value; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactableField = true;
        public virtual bool interactable { get => interactableField; set => interactableField = value; }
        /// <summary>
        /// Only the flag and the active state count; unlike Unity, a parent CanvasGroup that is not
        /// interactable does not block the press.
        /// </summary>
        public bool IsInteractable() => interactableField && isActiveAndEnabled;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
        /// <summary>A tap on the button, as the host makes it: ignored when inactive or not interactable.</summary>
        public bool Press()
        {
            if (!IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.Unregister(this); m_Group = value; m_Group?.Register(this); if (m_IsOn) m_Group?.NotifyOn(this); }
        }

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.ActiveCount() <= 1 && isActiveAndEnabled) return;
            m_IsOn = value;
            if (value) m_Group?.NotifyOn(this);
            if (notify) onValueChanged.Invoke(value);
        }

        public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }

        void OnEnable() => m_Group?.Register(this);
        void OnDisable() => m_Group?.Unregister(this);
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();
        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) => toggles.Remove(t);
        internal int ActiveCount() => toggles.Count(t => t.isOn);
        internal void NotifyOn(Toggle on) { foreach (var t in toggles.ToArray()) if (t != on && t.isOn) t.isOn = false; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        [SerializeField] float m_Value;
        public float value { get => m_Value; set { var v = Mathf.Clamp(value, minValue, maxValue); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public float elasticity = 0.1f;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>
        /// Every active raycast target of this raycaster's canvas (the whole hierarchy when there is none) whose
        /// rectangle (screen pixels: the world position of a screen-space UI object is its screen point) holds the
        /// pointer, front-most first.
        /// </summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponentInParent<Canvas>();
            var hits = (canvas != null ? canvas.transform : transform.root).GetComponentsInChildren<Graphic>()
                .Where(g => g.raycastTarget && g.isActiveAndEnabled && Contains(g.rectTransform, eventData.position))
                .Reverse()
                .Select(g => new RaycastResult { gameObject = g.gameObject, module = this, screenPosition = eventData.position });
            resultAppendList.AddRange(hits);
        }

        static bool Contains(RectTransform rt, Vector2 p)
        {
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            return p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y;
        }
    }
}

/*
 * Routes pointer down, drag and up events from an EventTrigger to the battle's current character,
 * passing the screen position. Init registers the three entries. Dispose runs on disable and
 * destroy and clears the trigger's whole list, so Init must run again after re-enabling.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;
using JALLEVIO.StickmanArcher.Manager;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class CharacterTouchInput : MonoBehaviour
{
        [SerializeField, Required]
        private EventTrigger eventTrigger;

        /// <summary>
        /// Set by an accepted down and cleared by an accepted up. Drag and up are ignored without
        /// it, and further downs are ignored while it is set. Dispose leaves it unchanged.
        /// </summary>
        private bool isTouch;

#region Unity-methods

        private void OnDisable()
        {
        Dispose();
        }

        private void OnDestroy()
        {
        Dispose();
        }

#endregion

#region Open-methods

        /// <summary>
        /// Each call appends three new entries, so calling it twice without Dispose makes each
        /// event reach its handler twice.
        /// </summary>
        public void Init()
        {
        var _eventTrigger = new EventTrigger.Entry
        {
        eventID = EventTriggerType.Drag
        };

        _eventTrigger.callback.AddListener((data) =>
        {
        OnPoiterDrag((PointerEventData)data);
        });

        this.eventTrigger.triggers.Add(_eventTrigger);


        var _mouseDown = new EventTrigger.Entry
        {
        eventID = EventTriggerType.PointerDown
        };

        _mouseDown.callback.AddListener((data) =>
        {
        OnPointerDown((PointerEventData)data);
        });

        this.eventTrigger.triggers.Add(_mouseDown);



        var _mouseUp = new EventTrigger.Entry
        {
        eventID = EventTriggerType.PointerUp
        };

        _mouseUp.callback.AddListener((data) =>
        {
        OnPointerUp((PointerEventData)data);
        });

        this.eventTrigger.triggers.Add(_mouseUp);
        }

        private void Dispose()
        {
        this.eventTrigger.triggers.Clear();
        }

        public virtual void OnPointerDown(PointerEventData data)
        {
        if (BattleManager.Instance.CurrentCharacter != null && !isTouch)
        {
        isTouch = true;
        BattleManager.Instance.CurrentCharacter.OnPointerDown(data.position, true);
        }
        }

        public virtual void OnPoiterDrag(PointerEventData data)
        {
        if (BattleManager.Instance.CurrentCharacter != null && isTouch)
        {
        BattleManager.Instance.CurrentCharacter.OnPointerDrag(data.position, true);
        }

        }

        public virtual void OnPointerUp(PointerEventData data)
        {
        // If CurrentCharacter is null when the up arrives, isTouch stays true and later downs are
        // ignored until an up arrives while a character is set.
        if (BattleManager.Instance.CurrentCharacter != null && isTouch)
        {
        isTouch = false;
        BattleManager.Instance.CurrentCharacter.OnPointerUp(data.position, true);
        }
        }

#endregion

}
}

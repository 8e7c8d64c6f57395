/*
 * Shows one roster slot: an icon tied to a toggle in the shared group, which reports the slot's
 * name through the supplied callback when it turns on. SetHero and SetNPC differ only in how the
 * icon name is found. Both set the toggle from the current selection and store a refresh action
 * that redraws the gray state.
 */
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.HeroList
{
    public class ItemHeroList : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
    {
        [SerializeField]
        [Sirenix.OdinInspector.Required]
        private Toggle toggle;
        [SerializeField]
        [Sirenix.OdinInspector.Required]
        private HeroIconElement heroIcon;

        private Action onRefresh;

        private void OnDisable()
        {
            Dispose();
        }

        /// <summary>
        /// Listeners are removed before isOn is cleared and the group is detached, so recycling a
        /// cell never fires a selection.
        /// </summary>
        private void Dispose()
        {
            heroIcon.DisplayIconLevel(false);
            toggle.group = null;
            toggle.onValueChanged.RemoveAllListeners();
            toggle.isOn = false;
            onRefresh = null;
        }

        public void SetHero(string name, ref string nameSelect, ToggleGroup toggleGroup, Action<string> actionSelectHero)
        {
            Dispose();
            heroIcon.LoadInfoHeroList(name + "_5");
            toggle.group = toggleGroup;
            toggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn && actionSelectHero != null)
                {
                    actionSelectHero(name);
                }
            });
            // Turning the toggle on here fires the new listener, but the selector returns early
            // because the name already equals the selection. nameSelect is only read, never
            // assigned.
            toggle.isOn = name == nameSelect;
            heroIcon.LoadGrayImage(toggle.isOn);
            onRefresh = () =>
            {
                heroIcon.LoadGrayImage(toggle.isOn);
            };
        }

        public void SetNPC(string name, ref string nameSelect, ToggleGroup toggleGroup, Action<string> actionSelectNPC)
        {
            Dispose();
            // The NPC icon name comes from the BaseNPC entry looked up by name.
            heroIcon.LoadInfoHeroList(DataManager.BaseNPC[name].Name);
            toggle.group = toggleGroup;
            toggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn && actionSelectNPC != null)
                {
                    actionSelectNPC(name);
                }
            });
            toggle.isOn = name == nameSelect;
            heroIcon.LoadGrayImage(toggle.isOn);
            onRefresh = () =>
            {
                heroIcon.LoadGrayImage(toggle.isOn);
            };
        }

        public override void RefreshCellView()
        {
            if (onRefresh != null)
            {
                onRefresh();
            }
        }
    }
}

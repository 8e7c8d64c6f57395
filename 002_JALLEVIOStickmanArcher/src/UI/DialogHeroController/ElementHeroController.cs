/*
 * Shows one hero as a selectable toggle inside a scroller row and reports the selected hero
 * through a callback. Each setup first clears the previous listener, on state and group, so a
 * recycled cell never calls an old hero's callback. The toggle starts on only for the hero the
 * player currently controls.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2;
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.DialogHeroController
{
    public class ElementHeroController : EnhancedScrollerCellView
    {
        [SerializeField] private Toggle toggle;
        [SerializeField] private HeroIconElement heroIcon;
        [SerializeField] private GameObject iconController;

        private void OnDisable()
        {
            Dispose();
        }

        private void Dispose()
        {
            toggle.onValueChanged.RemoveAllListeners();
            toggle.isOn = false;
            toggle.group = null;
        }

        public void SetHeroController(HeroInfo heroInfo, ToggleGroup toggleGroup, Action<HeroInfo> onToggleSelect)
        {
            // The reset runs before the group is assigned, so turning the toggle off cannot affect
            // the state of another member of the new group.
            Dispose();
            heroIcon.LoadInfoHero(heroInfo);
            heroIcon.DisableIcon();
            toggle.group = toggleGroup;
            if (heroInfo.ID == Player.Instance.HeroController)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;

            }
            // Only a switch to on reports the hero, so the toggle that turns off when another is
            // chosen sends nothing.
            toggle.onValueChanged.AddListener((isOn) =>
            {
                if(isOn)
                onToggleSelect?.Invoke(heroInfo);     
            });
        }
    }
}

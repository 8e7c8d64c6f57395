/*
 * Shows one skill-party choice as a toggle with its icon. Set joins the toggle to the shared
 * ToggleGroup and reports a selection through the given callback whenever the toggle turns on.
 */
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System;

namespace JALLEVIO.StickmanArcher.UI.SkillParty
{
    public class ElementSkillParty : EnhancedScrollerCellView
    {
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private Image iconSkill;

        void OnDisable()
        {
            Dispose();
        }

        void Dispose()
        {
            // Listeners are removed before isOn is reset, so this reset never fires the selection
            // callback.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.isOn = false;
        }

        public void Set(Data.Constant.SkillParty skillParty, ToggleGroup toggleGroup, Data.Constant.SkillParty skillSelected, Action<Data.Constant.SkillParty> selectSkillParty)
        {
            this.toggle.group = toggleGroup;
            iconSkill.overrideSprite = GameHelper.GetSpriteSkillParty(skillParty);
            this.toggle.onValueChanged.AddListener((isOn) => {
                if(isOn == true && selectSkillParty != null)
                {
                    selectSkillParty(skillParty);
                }
            });
            // The listener is added first, so turning the toggle on here for the selected skill
            // also calls the callback. The grayscale material reflects only the state at this
            // call.
            toggle.isOn = skillParty == skillSelected;
            iconSkill.material = toggle.isOn ? GameManager.Instance.GrayScale : null;
        }
    }
}

/*
 * One scroller row of ElementSkillParty toggles. Set hides all of them, then shows and fills one
 * per given skill, so a short last row leaves the remaining elements hidden.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace JALLEVIO.StickmanArcher.UI.SkillParty
{
    public class SkillPartyRow : EnhancedScrollerCellView
    {
        [SerializeField]
        private List<ElementSkillParty> listElement;

        void OnDisable()
        {
            Dispose();
        }

        void Dispose()
        {
            for (int i = 0; i < listElement.Count; i++)
            {
                listElement[i].gameObject.SetActive(false);
            }
        }
        public void Set(List<Data.Constant.SkillParty> listSkill, ToggleGroup toggleGroup, Data.Constant.SkillParty skillSelected, Action<Data.Constant.SkillParty> selectSkillParty)
        {
            Dispose();
            // Each skill needs an element at the same index, so listSkill must not be longer than
            // listElement; the dialog passes at most three.
            for (int i = 0; i < listSkill.Count; i++)
            {
                listElement[i].gameObject.SetActive(true);
                listElement[i].Set(listSkill[i], toggleGroup, skillSelected, selectSkillParty);
            }
        }
    }
}

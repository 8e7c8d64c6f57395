/*
 * Describes one party skill and the heroes it requires, each requirement giving a base name and a
 * minimum star count. ActiveSkill needs every requirement met by some hero in the list. The list
 * form of HasHeroEnoughCondition needs just one requirement met. The single-hero checks test
 * whether that hero matches any requirement.
 */
using JALLEVIO.StickmanArcher.Data.SkillParty;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data
{
    public class ElementSkillParty
    {
        private string id;
        private int skillStar;
        private Constant.SkillParty skillType;
        private List<DataSkill.HeroInfo> listHeroRequriment;

        /// <summary>
        /// Leaves id and the requirement list null. The check methods read that list, so they need
        /// the other constructor.
        /// </summary>
        public ElementSkillParty() { }
        public ElementSkillParty(int star, Constant.SkillParty skillParty, List<DataSkill.HeroInfo> heroInfos)
        {
            id = GameHelper.GenerateId();
            skillStar = star;
            skillType = skillParty;
            // Stores the caller's list, not a copy, so later changes to that list change the
            // requirements.
            listHeroRequriment = heroInfos;
        }
        public int SkillStar => skillStar;
        public string Id => id;
        public Constant.SkillParty SkillType => skillType;
        public List<DataSkill.HeroInfo> ListHeroRequriment => listHeroRequriment;

        public bool HasHero(HeroInfo heroInfo)
        {
            // Compares the required star with the hero's MaxStar, not its CurrentStar. Example: a
            // requirement of batman at star 3 matches a batman at star 1 with MaxStar 5; the
            // single-hero HasHeroEnoughCondition rejects that same hero.
            return listHeroRequriment.Exists(i => i.BaseName == heroInfo.BaseName && i.CurrentStar <= heroInfo.MaxStar);
        }

        public bool ActiveSkill(List<HeroInfo> heroInfo)
        {
            for(int i = 0; i < listHeroRequriment.Count; i++)
            {
                if (!heroInfo.Exists(hero => hero.BaseName == listHeroRequriment[i].BaseName && hero.CurrentStar >= listHeroRequriment[i].CurrentStar))
                {
                    return false;
                }
            }
            // An empty requirement list returns true here, while the list form of
            // HasHeroEnoughCondition returns false for it.
            return true;
        }

        public bool HasHeroEnoughCondition(List<HeroInfo> listHeroCheck)
        {
            for (int i = 0; i < listHeroRequriment.Count; i++)
            {
                if (listHeroCheck.Exists(hero => hero.BaseName == listHeroRequriment[i].BaseName && hero.CurrentStar >= listHeroRequriment[i].CurrentStar))
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasHeroEnoughCondition(HeroInfo heroCheck)
        {
           return listHeroRequriment.Exists(i => i.BaseName == heroCheck.BaseName && i.CurrentStar <= heroCheck.CurrentStar);
        }
    }
}

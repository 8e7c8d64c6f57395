/*
 * Configures one party skill: its type, the star it starts at and the heroes and star levels it
 * requires. GetAllHeroRequriment expands the configured requirement into one list per star level,
 * and HasSkill checks whether a given hero appears in the requirement. The nested HeroInfo names a
 * hero by base name and star.
 */
using System;
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data.SkillParty
{
    [Serializable]
    public class DataSkill
    {
        [FoldoutGroup("Config")]
        [SerializeField]
        [ReadOnly]
        private string id;

        [FoldoutGroup("Config")]
        [SerializeField]
        private Constant.SkillParty skillType;

        [FoldoutGroup("Config")]
        [SerializeField]
        private int base_star;

        [FoldoutGroup("Config")]
        [SerializeField]
        private List<HeroInfo> listHeroRequriment;

        /// <summary>
        /// Each new instance gets a generated ID; the Id setter can replace it.
        /// </summary>
        public DataSkill()
        {
            id = GameHelper.GenerateId();
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public Constant.SkillParty SkillType
        {
            get { return skillType; }
            set { skillType = value; }
        }

        public List<HeroInfo> ListHeroRequriment
        {
            get { return listHeroRequriment; }
            set { listHeroRequriment = value; }
        }

        public int BaseStar
        {
            get { return base_star; }
            set { base_star = value; }
        }

        /// <summary>
        /// Builds one requirement list per star level from base_star up to 3, raising each required
        /// hero's star by the same step. Example: base_star 1 gives keys 1, 2 and 3, and a hero
        /// needing 2 stars appears with 2, 3 and 4. A base_star above 3 gives an empty dictionary.
        /// </summary>
        public Dictionary<int, List<HeroInfo>> GetAllHeroRequriment()
        {
            Dictionary<int, List<HeroInfo>> hero_request = new Dictionary<int, List<HeroInfo>>();
            int range = 3 - base_star;
            for (int i = 0; i <= range; i++)
            {
                int star = base_star + i;
                List<HeroInfo> _request = new List<HeroInfo>();
                for (int j = 0; j < listHeroRequriment.Count; j++)
                {
                    // Throws if any raised star goes past 5, so the configured stars plus the star
                    // range must stay within 5.
                    if ((listHeroRequriment[j].CurrentStar + i) > 5)
                    {
                        throw new NotSupportedException("sai data skill party, không support hero:  " +
                                                        (listHeroRequriment[j].CurrentStar + i));
                    }

                    HeroInfo request = listHeroRequriment[j];
                    // Builds new entries, so the configured requirement list is never changed.
                    HeroInfo info = new HeroInfo(request.BaseName, request.CurrentStar + i);
                    _request.Add(info);
                }

                hero_request.Add(star, _request);
            }

            return hero_request;
        }

        /// <summary>
        /// Matches on base name and on CurrentStar being equal to the given hero's MaxStar.
        /// </summary>
        public bool HasSkill(Info.HeroInfo heroInfo)
        {
            return listHeroRequriment.Exists(i => i.BaseName == heroInfo.BaseName && i.CurrentStar == heroInfo.MaxStar);
        }

        [Serializable]
        public class HeroInfo
        {
            [SerializeField]
            private string hero_base_name;

            /// <summary>
            /// Not marked SerializeField, so it is not saved with the asset and exists only at
            /// runtime.
            /// </summary>
            private int maxstar;
            [SerializeField]
            private int currrent_star;

            public HeroInfo()
            {
            }

            /// <summary>
            /// The second argument is stored as the current star.
            /// </summary>
            public HeroInfo(string base_name, int max_star)
            {
                hero_base_name = base_name;
                currrent_star = max_star;
            }

            public string BaseName
            {
                get { return hero_base_name; }
                set { hero_base_name = value; }
            }

            public int CurrentStar
            {
                get { return currrent_star; }
                set { currrent_star = value; }
            }

            [Obsolete]
            public int MaxStar
            {
                get { return maxstar; }
                set { maxstar = value; }
            }
        }
    }
}

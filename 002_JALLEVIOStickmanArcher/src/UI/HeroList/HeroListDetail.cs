/*
 * Fills a detail panel for one roster entry: a localized upper-case name, a live character model
 * created under parentCharacter, star icons, skill rows and attack, health and mana regen values.
 * SetHeroInfo gathers every BaseHero sharing a base name. When there are several, it shows
 * previous and next buttons that step currentIndex through them, each step calling LoadBaseHero.
 * SetNPCInfo shows a single BaseNpc with unknown attack and health. Both entry points call Dispose
 * first, which hides all rows, destroys the old model and unhooks the buttons, so listeners do not
 * stack across calls.
 */
using JALLEVIO.StickmanArcher.Data.Base;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.UI.SinglePlayScreen_V2;
using JALLEVIO.StickmanArcher.UI.UpgradeScreen_V2;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace JALLEVIO.StickmanArcher.UI.HeroList
{
    public class HeroListDetail : MonoBehaviour
    {
        [SerializeField]
        private Text characterName;
        [SerializeField]
        private Sprite spriteStarActive;
        [SerializeField]
        private Sprite spriteStarInActve;
        [SerializeField]
        private Button buttonPrevious;
        [SerializeField]
        private Button buttonNext;
        [SerializeField]
        private Transform parentCharacter;
        [SerializeField]
        private List<Image> listStarActive;
        [SerializeField]
        private PropertyHeroInfo propertyInfo;
        [SerializeField]
        private List<SkillHeroInfo> listSkillInfo;

        /// <summary>
        /// Variants of the hero currently shown; set to null by Dispose and rebuilt by SetHeroInfo.
        /// </summary>
        private List<BaseHero> listBaseHero = new List<BaseHero>();

        /// <summary>
        /// Index into listBaseHero of the shown variant. It stays -1 when only one variant exists,
        /// because the navigation buttons are then never shown.
        /// </summary>
        private int currentIndex = -1;

        private void OnDisable()
        {
            // Disabling the panel releases everything, so reopening it needs a new SetHeroInfo or
            // SetNPCInfo call.
            Dispose();
        }

        public void Dispose()
        {
            HiddenSkillInfo();
            HiddenStar();
            HiddenCharacter();

            characterName.text = string.Empty;
            buttonPrevious.gameObject.SetActive(false);
            buttonNext.gameObject.SetActive(false);
            // Removing listeners here keeps the AddListener calls in SetHeroInfo from piling up on
            // repeated selections.
            buttonNext.onClick.RemoveAllListeners();
            buttonPrevious.onClick.RemoveAllListeners();
            listBaseHero = null;
            currentIndex = -1;
            // Both buttons are reset to interactable so the next multi-variant hero starts from a
            // known state before SetHeroInfo disables Previous.
            buttonNext.interactable = true;
            buttonPrevious.interactable = true;
        }

        private void HiddenSkillInfo()
        {
            for (int i = 0; i < listSkillInfo.Count; i++)
            {
                listSkillInfo[i].gameObject.SetActive(false);
            }
        }

        private void HiddenStar()
        {
            for (int i = 0; i < listStarActive.Count; i++)
            {
                listStarActive[i].gameObject.SetActive(false);
            }
        }

        private void HiddenCharacter()
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // the loop and every child is visited.
            for (int i = 0; i < parentCharacter.childCount; i++)
            {
                Destroy(parentCharacter.GetChild(i).gameObject);
            }
        }

        public void SetHeroInfo(string base_name)
        {
            Dispose();
            buttonNext.onClick.AddListener(ButtonNext);
            buttonPrevious.onClick.AddListener(ButtonPrevious);

            listBaseHero = new List<BaseHero>();
            characterName.text = LocalizeKey.GetTranslation(base_name).ToUpper();
            // Several BaseHero entries can share one BaseName; FindAll keeps them in DataManager
            // order, so index 0 is the default variant.
            listBaseHero = DataManager.ListBaseHeroes.FindAll(i => i.BaseName == base_name);
            if (listBaseHero.IsNullOrEmpty())
            {
                // An unknown base name is raised as an exception rather than leaving an empty
                // panel.
                throw new NotSupportedException("don't have base hero name: " + base_name);
            }

            //Default has set first character from list
            if (listBaseHero.Count > 1)
            {
                // With a single variant the buttons stay hidden, as Dispose left them. With
                // several, Previous starts disabled because index 0 is shown first.
                buttonNext.gameObject.SetActive(true);
                buttonPrevious.gameObject.SetActive(true);

                buttonNext.interactable = true;
                buttonPrevious.interactable = false;

                currentIndex = 0;
            }
            // The first variant is looked up again by Name in DataManager.BaseHeroes instead of
            // being passed straight from the list.
            LoadBaseHero(DataManager.BaseHeroes[listBaseHero[0].Name]);
        }

        public void SetNPCInfo(BaseNpc baseNpc)
        {
            Dispose();
            characterName.text = LocalizeKey.GetTranslation(baseNpc.BaseName).ToUpper();
            LoadBaseNPC(baseNpc);
        }

        /// <summary>
        /// Rebuilds the panel for one variant without touching the name or the buttons, which is
        /// why the navigation handlers can call it directly. listStarActive must hold at least
        /// MaxStar images, and listSkillInfo must hold one more entry than the hero has passives,
        /// or the indexing below runs out of range.
        /// </summary>
        public void LoadBaseHero(BaseHero baseHero)
        {
            HiddenSkillInfo();
            HiddenStar();
            HiddenCharacter();
            InitHero(baseHero);
            //Active Star
            for (int i = 0; i < baseHero.MaxStar; i++)
            {
                listStarActive[i].gameObject.SetActive(true);
            }
            var heroInfo = new HeroInfo(baseHero);
            //Active main skill and passive
            listSkillInfo[0].gameObject.SetActive(true);
            // Slot 0 holds the main skill and passives fill slots 1 onward, so a hero with two
            // passives uses slots 0 to 2.
            listSkillInfo[0].SetSkill(heroInfo);
            listSkillInfo[0].ActiveSkill();
            var listPassives = heroInfo.ListPassive;
            for (int i = 0; i < listPassives.Count; i++)
            {
                listSkillInfo[i+1].gameObject.SetActive(true);
                listSkillInfo[i+1].SetPassive(listPassives[i], heroInfo);
                listSkillInfo[i+1].ActiveSkill();
            }

            //Add mana regen, attack and health
            propertyInfo.SetManaRegen(baseHero.ManaRegen);
            propertyInfo.SetValueAttack(baseHero.BaseAttack);
            propertyInfo.SetValueHeath(baseHero.BaseHeath);

        }

        /// <summary>
        /// NPCs get no stars or skill rows; only mana regen comes from data, while attack and
        /// health display a question mark.
        /// </summary>
        public void LoadBaseNPC(BaseNpc baseNpc)
        {
            HiddenSkillInfo();
            HiddenStar();
            HiddenCharacter();
            InitNPC(baseNpc);
            //Add mana regen, attack and health

            propertyInfo.SetManaRegen(baseNpc.ManaRegen);
            propertyInfo.SetValueAttack("?");
            propertyInfo.SetValueHeath("?");
        }

        public void InitHero(BaseHero baseHero)
        {
            gameObject.SetActive(true);
            HiddenCharacter();
            var myGameObject = Resources.Load("Hero/" + baseHero.BaseName + "/" + baseHero.Name) as GameObject;
            GameObject go = Instantiate(myGameObject, parentCharacter);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one * 85;
            go.name = baseHero.Name;
            var heroTypeCharacter = go.GetComponent<Character>();
            // Order 5 on the UIDialogs sorting layer sets where the Spine renderer draws within
            // the dialog.
            heroTypeCharacter.ActorAnimation.OrderLayer = 5;
            heroTypeCharacter.ChangeCosmeticSkil();
            heroTypeCharacter.ActorAnimation.SortLayer = "UIDialogs";
            // A model whose Spine AnimationState is not set is left unanimated instead of being
            // told to play Idle.
            if (heroTypeCharacter.ActorAnimation.ActorSpine.AnimationState != null)
            {
                heroTypeCharacter.ActorAnimation.PlayAnimation("Idle", true);
            }
        }

        public void InitNPC(BaseNpc baseNpc)
        {
            gameObject.SetActive(true);
            HiddenCharacter();
            //Boss
            GameObject myGameObject = null;
            GameObject go = null;
            Character heroTypeCharacter = null;
            // Bosses sit lower (-100) and smaller (70) than other monsters (-50, 80), and they
            // loop Attack without the AnimationState check that the Idle branch uses.
            if (baseNpc.Type == NpcType.Boss)
            {
                myGameObject = Resources.Load("Monster/" + baseNpc.BaseName + "/" + baseNpc.Name) as GameObject;
                go = Instantiate(myGameObject, parentCharacter);
                go.transform.localPosition = new Vector3(0, -100, 0);
                go.transform.localScale = Vector3.one * 70;
                heroTypeCharacter = go.GetComponent<Character>();
                heroTypeCharacter.ActorAnimation.PlayAnimation("Attack", true);
            }
            else
            {
                myGameObject = Resources.Load("Monster/" + baseNpc.BaseName + "/" + baseNpc.Name) as GameObject;
                go = Instantiate(myGameObject, parentCharacter);
                go.transform.localPosition = new Vector3(0, -50, 0);
                go.transform.localScale = Vector3.one * 80;
                heroTypeCharacter = go.GetComponent<Character>();
                if (heroTypeCharacter.ActorAnimation.ActorSpine.AnimationState != null)
                {
                    heroTypeCharacter.ActorAnimation.PlayAnimation("Idle", true);
                }
            }
            go.name = baseNpc.Name;
            heroTypeCharacter.ActorAnimation.OrderLayer = 5;
            heroTypeCharacter.ActorAnimation.SortLayer = "UIDialogs";
        }

        /// <summary>
        /// Previous is disabled on reaching index 0 and Next is re-enabled, so while the buttons
        /// are respected currentIndex stays within listBaseHero. With three variants, going from 1
        /// to 0 disables Previous.
        /// </summary>
        private void ButtonPrevious()
        {
            currentIndex--;
            if (currentIndex == 0)
            {
                buttonPrevious.interactable = false;
            }
            LoadBaseHero(listBaseHero[currentIndex]);
            buttonNext.interactable = true;
        }

        /// <summary>
        /// Works like ButtonPrevious, but Next is disabled at Count - 1. With three variants, two
        /// presses from index 0 reach index 2 and disable Next.
        /// </summary>
        private void ButtonNext()
        {
            currentIndex++;
            if (currentIndex == listBaseHero.Count - 1)
            {
                buttonNext.interactable = false;
            }
            LoadBaseHero(listBaseHero[currentIndex]);
            buttonPrevious.interactable = true;
        }
    }
}

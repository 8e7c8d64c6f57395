/*
 * Shows a hero's attack, health and mana regeneration values as text. SetInfo computes attack and
 * health from the hero's upgrade level and mana regen from its star. The setters let callers write
 * any one label directly, and numeric values are truncated to whole numbers.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Info;
using TMPro;
using UnityEngine;


namespace JALLEVIO.StickmanArcher.UI.UpgradeScreen_V2
{
    public class PropertyHeroInfo : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI labelValueHeath;
        [SerializeField]
        private TextMeshProUGUI labelValueAttack;
        [SerializeField]
        private TextMeshProUGUI labelValueManaRegen;

        void OnDisable()
        {
            Dispose();
        }

        void Dispose()
        {
            this.labelValueAttack.text = string.Empty;
            this.labelValueHeath.text = string.Empty;
            this.labelValueManaRegen.text = string.Empty;
        }

        public void SetInfo(HeroInfo heroInfo)
        {
            Dispose();
            // The cast to int drops the fraction rather than rounding, so 12.9 shows as 12.
            this.labelValueAttack.text = ((int)heroInfo.CalculateAttackUpgradeHero(heroInfo.CurrentLevelUpgrade)).ToString();
            this.labelValueHeath.text = ((int)heroInfo.CalculateHeathValueUpgradeHero(heroInfo.CurrentLevelUpgrade)).ToString();
            this.labelValueManaRegen.text = ((int)heroInfo.CalculateManaRegen(heroInfo.CurrentStar)).ToString();
        }

        public void SetValueHeath(float heath)
        {
            this.labelValueHeath.text = ((int)heath).ToString();
        }
        public void SetManaRegen(float value)
        {
            this.labelValueManaRegen.text = ((int)value).ToString();
        }
        public void SetValueAttack(float value)
        {
            this.labelValueAttack.text = ((int)value).ToString();
        }

        /// <summary>
        /// String overloads write the text as given, without number formatting.
        /// </summary>
        public void SetValueHeath(string value)
        {
            this.labelValueHeath.text = value;
        }
        public void SetManaRegen(string value)
        {
            this.labelValueManaRegen.text = value;
        }
        public void SetValueAttack(string value)
        {
            this.labelValueAttack.text = value;
        }
    }
}

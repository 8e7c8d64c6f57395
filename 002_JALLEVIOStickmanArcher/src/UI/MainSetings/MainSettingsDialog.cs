/*
 * Shows the current language, as a flag sprite and a translated name, in the main settings dialog
 * and opens the language dialog from its button. Show draws the player's stored language and adds
 * the button listener before the base Show; OnDisable removes all listeners so a later Show adds
 * exactly one again. ChangeLanguage is public and can redraw the display for any supported
 * language while the dialog is open.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.UI.LanguageDialog;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.MainSetings
{
    public class MainSettingsDialog : UISystemScreen
    {
        #region VARS

        [SerializeField]
        [Required]
        private Image iconLanguage;
        [SerializeField]
        [Required]
        private Text labelValueLanguage;
        [SerializeField]
        [Required]
        private Button buttonOpenLanguageDialog;

        #endregion
        
        #region METHODS

        public override void Show()
        {
            this.ChangeLanguage(Player.Instance.Language);
            // Added on every Show and removed only in OnDisable, so the two must stay paired for
            // one click to open the language dialog once.
            this.buttonOpenLanguageDialog.onClick.AddListener(() => 
            {
                SoundManager.ButtonClick();
                UIMainViewManager.Instance.LanguageDialog.Show();
            });
            base.Show();
        }

        public override void OnDisable()
        {
            this.buttonOpenLanguageDialog.onClick.RemoveAllListeners();
            base.OnDisable();
        }

        /// <summary>
        /// Each supported language maps to one sprite name in GameManager's UI atlas and one
        /// translation key for its label; both are set in the same case so icon and text agree.
        /// </summary>
        public void ChangeLanguage(ItemLanguage.LanguageType type)
    {
        switch( type )
        {
            case ItemLanguage.LanguageType.English :
                // The sprite is looked up by name on each call, so the UI atlas must hold a sprite
                // under each name used here.
                this.iconLanguage.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("anh");
                this.labelValueLanguage.text = LocalizeKey.GetTranslation("label_english");
                break;
                case ItemLanguage.LanguageType.Russian :
                this.iconLanguage.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("nga");
                this.labelValueLanguage.text = LocalizeKey.GetTranslation("label_russia");
                break;
                case ItemLanguage.LanguageType.Korean :
                this.iconLanguage.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("han");
                this.labelValueLanguage.text = LocalizeKey.GetTranslation("label_korean");
                break;
                case ItemLanguage.LanguageType.Japan :
                this.iconLanguage.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("nhat");
                this.labelValueLanguage.text = LocalizeKey.GetTranslation("label_japan");
                break;
                case ItemLanguage.LanguageType.Portugal :
                this.iconLanguage.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("bo dao nha");
                this.labelValueLanguage.text = LocalizeKey.GetTranslation("label_portugal");
                break;
                case ItemLanguage.LanguageType.VietNam :
                this.iconLanguage.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("viet");
                this.labelValueLanguage.text = LocalizeKey.GetTranslation("label_vietnam");
                break;
                case ItemLanguage.LanguageType.China :
                this.iconLanguage.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("tau");
                this.labelValueLanguage.text = LocalizeKey.GetTranslation("label_china");
                break;
                case ItemLanguage.LanguageType.Spain :
                this.iconLanguage.overrideSprite = GameManager.Instance.AtlasUI.GetSprite("tay ban nha");
                this.labelValueLanguage.text = LocalizeKey.GetTranslation("label_spain");
                break;
                // A LanguageType without a case throws NotSupportedException and leaves icon and
                // label as they were.
                default : throw new System.NotSupportedException("not supported type " + type);
        }
    }

        #endregion
    }
}

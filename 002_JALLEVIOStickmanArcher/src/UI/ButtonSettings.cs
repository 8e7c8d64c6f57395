/*
 * Binds one settings toggle button, for music or sound as chosen by its serialized type, to the
 * matching on/off flag on Player.Instance. Enabling the object fills the label, picks the on or
 * off sprite and adds one click listener; each click flips the flag and redraws. Disabling clears
 * the sprite, the label and all click listeners, so every enable starts from a clean button and
 * listeners do not pile up across enable cycles.
 */
using System;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace JALLEVIO.StickmanArcher.UI
{
    public class ButtonSettings : MonoBehaviour
    {
        #region VARS

        [SerializeField]
        [Required]
        private Button button;
        [SerializeField]
        [Required]
        private Image icon;
        [SerializeField]
        [Required]
        private Sprite spriteOn;
        [SerializeField]
        [Required]
        private Sprite spriteOff;
        [SerializeField]
        [Required]
        private Text label;
        /// <summary>
        /// Chooses which Player flag this button reads and flips; the serialized value must be
        /// Music or Sound.
        /// </summary>
        [SerializeField]
        private SettingType type;

        #endregion
    
        #region UNITY

        private void OnEnable()
        {
            // Any type other than Music or Sound throws NotSupportedException here, before any
            // listener is added.
            switch (this.type)
            {
                case SettingType.Music: 
                    this.label.text = LocalizeKey.Settings.GetTitleMusicSetting();
                    // overrideSprite is used rather than sprite, so Dispose can set it back to
                    // null and the Image falls back to its own sprite.
                    this.icon.overrideSprite = Player.Instance.MusicOn ? this.spriteOn : this.spriteOff;
                    this.button.onClick.AddListener(this.OnChangeMusicSetting);
                    break;
                case SettingType.Sound: 
                    this.label.text = LocalizeKey.Settings.GetTilteSoundSetting();
                    this.icon.overrideSprite = Player.Instance.SoundOn ? this.spriteOn : this.spriteOff;
                    this.button.onClick.AddListener(this.OnChangeSoundSetting);
                    break;
                default: throw new NotSupportedException("not supported type: " + this.type);
            }
        }

        private void OnDisable()
        {
            this.Dispose();
        }

        #endregion

        #region METHODS

        private void Dispose()
        {
            this.icon.overrideSprite = null;
            this.label.text = string.Empty;
            this.button.onClick.RemoveAllListeners();
        }

        private void OnChangeMusicSetting()
        {
            SoundManager.ButtonClick();
            // The flag is toggled first, so the sprite choice below reads the new value: a flag
            // that was on becomes off and shows spriteOff.
            Player.Instance.MusicOn = !Player.Instance.MusicOn;
            this.label.text = LocalizeKey.Settings.GetTitleMusicSetting();
            this.icon.overrideSprite = Player.Instance.MusicOn ? this.spriteOn : this.spriteOff;
        }

        private void OnChangeSoundSetting()
        {
            SoundManager.ButtonClick();
            Player.Instance.SoundOn = !Player.Instance.SoundOn;
            this.label.text = LocalizeKey.Settings.GetTilteSoundSetting();
            this.icon.overrideSprite = Player.Instance.SoundOn ? this.spriteOn : this.spriteOff;
        }

        #endregion

        #region CLASS METHODS

        public enum SettingType
        {
            Music,
            Sound
        }
        
        #endregion
    }
}

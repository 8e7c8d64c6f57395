using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Sound
{
    /// <summary>
    /// Plays the music on one AudioItem and the sound effects on the first free one of the sound
    /// items, following Player.MusicOn and SoundOn. GameManager holds it, so it lives as long as
    /// the game. Every static member goes through the instance set in Awake.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        [SerializeField, Required] private AudioItem music;
        [SerializeField] private List<AudioItem> sounds = new List<AudioItem>();
        [SerializeField] private float volume = 1f;

        [Header("Music")]
        [SerializeField] private AudioClip musicUI;
        [SerializeField] private AudioClip musicBattle;
        [SerializeField] private AudioClip musicBoss;

        [Header("Sound")]
        [SerializeField] private AudioClip soundButtonClick;
        [SerializeField] private AudioClip soundBuyHeroSuccess;
        [SerializeField] private AudioClip soundBuyItemShopSuccess;
        [SerializeField] private AudioClip soundUpgradeHeroSuccess;

        private static SoundManager instance;
        private bool soundOn = true;
        private bool musicOn = true;

        public static SoundManager Instance => instance;

        public float Volume => volume;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Reads the player's choices and starts the menu music.
        /// </summary>
        public void InitSound()
        {
            soundOn = Player.Instance.SoundOn;
            IsMusicOn(Player.Instance.MusicOn);
            music.PlayAudio(musicUI, volume, true);
        }

        public void IsSoundOn(bool on)
        {
            soundOn = on;
        }

        /// <summary>
        /// Music keeps playing muted, so switching it back on resumes where it is.
        /// </summary>
        public void IsMusicOn(bool on)
        {
            musicOn = on;
            music.AudioSource.mute = !on;
        }

        /// <summary>
        /// Nothing plays while sound is off. With skipIfPlaying, a clip already playing is not
        /// started again, so rapid hits do not stack.
        /// </summary>
        public static void PlaySound(AudioClip clip, bool skipIfPlaying = true)
        {
            if (clip == null || !instance.soundOn)
            {
                return;
            }
            if (skipIfPlaying && instance.sounds.Exists(item => item.AudioClip == clip))
            {
                return;
            }
            var free = instance.sounds.Find(item => item.AudioClip == null);
            if (free != null)
            {
                free.PlayAudio(clip, instance.volume, false);
            }
        }

        public static void ButtonClick()
        {
            PlaySound(instance.soundButtonClick, false);
        }

        public static void BuyHeroSuccess()
        {
            PlaySound(instance.soundBuyHeroSuccess);
        }

        public static void BuyItemShop_Success()
        {
            PlaySound(instance.soundBuyItemShopSuccess);
        }

        public static void UpgradeHeroSuccess()
        {
            PlaySound(instance.soundUpgradeHeroSuccess);
        }

        public static void ChangeMusicSceneUIToBattle()
        {
            instance.ChangeMusic(instance.musicBattle);
        }

        public static void ChangeMusicBattleToUI()
        {
            instance.ChangeMusic(instance.musicUI);
        }

        public static void ChangeMusicWaveToBoss()
        {
            instance.ChangeMusic(instance.musicBoss);
        }

        /// <summary>
        /// Fades the current music out, then fades the new one in.
        /// </summary>
        private void ChangeMusic(AudioClip clip)
        {
            music.DecreaseVolume(0, () =>
            {
                music.PlayAudioIncreaseVolume(clip, 0, true);
                music.AudioSource.mute = !musicOn;
            });
        }
    }
}

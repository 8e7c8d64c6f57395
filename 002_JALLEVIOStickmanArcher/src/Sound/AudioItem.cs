/*
 * Wraps one AudioSource for music or effects. Either play method stops the current clip, applies
 * the new clip, volume and loop flag, and starts playback. The fading variant ramps linearly from
 * the given volume to the SoundManager volume over 2.5 s. For non-looping clips, a coroutine waits
 * for playback to end, clears the clip and runs the callback. DecreaseVolume fades to a target and
 * then calls back.
 */
using System;
using System.Collections;
using DG.Tweening;
using Sirenix.OdinInspector;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Sound
{
    public class AudioItem : MonoBehaviour
    {
        [Required, SerializeField] AudioSource audioSource;

        AudioClip audioClip;

        public AudioSource AudioSource => audioSource;

        public AudioClip AudioClip => audioClip;

        /// <summary>
        /// Reports false once the tracked clip has been cleared, whatever the source reports.
        /// </summary>
        public bool IsPlaying => audioClip == null ? false : audioSource.isPlaying;

        float timeMixer = 2.5f;

        public void PlayAudioIncreaseVolume(AudioClip clip, float volume, bool loop, Action callBack = null)
        {
            if (audioSource.clip != null)
            {
                audioSource.Stop();
            }

            audioSource.volume = volume;
            audioSource.clip = clip;
            audioClip = clip;
            audioSource.loop = loop;

            // The tween changes the captured volume parameter and copies it onto the source each
            // update. For example, starting at 0 with a SoundManager volume of 1, the source is at
            // 0.5 after 1.25 s.
            var tween = DOTween.To(() => volume, x => volume = x, SoundManager.Instance.Volume, timeMixer)
                .SetEase(Ease.Linear)
                .OnUpdate(() =>
                {
                    audioSource.volume = volume;
                })
                .OnComplete(() =>
                {
                    audioSource.volume = SoundManager.Instance.Volume;
                });

            if (!loop)
            {
                this.StartBetterCoroutine(CompleteSound(callBack));
            }

            audioSource.Play();
        }

        public void PlayAudio(AudioClip clip, float volume, bool loop, Action callBack = null)
        {
            if (audioSource.clip != null)
            {
                audioSource.Stop();
            }

            audioSource.volume = volume;
            audioSource.clip = clip;
            audioClip = clip;
            audioSource.loop = loop;

            if (!loop)
            {
                this.StartBetterCoroutine(CompleteSound(callBack));
            }

            audioSource.Play();
        }

        public void DecreaseVolume(float toVolume, Action callBack)
        {
            float oldValue = audioSource.volume;
            var tween = DOTween.To(() => oldValue, x => oldValue = x, toVolume, timeMixer)
                .SetEase(Ease.Linear)
                .OnUpdate(() =>
                {
                    audioSource.volume = oldValue;
                })
                .OnComplete(() =>
                {
                    audioSource.volume = toVolume;
                    callBack?.Invoke();
                });
        }

        /// <summary>
        /// Polls once per frame until the source stops. It then clears the tracked clip, so
        /// IsPlaying turns false before the callback runs.
        /// </summary>
        IEnumerator CompleteSound(Action callBack = null)
        {
            if (audioClip == null)
            {
                yield break;
            }

            while (audioSource.isPlaying)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }

            audioSource.Stop();
            audioClip = null;
            callBack?.Invoke();
        }

        /// <summary>
        /// Also clears the loop flag, so the next play starts from a non-looping default unless it
        /// sets its own.
        /// </summary>
        public void Clear()
        {
            if (audioSource.clip != null)
            {
                audioSource.Stop();
            }

            audioClip = null;
            audioSource.clip = null;
            audioSource.loop = false;
        }
    }
}

/*
 * Plays battle sound effects for item use, NPC hits and projectile impacts by passing the matching
 * inspector clip to SoundManager.PlaySound. The most recently enabled copy becomes the shared
 * instance in OnEnable, and any copy being disabled or destroyed clears it, so with two copies
 * alive, disabling either leaves none. Apart from SoundReceiveDamage, each static method plays one
 * fixed clip.
 */
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Sound;
using UnityEngine;
using UnityEngine.Serialization;

namespace JALLEVIO.StickmanArcher.Manager
{
    /// <summary>
    /// Keeps battle sound clips behind static accessors. Every static member reads the current
    /// instance, which is null while this object is disabled or once it is destroyed, so calls
    /// made then throw.
    /// </summary>
    public class SoundBattleManager : MonoBehaviour
    {
        [SerializeField] private AudioClip soundUseItemPowerUp;
        [SerializeField] private AudioClip soundUseItemBuffHp;
        [SerializeField] private AudioClip sounduseItemIceCold;
        [SerializeField] private AudioClip soundUseItemDefense;


        [SerializeField] private AudioClip soundNpcReceiveHeadShot;
        [SerializeField] private AudioClip soundNpcReceiveBody;

        /// <summary>
        /// The impact clips have no static accessor; they are reached only through
        /// SoundPorjectileImpactProjectile, SoundPorjectileImpactVatCan and PlaySoundImpactItems.
        /// </summary>
        [SerializeField] private AudioClip soundImpactWepon;
        [SerializeField] private AudioClip soundImpactVatCan;

        [SerializeField] private AudioClip soundImpactItem;

        private static SoundBattleManager instance;

        public SoundBattleManager()
        {
        }

        public static SoundBattleManager Instance => instance;
        public static AudioClip SoundUseItemPowerUp => instance.soundUseItemPowerUp;
        public static AudioClip SoundUseItemBuffHp => instance.soundUseItemBuffHp;
        public static AudioClip SoundUseItemIceCold => instance.sounduseItemIceCold;
        public static AudioClip SoundUseItemDefense => instance.soundUseItemDefense;


        /// <summary>
        /// Takes over the instance on every enable, replacing any copy that set it earlier.
        /// </summary>
        void OnEnable()
        {
            instance = this;
        }

        /// <summary>
        /// Clears the instance when the object is disabled; enabling it again sets it back.
        /// </summary>
        void OnDisable()
        {
            Dispose();
            instance = null;
        }

        /// <summary>
        /// Clears the instance whichever copy is current, so destroying even an already disabled
        /// copy leaves the static calls without a target until some copy is enabled again.
        /// </summary>
        private void OnDestroy()
        {
            Dispose();
        }

        private void Dispose()
        {
            instance = null;
        }

        public static void PlaySoundItemBuff()
        {
            SoundManager.PlaySound(instance.soundUseItemBuffHp);
        }

        public static void PlaySoundItemIceCold()
        {
            SoundManager.PlaySound(instance.sounduseItemIceCold);
        }

        public static void PlaySoundItemShield()
        {
            SoundManager.PlaySound(instance.soundUseItemDefense);
        }

        public static void PlaySoundItemPowerUp()
        {
            SoundManager.PlaySound(instance.soundUseItemPowerUp);
        }

        public static void PlaySoundImpactItems()
        {
            SoundManager.PlaySound(instance.soundImpactItem);
        }

        /// <summary>
        /// Head hits play the headshot clip; Body and Different share the body clip; any other
        /// TypeBody value throws NotSupportedException rather than playing nothing.
        /// </summary>
        public static void SoundReceiveDamage(AttackBodyCollider.TypeBody attackBody)
        {
            switch (attackBody)
            {
                case AttackBodyCollider.TypeBody.Head:
                    SoundManager.PlaySound(instance.soundNpcReceiveHeadShot);
                    break;
                case AttackBodyCollider.TypeBody.Body:
                case AttackBodyCollider.TypeBody.Different:
                    SoundManager.PlaySound(instance.soundNpcReceiveBody);
                    break;
                default:
                    throw new System.NotSupportedException("not supportedd type:  " + attackBody);
            }
        }

        public static void SoundPorjectileImpactProjectile()
        {
            SoundManager.PlaySound(instance.soundImpactWepon);
        }

        public static void SoundPorjectileImpactVatCan()
        {
            SoundManager.PlaySound(instance.soundImpactVatCan);
        }
    }
}

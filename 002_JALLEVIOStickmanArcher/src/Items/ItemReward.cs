/*
 * Works as a collectible reward: when a character from BattleManager's left party picks it up, it
 * passes itself to a registered callback, and when any other character does, it returns to its
 * pool. Callers register a special and/or a normal handler through the two Init methods, and the
 * special one wins. Both handlers are dropped in OnDisable, so a reused instance starts without
 * handlers from its previous use.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.Sound;
using System;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Items
{
    public class ItemReward : Items
    {
        [SerializeField] private AudioClip soundReceiveReward;

        [SerializeField] private ItemTargetType targetType;

        private ItemType itemActive;

        private Action<ItemReward> getRewardSpecial;

        private Action<ItemReward> getRewardNormal;

        private bool isWaveBoss = false;

        public override void OnDisable()
        {
            base.OnDisable();
            getRewardSpecial = null;
            getRewardNormal = null;
        }

        public override void Dead()
        {
            base.Dead();
            SoundManager.PlaySound(soundReceiveReward, false);
        }

        public override void InitItem()
        {
            base.InitItem();
            // Health is zeroed after the base initialisation, overriding whatever value the base
            // set.
            heath = 0;
        }

        public override void ReceiveItem(Model.Character.Character character)
        {
            if (character == null)
                return;

            // Disabling the collider first stops further contacts from triggering this pickup
            // again while the effect and handlers run.
            collider2D.enabled = false;

            Battle.EffectBattle.GetEffectItemRewardExplosion(transform.position);

            if (character.CurrentParty == Manager.BattleManager.Instance.LeftParty)
            {
                // Only one handler runs: the special one if set, otherwise the normal one. The
                // item is not despawned on this branch, so removing it is up to that handler.
                if (getRewardSpecial != null)
                    getRewardSpecial(this);
                else if (getRewardNormal != null)
                    getRewardNormal(this);
            }
            else
            {
                GetComponent<PoolItems>().DeSpwan();
            }
        }

        public void Despawn()
        {
            GetComponent<PoolItems>().DeSpwan();
            // Only the special handler is cleared here; the normal one stays until OnDisable runs.
            getRewardSpecial = null;
        }

        public void InitRewardSpecial(Action<ItemReward> getRewardSpecial)
        {
            this.getRewardSpecial = getRewardSpecial;
        }

        public void InitRewardNormal(Action<ItemReward> getRewardNormal)
        {
            this.getRewardNormal = getRewardNormal;
        }
    }
}

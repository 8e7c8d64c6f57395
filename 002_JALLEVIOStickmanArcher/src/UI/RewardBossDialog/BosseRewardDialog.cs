/*
 * Reward dialog shown after a boss kill. It pauses the battle, displays the gold, gem and item
 * bonus in three reward slots, and pays them only when the close animation finishes. The close
 * listener also resumes the battle and returns surviving left-party characters to idle with their
 * attack state reset. Disabling the dialog hides every slot.
 */
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using UnityEngine;
using Utilities;
namespace JALLEVIO.StickmanArcher.UI.RewardBossDialog
{
    public class BosseRewardDialog : UISystemScreen
    {
        [SerializeField] List<ItemRewardBoss> listItemReward;

        public BosseRewardDialog() : base()
        {
        }

        public override void OnDisable()
        {
            base.OnDisable();
            Dispose();
        }

        public void Show(System.Action onClosedDialog)
        {
            BattleManager.Instance.State = BattleManager.BattleState.Pause;

            int goldAdded = Formula.CalculateGoldBounsKillBoss();
            int gemAdded = Formula.CalculateGemBounsKillBoss();
            ItemInfo itemInfo =  GameHelper.GetItemInfoKillBoss();

            // listItemReward needs at least three entries: slot 0 shows gold, slot 1 gems and slot
            // 2 the item.
            listItemReward[0].ShowGold(goldAdded);
            listItemReward[1].ShowGem(gemAdded);
            listItemReward[2].ShowItemInfo(itemInfo);

            // After running, the listener removes every listener from OnFinsihAnimationClose, so
            // it fires once per Show, and any other listener on that event is dropped too. The
            // caller's callback runs before the battle state returns to Playing.
            this.OnFinsihAnimationClose.AddListener(() =>
            {
                onClosedDialog?.Invoke();

                BattleManager.Instance.State = BattleManager.BattleState.Playing;
                Player.Instance.Gem += gemAdded;
                Player.Instance.Gold += goldAdded;
                EffectBattle.GetEffectCoinMonsterDie(Vector3.zero);
                Player.Instance.ReceiveItemInfo(itemInfo);

                this.OnFinsihAnimationClose.RemoveAllListeners();

                if(BattleManager.Instance != null && ! BattleManager.Instance.LeftParty.Characters.IsNullOrEmpty())
                {
                    for (int i = 0; i < BattleManager.Instance.LeftParty.Characters.Count; i++)
                    {
                        var character = BattleManager.Instance.LeftParty.Characters[i];

                        // Only non-null, living characters are touched. Their animation is forced
                        // back to Idle and their attack properties are reset.
                        if(character != null && ! character.IsDead)
                        {
                            if(character.CurrentAnimation != Model.Character.Character.CharacterAnimation.Idle)
                                character.CurrentAnimation = Model.Character.Character.CharacterAnimation.Idle;

                            character.ResetPropertyAttack();
                        }
                    }
                }
            });


            Show();
        }

        private void Dispose()
        {
            for (int i = 0; i < this.listItemReward.Count; i++)
            {
                listItemReward[i].gameObject.SetActive(false);
            }
        }
    }
}

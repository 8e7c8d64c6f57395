/*
 * Shield item. Destroying it with a left-party character adds one to the player's stored count of
 * this item type. Destroying it otherwise gives every living right-party character a defense
 * effect lasting TIME_VALUE_USE_ITEM_SHIELD.
 */
using JALLEVIO.StickmanArcher.Data;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using UnityEngine;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Info;
using Utilities;

namespace JALLEVIO.StickmanArcher.Items
{
	public class ItemDefense : Items
	{
		[SerializeField]
		private ItemTargetType targetType;

        public ItemDefense() { }

        public override void ReceiveItem(Character character)
        {
			if (character == null)
			{
				return;
			}
            switch (targetType)
			{
				// Single-character targeting has no effect and does not despawn the item.
				case ItemTargetType.Character:
				break;
				case ItemTargetType.Party:
                    if (character.CurrentParty == BattleManager.Instance.LeftParty)
                    {
						var currentItem = Data.Player.Instance.ListItemInfo.Find(i => i.ItemType == this.ItemType);
						if (currentItem != null)
						{
							currentItem.Quantity++;
						}
						GetComponent<PoolItems>().DeSpwan();
                    }
                    else
                    {
                        // false selects the right party.
                        UseItem(false);
                        GetComponent<PoolItems>().DeSpwan();
                    }
					break;
				default:
					throw new System.NotSupportedException("not supported type: " + targetType);
			}
        }

        private void UseItem(bool isLeftParty)
		{
			// Skipped outside the Playing state; the caller still despawns the item.
			if (BattleManager.Instance.State != BattleManager.BattleState.Playing)
			{
				return;
			}
		
			var targetCharacters = isLeftParty ? BattleManager.Instance.LeftParty.Characters : BattleManager.Instance.RightParty.Characters;
			if (targetCharacters.IsNullOrEmpty())
			{
				return;
			}
			for (int i = 0; i < targetCharacters.Count; i++)
			{
				var character = targetCharacters[i];
				if(character != null && !character.IsDead)
				{
					// Each living character gets its own effect instance; null or dead entries are
					// skipped.
					var effectDefense = EffectBattle.GetEffectDefense();
					effectDefense.Init(character, TIME_VALUE_USE_ITEM_SHIELD);
				}
			}
		}

        /// <summary>
        /// Adds nothing to the base hook, which is empty.
        /// </summary>
        public override void Dead()
        {
			base.Dead();
        }
    }
}

/*
 * Freeze item. A left-party hit banks it in the player's item list. Any other hit pauses every
 * living left-party character for TIME_VALUE_USE_ITEM_ICE_COLD and shows an ice effect on each.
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
	public class ItemIceCold : Items
	{
		[SerializeField]
		private ItemTargetType targetType;

        public ItemIceCold() { }

        public override void ReceiveItem(Character character)
        {
			if (character == null)
			{
				return;
			}
            switch (targetType)
			{
				case ItemTargetType.Character:
				break;
				case ItemTargetType.Party:
                    if (character.CurrentParty == BattleManager.Instance.LeftParty)
                    {
						// Only an existing entry is incremented; if there is no entry, the count
						// is left untouched.
						var currentItem = Data.Player.Instance.ListItemInfo.Find(i => i.ItemType == this.ItemType);
						if (currentItem != null)
						{
							currentItem.Quantity++;
						}
						GetComponent<PoolItems>().DeSpwan();
                    }
                    else
                    {
                        // Passing false selects the left party here, the reverse of the other buff
                        // items.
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
			if (BattleManager.Instance.State != BattleManager.BattleState.Playing)
			{
				return;
			}
		
			// The mapping is inverted: true picks RightParty and false picks LeftParty.
			var targetCharacters = isLeftParty ? BattleManager.Instance.RightParty.Characters : BattleManager.Instance.LeftParty.Characters;
			if (targetCharacters.IsNullOrEmpty())
			{
				return;
			}
			for (int i = 0; i < targetCharacters.Count; i++)
			{
				var character = targetCharacters[i];
				if(character != null && !character.IsDead)
				{
					// The pause and the effect use the same duration, so the visual matches the
					// freeze.
					character.PauseCharacter(TIME_VALUE_USE_ITEM_ICE_COLD);
					var effectIceCold = EffectBattle.GetEffectIceCold();
					effectIceCold.Init(character, TIME_VALUE_USE_ITEM_ICE_COLD);
				}
			}
		}

        public override void Dead()
        {
			base.Dead();
        }
    }
}

/*
 * Mana item. A left-party hit banks it in the player's stored items. Any other hit raises every
 * living right-party character's mana regen value up to MaxMana. Unlike the health item, it plays
 * no sound and spawns no effect.
 */
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Base;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;
using UnityEngine;
using JALLEVIO.StickmanArcher.Info;
using Utilities;

namespace JALLEVIO.StickmanArcher.Items
{
	public class ItemPowerUp : Items
	{
		[SerializeField]
		private ItemTargetType targetType;

        public ItemPowerUp() { }

        public override void ReceiveItem(Character character)
        {
            if (character == null)
            {
                return;
            }
            switch (targetType)
			{
				// Does nothing for single-character targeting, and the item stays in play.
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
                        BuffParty(false);
                        GetComponent<PoolItems>().DeSpwan();
                    }
					break;
				default:
					throw new System.NotSupportedException("not supported type: " + targetType);
			}
        }

        private void BuffParty(bool isLeftParty)
		{
			// Acts only during the Playing state.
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
					// The gap to the maximum: MaxMana 100 and CurrentManaRegen 30 give 70, the
					// amount that reaches 100 when added to the current value.
					float manaRegen = character.MaxMana - character.CurrentManaRegen;
					character.IncreaseManaRegenCharacter(manaRegen, true);
				}
			}
		}
	}
}

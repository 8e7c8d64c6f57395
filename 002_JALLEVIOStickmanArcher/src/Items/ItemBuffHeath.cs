/*
 * Health-restore item. When it is destroyed by a left-party character, it is banked in the
 * player's item list. When it is destroyed by any other character, it heals every living member of
 * the right party.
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
	public class ItemBuffHeath : Items
	{
		[SerializeField]
		private ItemTargetType targetType;

        public ItemBuffHeath() { }

        public override void ReceiveItem(Character character)
        {
			if (character == null)
			{
				return;
			}
            switch (targetType)
			{
				// Character targeting does nothing and leaves the item in play.
				case ItemTargetType.Character:
				break;
				case ItemTargetType.Party:
                    if (character.CurrentParty == BattleManager.Instance.LeftParty)
                    {
						// Adds one to the stored count only if the player already has an entry of
						// this type.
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
			// Outside the Playing state nothing happens, but the caller still despawns the item.
			if (BattleManager.Instance.State != BattleManager.BattleState.Playing)
			{
				return;
			}
		
			var targetCharacters = isLeftParty ? BattleManager.Instance.LeftParty.Characters : BattleManager.Instance.RightParty.Characters;
			if (targetCharacters.IsNullOrEmpty())
			{
				return;
			}
			// Played once per use, and only when the party has at least one character.
			SoundBattleManager.PlaySoundItemBuff();
			for (int i = 0; i < targetCharacters.Count; i++)
			{
				var character = targetCharacters[i];
				if(character != null && !character.IsDead)
				{
					EffectBattle.GetEffectUseItemBuffHP(character);
					// Heals 15 plus 30% of max health, so MaxHeath 200 gives 75.
					float heathIncrean = 15 + character.MaxHeath * 0.3f;
					character.IncreaseHeath(heathIncrean, true);
				}
			}
		}
    }
}

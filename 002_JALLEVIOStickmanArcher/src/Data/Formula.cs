/*
 * Static helpers that turn hit locations and wave progress into combat numbers and rewards: damage
 * scaled by the body region hit, mana gained per region, and random gold and gem payouts that step
 * up every ten waves. Several methods read the current wave from BattleManager.Instance, and the
 * end-of-battle gem count also reads Player.Instance, so those singletons must exist before these
 * are called. Random payouts use the int overload of UnityEngine.Random.Range, whose upper bound
 * is exclusive, so each adds 1 to make the maximum reachable.
 */
using UnityEngine;
using System;
using JALLEVIO.StickmanArcher.Model.Character;
using System.Collections.Generic;
using System.Linq;
using JALLEVIO.StickmanArcher.Manager;
namespace JALLEVIO.StickmanArcher.Data
{

	public class Formula
	{
		public Formula ()
		{
		}

		/// <summary>
		/// Head doubles the damage, Body keeps it, Different halves it, and any other value falls
		/// to the default and keeps it. For example, 30 damage gives 60 on Head and 15 on
		/// Different.
		/// </summary>
		public static float CalculateDamageAttackToCharacter(float damageAttack , AttackBodyCollider.TypeBody body )
		{
			float total = 0;



			switch (body)
			{
			case AttackBodyCollider.TypeBody.Head  :
				total = damageAttack *2f;
				break;

			case AttackBodyCollider.TypeBody.Body : 
				total = damageAttack;
				break;

			case AttackBodyCollider.TypeBody.Different:
				total = damageAttack / 2f;

				break;


			default :

				total =damageAttack;

				break;
			}


			return total;
		}


		/// <summary>
		/// Unlike the damage formula, a body type outside the three listed cases throws
		/// NotSupportedException instead of falling back to a default.
		/// </summary>
		public static float CalculateManaRegen(AttackBodyCollider.TypeBody type)
		{
			float total = 0;


			switch (type)
			{

			case AttackBodyCollider.TypeBody.Head  :

				total = 25;
				break;

			case AttackBodyCollider.TypeBody.Body : 
				total = 10;
				break;

			case AttackBodyCollider.TypeBody.Different:
				total = 5;

				break;


			default :
				throw new System.NotSupportedException ("not supported type: " +type);

			}



			return total;
		}

		public static float CalculateDamageItemSunshine()
		{
			// Grows by 0.5 per wave from a base of 12. Wave 20 gives 10 + (2 + 10) = 22, and the
			// 500 cap is reached only from wave 976, where 12 + 488 = 500.
			float total = 10 + ( 2+ (BattleManager.Instance.CurrentWave* 0.5f));

			if (total >= 500)
			{
				total = 500;
			}

			return total;
		}
		public static  int CalculateGoldReceiveSpecial(int wave)
		{
			// Integer division makes the bonus step once per ten waves. Wave 25 gives 250 * 2 =
			// 500, so the result is 900 to 1250 inclusive.
			int rutGon = 250*  (wave/ 10);

			int moc_min= 400 + rutGon;
			int moc_max = 750 + rutGon;



			return UnityEngine.Random.Range(moc_min, moc_max+1);
		}

		public  static  int CalculateGemReceiveSpeical(int wave)
		{
			var list_value = new List<int> (){ 40, 50, 60, 70 , 80 , 90, 100 , 150};

			// Range(0, Count) never returns Count, so the index always falls within the eight
			// fixed values, each picked with equal chance.
			int index = UnityEngine.Random.Range(0, list_value.Count);

			return list_value[index];
		}


		public static int CalculateGoldReceiveNormal(int wave)
		{
			// Wave 9 gives a bonus of 0 and a range of 100 to 250. Wave 10 gives 150 and a range
			// of 250 to 400.
			int  rutGon = 150*(wave /10);

			int moc_min = 100 + rutGon;
			int moc_max = 250 + rutGon;

			return UnityEngine.Random.Range(moc_min, moc_max+1);
		}


		public static int CalculateGoldBounsKillBoss()
		{
			int moc_min = 0;
			int moc_max = 0;

			// Wave 35 gives a step of 200 * 3 = 600, so the boss gold falls between 1300 and 1700
			// inclusive.
			moc_min = 700  + (200* ( BattleManager.Instance.CurrentWave /10 ));
			moc_max = 1100 + (200 * (BattleManager.Instance.CurrentWave /10));


			return UnityEngine.Random.Range(moc_min, moc_max +1);
		}

		public static int CalculateGemBounsKillBoss()
		{
			int moc_min = 0;
			int moc_max = 0;

			// Wave 35 gives 5 * 3 = 15, so the boss gems fall between 25 and 35 inclusive.
			moc_min = 10 + ( 5* ( BattleManager.Instance.CurrentWave /10 ));
			moc_max = 20 +  (5* ( BattleManager.Instance.CurrentWave /10 ));

			return UnityEngine.Random.Range(moc_min, moc_max +1);
		}


		/// <summary>
		/// Adds two parts: a per-wave rate times the waves that pass the player's previous record,
		/// and a ratio times the waves replayed below that record during this battle.
		/// </summary>
		public static int CalculateGemEndBattle()
		{

		
			int playerWave = BattleManager.Instance.CachedPlayerWave;
			int battleWave = BattleManager.Instance.CurrentWave;
			int playerHightestWave = Player.Instance.HightestWave;





			int base_value =0;
			int value_next =0;


			// Applies only when the battle beat the stored record. For example, a record of 12 and
			// a battle wave of 15 give distance 3, rate 3 and base 9.
			if (battleWave >playerHightestWave)
			{
				var distance = battleWave - playerHightestWave;


				int valueOnWave =0;

				if (battleWave <= 10)
				{
					valueOnWave = 2;


				} else if (battleWave <= 20)
				{
					valueOnWave = 3;
				} else if (battleWave <= 30)
				{
					valueOnWave = 3;
				}
				else if (battleWave <= 40)
				{
					valueOnWave = 5;
				}
				else if (battleWave <= 50)
				{
					valueOnWave = 6;
				} else if (battleWave <= 70)
				{
					valueOnWave = 8;
				}else if (battleWave <= 90)
				{
					valueOnWave = 10;
				} else  {
					valueOnWave = 10;
				}
			

				base_value = valueOnWave * distance;


			}


			int totalWaveReceive = 0;

			float ratioOnWave = 0;

			// Counts the waves from the cached start wave up to the battle wave that lie strictly
			// below the previous record. A start of 10, record 12 and battle 15 count waves 10 and
			// 11, which gives 2.
			for (int wave =playerWave; wave <= battleWave; wave ++)
			{
				if(wave < playerHightestWave)
				{


					totalWaveReceive++;



				}
			}


			// The ratio is 0.25 up to wave 10, 0.5 up to wave 40, and 1 beyond that.
			if (battleWave <= 10)
			{

				ratioOnWave = 0.25f;


			} else if (battleWave <= 20)
			{
				ratioOnWave = 0.5f;
			} else if (battleWave <= 30)
			{
				ratioOnWave = 0.5f;
			}
			else if (battleWave <= 40)
			{
				ratioOnWave = 0.5f;
			}
			else if (battleWave <= 50)
			{
				ratioOnWave = 1f;
			} else if (battleWave <= 70)
			{
				ratioOnWave = 1f;
			}else if (battleWave <= 90)
			{
				ratioOnWave = 1f;
			} else  {
				ratioOnWave = 1f;
			}


			// The cast truncates. 0.5 * 2 gives 1, but 0.25 * 3 gives 0.75 and becomes 0.
			// Continuing the example above, the result is 9 + 1 = 10.
			value_next = (int)(ratioOnWave * totalWaveReceive);




			return base_value + value_next;

		}
			
	
		}

}

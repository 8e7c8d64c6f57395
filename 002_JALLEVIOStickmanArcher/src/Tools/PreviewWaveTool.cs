/*
 * Builds a static preview of one map's enemy wave: the Start coroutine loads data, spawns the map
 * background and obstacles, pulls each NPC listed in mapCurrent.ListBuc from the pool, and seats
 * them on ground items, with a boss placed on its own. Each setup step is followed by a wait for
 * end of frame, so the setup spans several frames. SetUpBackground must run before InitObstacle
 * and the party methods, because it copies index_map into indexMap, which the obstacle and ground
 * prefab loads use. memberRightSide and listGroundItems are paired by index. Update and LateUpdate
 * then drive the spawned obstacles and ground items every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JALLEVIO.CamManager;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Data.Background;
using JALLEVIO.StickmanArcher.Data.Base;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Data.Map;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Model.Character.NpcGame;
using JALLEVIO.StickmanArcher.Pool;
using Sirenix.OdinInspector;
using UnityEngine;
using Utilities;

namespace JALLEVIO.StickmanArcher.Tools
{
	public class PreviewWaveTool : MonoBehaviour
	{
		[SerializeField]
		private DataManager dataManager;

		[SerializeField] [Required]
		private Camera camera;

		[SerializeField] private ResolutionManager resolutionManager;

		[SerializeField] [Required]
		private Transform obstacleParent;

		[SerializeField] private MapItem mapCurrent;

		/// <summary>
		/// Map number chosen in the inspector; it selects the Resources folder, e.g. 1 gives
		/// "Map/Map_1/Data".
		/// </summary>
		[SerializeField] private int index_map = 1;

		/// <summary>
		/// Stays -1 until GetBackgroundData copies index_map into it; every prefab load that takes
		/// a map index reads this field.
		/// </summary>
		private int indexMap = -1;

		private List<MidleMapObstacle> listCachedObstacle;

		private List<GroundItem> listGroundItems = new List<GroundItem>();

		/// <summary>
		/// Sprite whose bounds RezieBackgroundBattle uses to scale cachedBackground.
		/// </summary>
		private Sprite background;

		private GameObject cachedBackground;

		[PropertyOrder(99)]
		[Button("Import Config", ButtonSizes.Small)]
		private void AddToMaps()
		{
		}

		[PropertyOrder(100)]
		[Button("Export Config", ButtonSizes.Small)]
		private void ExportMap()
		{
		}		

		private void Awake()
		{
			listCachedObstacle = new List<MidleMapObstacle>();
		}

		private IEnumerator Start()
		{
			// The static data, NPC and hero tables are filled first because the lookups further
			// down read DataManager.BaseNPC and DataManager.BaseHeroes.
			yield return new WaitForEndOfFrame();

			dataManager.InitStatic();
			yield return new WaitForEndOfFrame();

			dataManager.SetListBaseNpc();
			yield return new WaitForEndOfFrame();

			dataManager.SetListBaseHeroes();
			yield return new WaitForEndOfFrame();

			SetUpBackground();
			yield return new WaitForEndOfFrame();

			InitObstacle(mapCurrent);
			yield return new WaitForEndOfFrame();

			List<Character> memberRightSide = new List<Character>();

			List<string> listNpcName = new List<string>();
			// Set if any listed NPC is a boss, which switches seating from InitPartySinglePlay to
			// InitPartyBoss.
			bool isBoss = false;
			for (int i = 0; i < mapCurrent.ListBuc.Count; i++)
			{
				BaseNpc baseNPC = DataManager.BaseNPC[mapCurrent.ListBuc[i].BaseNPC];
				if (baseNPC.Type == NpcType.Boss)
				{
					isBoss = true;
				}
				listNpcName.Add(mapCurrent.ListBuc[i].BaseNPC);
			}

			for (int i = 0; i < listNpcName.Count; i++)
			{
				// Yielding a nested IEnumerator makes Unity finish it before continuing, so
				// memberRightSide is filled in ListBuc order, one Character per entry.
				yield return InitPveRightParty(
					new NpcInfo(listNpcName[i], 1),
					memberRightSide);
			}

			if (!isBoss)
			{
				yield return InitPartySinglePlay(memberRightSide, false, false, mapCurrent.ListBuc);
			}
			else
			{
				// The loop removes the first boss found from memberRightSide. It also removes that
				// boss's BucMonster entry from mapCurrent.ListBuc, so InitPartyBoss can keep
				// pairing the two lists by index. Non-boss iterations wait one frame each.
				Character characterBoss = null;
				for (int i = 0; i < memberRightSide.Count; i++)
				{
					string npcName = memberRightSide[i].Base_Character.Name;
					if (DataManager.BaseNPC[npcName].Type == NpcType.Boss)
					{
						characterBoss = memberRightSide[i];
						memberRightSide.Remove(memberRightSide[i]);

						MapItem.BucMonster info = mapCurrent.ListBuc.Find(o => o.BaseNPC == npcName);
						if (info != null)
						{
							mapCurrent.ListBuc.Remove(info);
						}
						break;
					}
					yield return new WaitForEndOfFrame();
				}
				yield return InitPartyBoss(memberRightSide, characterBoss, false, mapCurrent.ListBuc);
			}

			// Each ground item is paired with the character at the same index. In the boss case
			// the boss was removed, so only non-boss members are seated here. The character is
			// parented at the ground's PositionCharacter, then scaled by ground type: 0.55 for
			// NPC, 0.8 for Boss. Any other type throws.
			for (int i = 0; i < listGroundItems.Count; i++)
			{
				if (listGroundItems[i] != null)
				{
					listGroundItems[i].transform.localScale = new Vector3(1.85f, 1.85f, 1.85f);
				}
				memberRightSide[i].transform.SetParent(listGroundItems[i].transform);
				memberRightSide[i].transform.localPosition = listGroundItems[i].PositionCharacter;
				GroundItemNPC groundBoss = listGroundItems[i] as GroundItemNPC;
				if(groundBoss != null) 
				{
					switch(groundBoss.Type)
					{
						case GroundItemNPC.GroundType.NPC:
						groundBoss.CachedCharacter.transform.localScale = Vector3.one * 0.55f;
						break;

						case GroundItemNPC.GroundType.Boss:
						groundBoss.CachedCharacter.transform.localScale = Vector3.one * 0.8f;
						break;

						default:
						throw new NotSupportedException("not supported type: " + groundBoss.Type);
					}
				}

				memberRightSide[i].ActorAnimation.PlayAnimation("Idle", true);
				memberRightSide[i].ChangeCosmeticSkil();
			}
		}

		/// <summary>
		/// Each frame, calls the update hook on every obstacle and ground item that is non-null and
		/// active.
		/// </summary>
		private void Update()
		{
			for (int i = 0; i < listCachedObstacle.Count; i++)
			{
				if (listCachedObstacle[i] != null && listCachedObstacle[i].gameObject.activeSelf)
				{
					listCachedObstacle[i].OnUpdate();
				}
			}

			if (!listGroundItems.IsNullOrEmpty())
			{
				for (int i = 0; i < listGroundItems.Count; i++)
				{
					if (listGroundItems[i] != null && listGroundItems[i].gameObject.activeSelf)
					{
						listGroundItems[i].CheckMoveUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Same pass as Update but with the late-update hooks, so those run after all Update calls
		/// of the frame.
		/// </summary>
		private void LateUpdate()
		{
			for (int i = 0; i < listCachedObstacle.Count; i++)
			{
				if (listCachedObstacle[i] != null && listCachedObstacle[i].gameObject.activeSelf)
				{
					listCachedObstacle[i].OnLateUpdate();
				}
			}

			if (!listGroundItems.IsNullOrEmpty())
			{
				for (int i = 0; i < listGroundItems.Count; i++)
				{
					if (listGroundItems[i] != null && listGroundItems[i].gameObject.activeSelf)
					{
						listGroundItems[i].CheckMoveLateUpdate();
					}
				}
			}
		}

		private void InitObstacle(MapItem mapCurrent)
		{
			// Each Vat_Can entry gets its own prefab, loaded by map index and type, parented under
			// obstacleParent and configured from that entry.
			if (mapCurrent.HasVatCan)
			{
				for (int i = 0; i < mapCurrent.Vat_Can.Count; i++)
				{
					GameObject loadPrefabs = GameHelper.LoadObstaceMap(indexMap, mapCurrent.Vat_Can[i].Type_VatCan);
					GameObject gameObject = UnityEngine.Object.Instantiate(loadPrefabs);
					gameObject.transform.SetParent(this.obstacleParent);
					MidleMapObstacle component = gameObject.GetComponent<MidleMapObstacle>();
					component.Set(mapCurrent.Vat_Can[i], resolutionManager, false);
					listCachedObstacle.Add(component);
				}
			}
		}

		private BackgroundData GetBackgroundData()
		{
			// Besides picking the index, this records it in indexMap for the later loads.
			int index = indexMap = index_map;
			return Resources.Load<BackgroundData>("Map/" + ("Map_" + index) + "/Data");
		}

		public void SetUpBackground()
		{
			BackgroundData backgroundData = GetBackgroundData();
			background = backgroundData.SpriteBackground;
			// The map prefab is spawned as a child of this tool at the local origin, then resized
			// to cover the camera view.
			cachedBackground = Instantiate(backgroundData.PrefabsMap, transform);
			cachedBackground.transform.localScale = Vector3.one;
			cachedBackground.transform.localPosition = Vector3.zero;
			RezieBackgroundBattle(camera);
		}

		private IEnumerator InitPveRightParty(NpcInfo npcInfo, List<Character> members)
		{
			// A pool is created once per NPC name. Its resource path starts with "Hero/" if the
			// name is a hero in the data tables, otherwise "Monster/", followed by Base_Name.
			if (!PoolManager.Pools.ContainsKey(npcInfo.Name))
			{
				if (DataManager.BaseHeroes.ContainsKey(npcInfo.Name))
				{
					PoolManager.InitPool(npcInfo.Name, "Hero/" + npcInfo.Base_Name);
				}
				else
				{
					PoolManager.InitPool(npcInfo.Name, "Monster/" + npcInfo.Base_Name);
				}
			}
			GameObject objectCharacter = PoolManager.Get(npcInfo.Name);
			// Places the pooled object 10 units beyond the top-right canvas corner, so it stays
			// out of view until it is seated.
			objectCharacter.transform.position = new Vector3(resolutionManager.CanvasTopRight.x + 10f, resolutionManager.CanvasTopRight.y + 10f, objectCharacter.transform.position.z);
			objectCharacter.name = npcInfo.Name;
			Character character = objectCharacter.GetComponent<Character>();
			// Re-enables the Character component in case the pooled instance comes back disabled.
			if (!character.enabled)
			{
				character.enabled = true;
			}
			character.Base_Character = DataManager.BaseNPC[npcInfo.Name];
			members.Add(character);
			yield return new WaitForEndOfFrame();
		}

		public IEnumerator InitPartySinglePlay(List<Character> listCharacters, bool isLeftSide, bool isStartBattle, List<MapItem.BucMonster> listBuc)
		{
			// A null character is skipped, but i still advances, so each character stays paired
			// with listBuc[i].
			for (int i = 0; i < listCharacters.Count; i++)
			{
				if (listCharacters[i] == null)
				{
					continue;
				}
				GameObject loadGroundGameObject = GameHelper.LoadGroundTypeMap(indexMap, listBuc[i].GroundNpc);
				GameObject cloneGroundGameObject = Instantiate(loadGroundGameObject);
				cloneGroundGameObject.transform.SetParent(transform);
				GroundItem item = cloneGroundGameObject.GetComponent<GroundItem>();
				item.Init(listCharacters[i], isLeftSide, isStartBattle, listBuc[i], resolutionManager);
				listGroundItems.Add(item);
			}
			yield return new WaitForEndOfFrame();
		}

		public IEnumerator InitPartyBoss(List<Character> listCharacters, Character characterBoss, bool isStartBattle, List<MapItem.BucMonster> listBuc)
		{
			for (int i = 0; i < listCharacters.Count; i++)
			{
				if (listCharacters[i] == null)
				{
					continue;
				}
				GameObject loadGroundGameObject = GameHelper.LoadGroundTypeMap(indexMap, listBuc[i].GroundNpc);
				GameObject cloneGroundGameObject = Instantiate(loadGroundGameObject);
				cloneGroundGameObject.transform.SetParent(transform);
				GroundItem item = cloneGroundGameObject.GetComponent<GroundItem>();
				item.Init(listCharacters[i], false, isStartBattle, listBuc[i], resolutionManager);
				listGroundItems.Add(item);
			}

			// The boss is parented to this tool and offset from the bottom-right canvas corner by
			// a fixed amount per name. For example, a corner of (8, -4.5) puts "hades" at (2.5,
			// -6.5), and hades also receives those coordinates through InitPositionMove. Any name
			// other than "hades" or "dormammu" throws.
			if (characterBoss != null)
			{
				float x = 0f;
				float y = 0f;
				characterBoss.transform.SetParent(transform);

				switch(characterBoss.Base_Character.Name)
				{
					case "hades":
					Hades hades = characterBoss as Hades;
					x = resolutionManager.CanvasBottomRight.x - 5.5f;
					y = resolutionManager.CanvasBottomRight.y - 2f;
					hades.InitPositionMove(x, y);
					break;

					case "dormammu":
					x = resolutionManager.CanvasBottomRight.x - 4.7f;
					y = resolutionManager.CanvasBottomRight.y - 0.8f;
					break;

					default:
					throw new NotSupportedException("not support name: " + characterBoss.Base_Character.Name);
				}

				characterBoss.transform.localPosition = new Vector3(x, y, 0f);
				characterBoss.ActorAnimation.PlayAnimation("Idle", true);
			}
			yield return new WaitForEndOfFrame();
		}

		public void RezieBackgroundBattle(Camera camera)
		{
			// The visible world height is twice the orthographic size, and the width follows the
			// screen aspect. With size 5 on a 1920x1080 screen, that is 10 by about 17.78.
			float height = camera.orthographicSize * 2f;
			float width = height / Screen.height * Screen.width;

			float spriteWidth = background.bounds.size.x;
			float spriteHeight = background.bounds.size.y;

			Vector2 spriteRatio = new Vector2(spriteWidth / spriteHeight, spriteHeight / spriteWidth);

			Vector3 scaleVector = new Vector3(1f, 1f, 1f);

			// The larger of the two fit ratios is applied to both axes, so the sprite covers the
			// whole view without distortion. Example: a 20x10 sprite gives 17.78/20 ≈ 0.89 against
			// 10/10 = 1, so the scale is 1 on both axes.
			if (width / spriteWidth > height / spriteHeight)
			{
				scaleVector.x = width / spriteWidth;
				scaleVector.y = scaleVector.x;
			}
			else
			{
				scaleVector.y = height / spriteHeight;
				scaleVector.x = scaleVector.y;
			}

			cachedBackground.transform.localScale = new Vector3(scaleVector.x, scaleVector.y);
		}
	}
}

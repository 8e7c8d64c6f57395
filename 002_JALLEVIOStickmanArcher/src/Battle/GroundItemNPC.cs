/*
 * Extends the ground platform with a level badge and a type that sets the character's size. Init
 * runs the base setup, then writes the level number and its color and, when one exists, the level
 * icon. Both setup paths set the badge's x scale to -1. InitShowNPC scales the shown character by
 * type once the base placing and fade have begun.
 */
using JALLEVIO.StickmanArcher.Helper;
using static JALLEVIO.StickmanArcher.Data.Map.MapItem;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Model.Character;
using UnityEngine;
using TMPro;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class GroundItemNPC : GroundItem
    {
        /// <summary>
        /// None is a valid value here, but it makes InitShowNPC throw when a battle manager exists.
        /// </summary>
        public enum GroundType
        {
            None,
            NPC,
            Boss,
        }

        #region VARIABLES & PROPERTIES

        [SerializeField]
        private GroundType type;

        [SerializeField]
        SpriteRenderer renderIconLevel;
        [SerializeField]
        TextMeshPro textLevel;
        [SerializeField]
        GameObject object_level;

        public GroundType Type => type;

        #endregion

        #region CONSTRUCTORS

        #endregion

        #region METHODS

        #region METHODS PUBLIC

        public override void Init(Character character, bool isLeftSide, bool isStartBattle, BucMonster buc, JALLEVIO.CamManager.ResolutionManager cameraHelper)
        {
            base.Init(character, isLeftSide, isStartBattle, buc, cameraHelper);
            Sprite sp_level = GameHelper.GetSpriteGroundLevel(buc.CurrentLevel);
            Color c = GameHelper.GetColorGroundLevel(buc.CurrentLevel);
            textLevel.text = buc.CurrentLevel.ToString();
            textLevel.color = c;
            // A null icon keeps whatever sprite the renderer already had.
            if (sp_level != null)
            {
                renderIconLevel.sprite = sp_level;
            }
            object_level.transform.localScale = new Vector3(-1, 1, 1);
        }

        public override void InitShowNPC(float time)
        {
            base.InitShowNPC(time);
            // Without a battle manager the character keeps its current scale; an NPC shrinks to
            // 0.55 and a Boss to 0.8, both with negative x.
            if (BattleManager.Instance != null)
            {
                switch (type)
                {
                    case GroundType.NPC:
                        CachedCharacter.transform.localScale = new Vector3(-.55f, .55f, .55f);
                        break;

                    case GroundType.Boss:
                        CachedCharacter.transform.localScale = new Vector3(-.8f, .8f, .8f);
                        break;

                    default:
                        throw new System.NotSupportedException($"not supported type: {type}");
                }
            }
        }

        public override void InitPositionSlot(Character character, bool isStartBattle, int index, JALLEVIO.CamManager.ResolutionManager cameraHelper)
        {
            base.InitPositionSlot(character, isStartBattle, index, cameraHelper);
            object_level.transform.localScale = new Vector3(-1, 1, 1);
        }

        #endregion

        #region METHODS PRIVATE

        #endregion

        #endregion
    }
}

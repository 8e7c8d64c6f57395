/*
 * Keeps a health bar and a mana bar attached to one character, and returns itself to the pool once
 * that character is gone. InitHeath links the bar to the character and the camera, sets the follow
 * offset and fills both bars. SetHeath and SetManaRegen then update the current values. Disabling
 * clears the link, so a bar that is enabled without a fresh InitHeath despawns on its next Update.
 */
using JALLEVIO.StickmanArcher.Model.Character;

using Sirenix.OdinInspector;

using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class HeathBar : MonoBehaviour
    {
        #region VARIABLES & PROPERTIES

        [SerializeField, Required]
        private EnergyBar heathBar;

        [SerializeField]
        private EnergyBar managBar;

        [SerializeField]
        private EnergyBarToolkit.EnergyBarFollowObject energyBarFollowObject;

        private Model.Character.Character cachedCharacter;

        public EnergyBar Heath_Bar => heathBar;
        public EnergyBar Mana_Bar => managBar;
        public Model.Character.Character CachedCharacter => cachedCharacter;

        #endregion

        #region METHODS

        #region METHODS MONOBEHAVIOUR

        private void OnDisable()
        {
            cachedCharacter = null;
            energyBarFollowObject.followObject = null;
        }

        #endregion

        #region METHODS PUBLIC

        public void DeSpawn()
        {
            GetComponent<Pool.PoolItems>().DeSpwan();
        }

        /// <summary>
        /// Unity's overloaded null check also matches a destroyed character, so a bar whose
        /// character has been destroyed despawns on the next frame.
        /// </summary>
        private void Update()
        {
            if (gameObject.activeSelf && cachedCharacter == null)
            {
                DeSpawn();
            }
        }

        public void InitHeath(Character character, Camera cam)
        {
            cachedCharacter = character;
            energyBarFollowObject.followObject = character.gameObject;
            energyBarFollowObject.worldCamera.reference = cam.gameObject;

            // The character's party must be set. A boss standing on an NPC ground gets its bar 1.5
            // units higher, so an offset of (0, 2, 0) becomes (0, 3.5, 0).
            var cachedGround = character.CurrentParty.GetGround(character);
            var groundNpc = cachedGround as Battle.GroundItemNPC;
            // offset boss heath == (x, y +1.5f, z);
            if (groundNpc != null && groundNpc.Type == GroundItemNPC.GroundType.Boss)
            {
                Vector3 offset = new Vector3(character.OffsetHeathBar.x,
                                            character.OffsetHeathBar.y + 1.5f,
                                            character.OffsetHeathBar.z);
                energyBarFollowObject.offset = offset;
            }
            else
            {
                energyBarFollowObject.offset = character.OffsetHeathBar;
            }

            // The mana bar shows only for characters with a positive max mana, and it always
            // starts empty.
            managBar.gameObject.SetActive(character.Base_Character.BaseMaxMana > 0);

            managBar.valueCurrent = 0;
            managBar.valueMax = (int)character.Base_Character.BaseMaxMana;

            // Health starts full from the hero or NPC data, cut to an int, so 99.9 becomes 99; a
            // character of neither type leaves the bar's old values.
            var heroInfo = character as Hero;
            var npcInfo = character as NPC;
            if (heroInfo != null)
            {
                heathBar.valueCurrent = (int)heroInfo.CachedHeroInfo.HeathValue;
                heathBar.valueMax = (int)heroInfo.CachedHeroInfo.HeathValue;
            }
            if (npcInfo != null)
            {
                heathBar.valueCurrent = (int)npcInfo.NpcInfo.Heath;
                heathBar.valueMax = (int)npcInfo.NpcInfo.Heath;
            }
        }

        public void SetManaRegen(float value)
        {
            managBar.valueCurrent = (int)value;
        }
        /// <summary>
        /// Fractions are dropped, so 0.5 health left reads as 0.
        /// </summary>
        public void SetHeath(float value)
        {
            heathBar.valueCurrent = (int)value;
        }
        #endregion

        #region METHODS PRIVATE

        #endregion

        #endregion
    }
}

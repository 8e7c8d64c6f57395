/*
 * Looks up sprites by name. ReadDictionaryAtlas must run first: it copies the sprites list into a
 * name-keyed dictionary, and that dictionary starts empty on each load because Unity does not
 * serialize dictionaries. The typed helpers build a name from an item type, a passive or a hero
 * and pass it to GetSprite, which throws NotSupportedException for unknown names.
 * GetSpriteFromList searches the list directly and returns null instead.
 */
using JALLEVIO.StickmanArcher.Info;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data.Atlas
{
    public class DataAtlas : ScriptableObject
    {
        [SerializeField] List<Sprite> mainSprites;

        [SerializeField] List<Sprite> sprites;

        Dictionary<string, Sprite> dictAtlas = new Dictionary<string, Sprite>();

        public Dictionary<string, Sprite> DictAtlas => dictAtlas;

        /// <summary>
        /// These index the dictionary directly, so a missing entry throws KeyNotFoundException
        /// rather than GetSprite's NotSupportedException.
        /// </summary>
        public Sprite Gold => dictAtlas["gold"];
        public Sprite Gem => dictAtlas["gem"];

        public Sprite GetSprite(string name)
        {
            if (!dictAtlas.ContainsKey(name))
                throw new NotSupportedException("can't find in altas name: " + name);

            return dictAtlas[name];
        }

        public void ReadDictionaryAtlas()
        {
            dictAtlas.Clear();
            for (int i = 0; i < sprites.Count; i++)
            {
                // Keys are the sprite asset names. Two sprites with the same name make Add throw,
                // which leaves the dictionary filled only up to that point.
                dictAtlas.Add(sprites[i].name, sprites[i]);
            }
        }
        public void ClearDictionaryAtlas()
        {
            dictAtlas.Clear();
        }


        public Sprite GetSripteItem(Constant.ItemType type)
        {
            Sprite sprite = null;

            switch (type)
            {
                case Constant.ItemType.PowerUp_Character:
                    sprite = GetSprite("item_power_up");
                    break;
                case Constant.ItemType.Buff_Hp_Party:
                    sprite = GetSprite("item_buff_heath");
                    break;
                case Constant.ItemType.Defense_Party:
                    sprite = GetSprite("item_defense");
                    break;
                case Constant.ItemType.Ice_Cold_Party:
                    sprite = GetSprite("item_ice_cold");
                    break;
                // Boom_Character, Reward and Sunshine have no sprite mapping here and throw.
                default:
                    throw new NotSupportedException("not suported type: " + type);
            }

            return sprite;
        }

        public Sprite GetSpriteIconSkillHero(HeroInfo heroInfo)
        {
            // Example: a hero named batman gives "skill_batman".
            string spriteName = "skill_" + heroInfo.Name;
            return GetSprite(spriteName);
        }

        public Sprite GetSpriteIconSkillHero(string name)
        {
            string spriteName = "skill_" + name;
            return GetSprite(spriteName);
        }


        public Sprite GetSpritePassive(Constant.PassiveEnum passiveEnum)
        {
            string name = string.Empty;
            switch (passiveEnum)
            {
                case Constant.PassiveEnum.Increase_Mana_Regen:
                case Constant.PassiveEnum.Ice_Cold_Target_Follow_Percent:
                case Constant.PassiveEnum.Increase_Mana_Regen_Follow_HeadShot:
                case Constant.PassiveEnum.Increase_Heath:
                case Constant.PassiveEnum.Increase_Mana_After_Receive_Damage:
                case Constant.PassiveEnum.Increase_Attack_When_Heath_Below_Percent:
                case Constant.PassiveEnum.Buff_HP_Second:
                case Constant.PassiveEnum.Increase_Heath_After_Head_Shot:
                    // The name comes from the enum member name, e.g. Buff_HP_Second gives
                    // "passive_Buff_HP_Second", so renaming a member needs the sprite renamed too.
                    name = "passive_" + passiveEnum.ToString();
                    break;

                default:
                    throw new NotSupportedException("not supported type " + passiveEnum);
            }
            return GetSprite(name);
        }

        public Sprite GetSpriteFromList(string name)
        {
            // Linear search that works even before ReadDictionaryAtlas has run.
            return sprites.Find(i => i.name == name);
        }
    }
}

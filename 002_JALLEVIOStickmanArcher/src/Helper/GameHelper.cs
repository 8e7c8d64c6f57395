using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Map;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.UI.LanguageDialog;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JALLEVIO.StickmanArcher.Helper
{
    /// <summary>
    /// Shared helpers: scene changes, language, random choices, the aiming maths of the battle and
    /// the Resources names of the map pieces.
    /// </summary>
    public static class GameHelper
    {
        /// <summary>
        /// I2 language names, in the order of ItemLanguage.LanguageType.
        /// </summary>
        private static readonly string[] LANGUAGE_NAMES =
            { "English", "Russian", "Korean", "Japanese", "Portuguese", "Vietnamese", "Chinese (Simplified)", "Spanish" };

        /// <summary>
        /// Badge colours of the enemy grounds, by level; levels past the end keep the last one.
        /// </summary>
        private static readonly string[] GROUND_LEVEL_COLORS = { "#FFFFFFFF", "#7CFC00FF", "#00BFFFFF", "#DA70D6FF", "#FFA500FF", "#FF3030FF" };

        /// <summary>
        /// onLoaded runs once the scene has been built.
        /// </summary>
        public static void OpenScene(string scene, LoadSceneMode mode = LoadSceneMode.Single, Action onLoaded = null)
        {
            var operation = SceneManager.LoadSceneAsync(scene, mode);
            operation.completed += _ => onLoaded?.Invoke();
        }

        public static void ChangeLanguage(ItemLanguage.LanguageType lang)
        {
            LocalizationManager.CurrentLanguage = LANGUAGE_NAMES[(int)lang];
        }

        /// <summary>
        /// Picks an index with a chance proportional to its weight. For example, { 70, 30 } gives
        /// 0 seven times in ten.
        /// </summary>
        public static int ChooseRandom(float[] weights)
        {
            float total = weights.Sum();
            float point = UnityEngine.Random.value * total;
            for (int i = 0; i < weights.Length; i++)
            {
                if (point < weights[i])
                {
                    return i;
                }
                point -= weights[i];
            }
            return weights.Length - 1;
        }

        /// <summary>
        /// The player's heroes, highest star first, then highest level; equal heroes keep the
        /// order they were received in.
        /// </summary>
        public static List<HeroInfo> FilterHeroesPlayerDefault()
        {
            return Player.Instance.ListHeroInfo
                .OrderByDescending(hero => hero.CurrentStar)
                .ThenByDescending(hero => hero.CurrentLevelUpgrade)
                .ToList();
        }

        public static string GenerateId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The pull from start to end as a share of maxForceRadius, from 0 to 1.
        /// </summary>
        public static float GetTouchForce(Vector2 start, Vector2 end, float maxForceRadius)
        {
            return Mathf.Clamp01(Vector2.Distance(start, end) / maxForceRadius);
        }

        /// <summary>
        /// The point on the z = 0 plane under a screen point, seen from the main camera.
        /// </summary>
        public static Vector2 GetWorldPositionOnPlane(Vector2 screenPoint)
        {
            return GetWorldPositionOnPlane(Camera.main, screenPoint, 0);
        }

        public static Vector3 GetWorldPositionOnPlane(Camera cam, Vector2 screenPoint, float z)
        {
            Ray ray = cam.ScreenPointToRay(screenPoint);
            Plane plane = new Plane(Vector3.forward, new Vector3(0, 0, z));
            plane.Raycast(ray, out float distance);
            return ray.GetPoint(distance);
        }

        /// <summary>
        /// Degrees brought into 0 to 360.
        /// </summary>
        public static float NormalizeAngle(float degrees)
        {
            degrees %= 360f;
            return degrees < 0 ? degrees + 360f : degrees;
        }

        /// <summary>
        /// The launch velocity of a shot at angle degrees: the pull scales the character's
        /// forceVelocity, whose sign gives the side it fires toward.
        /// </summary>
        public static Vector2 GetForceVelocityCharacter(float touchForce, float angle, float forceVelocity)
        {
            float radian = angle * Mathf.Deg2Rad;
            return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian)) * touchForce * forceVelocity;
        }

        /// <summary>
        /// A pull chosen in the AI type's force range, from x to y.
        /// </summary>
        public static float GetToucForceFollowAIType_Hero(Constant.AiType aiType)
        {
            Vector2 range = DataManager.DictAI_Hero[aiType].ForceShoot;
            return UnityEngine.Random.Range(range.x, range.y);
        }

        public static float GetTouchForceFollowAIType_NPC(Constant.AiType aiType)
        {
            Vector2 range = DataManager.DictAI_NPC[aiType].ForceShoot;
            return UnityEngine.Random.Range(range.x, range.y);
        }

        /// <summary>
        /// An aim offset in degrees chosen in the AI type's angle range, from x to y.
        /// </summary>
        public static float GetAngleFollowAIType_Hero(Constant.AiType aiType)
        {
            Vector2 range = DataManager.DictAI_Hero[aiType].AngleRotate;
            return UnityEngine.Random.Range(range.x, range.y);
        }

        public static float GetAngleFollowAIType_NPC(Constant.AiType aiType)
        {
            Vector2 range = DataManager.DictAI_NPC[aiType].AngleRotate;
            return UnityEngine.Random.Range(range.x, range.y);
        }

        /// <summary>
        /// Shot i of a spread around baseAngle: the first at baseAngle, then alternately above and
        /// below it, one betweenAngle further each pair.
        /// </summary>
        public static float GetShiftedAngle(int i, float baseAngle, float betweenAngle)
        {
            int step = (i + 1) / 2;
            return i % 2 == 1 ? baseAngle + step * betweenAngle : baseAngle - step * betweenAngle;
        }

        /// <summary>
        /// Resources "Map/Map_n/Ground_NPC" or "Map/Map_n/Ground_Boss".
        /// </summary>
        public static GameObject LoadGroundTypeMap(int mapIndex, Constant.GroundNPC groundType)
        {
            return Resources.Load("Map/Map_" + mapIndex + "/Ground_" + groundType) as GameObject;
        }

        /// <summary>
        /// The obstacle's name in its map folder: "Obstacle_A" or "Obstacle_B".
        /// </summary>
        public static string LoadNameObstaceMap(int mapIndex, MapItem.VatCan.TypeVatCan type)
        {
            return "Obstacle_" + type;
        }

        public static GameObject LoadObstaceMap(int mapIndex, MapItem.VatCan.TypeVatCan type)
        {
            return Resources.Load("Map/Map_" + mapIndex + "/" + LoadNameObstaceMap(mapIndex, type)) as GameObject;
        }

        /// <summary>
        /// The battle atlas sprite "ground_level_n", or null when there is none.
        /// </summary>
        public static Sprite GetSpriteGroundLevel(int level)
        {
            return GameManager.Instance.BattleAtlas.GetSpriteFromList("ground_level_" + level);
        }

        public static Color GetColorGroundLevel(int level)
        {
            return StringToColor(GROUND_LEVEL_COLORS[Mathf.Clamp(level - 1, 0, GROUND_LEVEL_COLORS.Length - 1)]);
        }

        /// <summary>
        /// Only Rain_Arrows has a sprite; any other skill throws.
        /// </summary>
        public static Sprite GetSpriteSkillParty(Constant.SkillParty skillParty)
        {
            switch (skillParty)
            {
                case Constant.SkillParty.Rain_Arrows:
                    return GameManager.Instance.AtlasUI.GetSprite("skill_party_rain_arrow");
                default:
                    throw new NotSupportedException("not supported skill party: " + skillParty);
            }
        }

        /// <summary>
        /// One of the four battle items, two of it.
        /// </summary>
        public static ItemInfo GetItemInfoKillBoss()
        {
            Constant.ItemType[] items =
            {
                Constant.ItemType.PowerUp_Character, Constant.ItemType.Buff_Hp_Party,
                Constant.ItemType.Defense_Party, Constant.ItemType.Ice_Cold_Party
            };
            return new ItemInfo(items[UnityEngine.Random.Range(0, items.Length)], 2);
        }

        public static string GetMapName(int mapIndex)
        {
            return LocalizeKey.GetTranslation("map_name_" + mapIndex);
        }

        /// <summary>
        /// The localization key of an item's name; only the four battle items have one.
        /// </summary>
        public static string GetNameItems(Constant.ItemType type)
        {
            switch (type)
            {
                case Constant.ItemType.PowerUp_Character: return "item_power_up";
                case Constant.ItemType.Buff_Hp_Party: return "item_buff_heath";
                case Constant.ItemType.Defense_Party: return "item_defense";
                case Constant.ItemType.Ice_Cold_Party: return "item_ice_cold";
                default: throw new NotSupportedException("not supported item: " + type);
            }
        }

        /// <summary>
        /// True while any part of the renderer is inside the camera's view.
        /// </summary>
        public static bool IsVisibleFrom(Renderer renderer, Camera camera)
        {
            Vector3 min = camera.ViewportToWorldPoint(Vector3.zero);
            Vector3 max = camera.ViewportToWorldPoint(Vector3.one);
            Bounds bounds = renderer.bounds;
            return bounds.max.x >= min.x && bounds.min.x <= max.x && bounds.max.y >= min.y && bounds.min.y <= max.y;
        }

        /// <summary>
        /// "#RRGGBBAA" or "#RRGGBB" (opaque).
        /// </summary>
        public static Color StringToColor(string hex)
        {
            hex = hex.TrimStart('#');
            float Channel(int index) => index + 2 <= hex.Length ? Convert.ToInt32(hex.Substring(index, 2), 16) / 255f : 1f;
            return new Color(Channel(0), Channel(2), Channel(4), Channel(6));
        }

        public static void SetPosition(this Transform transform, Vector3 position)
        {
            transform.position = position;
        }
    }
}

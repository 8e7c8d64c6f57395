/*
 * ScriptableObject pairing one background sprite with one map prefab, both exposed read-only.
 */
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data.Background
{
    public class BackgroundData : ScriptableObject
    {
        [SerializeField] Sprite spriteBackground;

        [SerializeField] GameObject mapPrefabs;

        public Sprite SpriteBackground => spriteBackground;
        public GameObject PrefabsMap => mapPrefabs;
    }
}

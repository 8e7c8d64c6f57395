/*
 * Keeps a static registry of object pools keyed by name. Awake builds one pool per inspector
 * setting and skips duplicate names. InsertPool and InitPool add pools at runtime, also ignoring
 * names that already exist. Every static accessor goes through the instance set in Awake, so calls
 * made before then throw.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Pool
{
    public class PoolManager : MonoBehaviour
    {
        private static PoolManager instance;
        private Dictionary<string, Pool> pools;

        [SerializeField] List<PoolSettings> m_pool;

        public static List<PoolSettings> PoolSettings
        {
            get { return instance.m_pool; }
        }

        public static PoolManager Instance
        {
            get { return instance; }
        }

        public static Dictionary<string, Pool> Pools
        {
            get { return Instance.pools; }
        }

        void Awake()
        {
            instance = this;
            pools = new Dictionary<string, Pool>();

            PopulatePools();
        }

        void PopulatePools()
        {
            for (int i = 0; i < PoolSettings.Count; i++)
            {
                if (!Pools.ContainsKey(PoolSettings[i].Name))
                {
                    Pools.Add(PoolSettings[i].Name, new Pool(PoolSettings[i]));
                }
            }
        }

        public static void InsertPool(PoolSettings poolSettings)
        {
            if (!Pools.ContainsKey(poolSettings.Name))
            {
                Pools.Add(poolSettings.Name, new Pool(poolSettings));
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that was never registered.
        /// </summary>
        public static GameObject Get(string poolName)
        {
            return Pools[poolName].Get;
        }
        
        /// <summary>
        /// Loads the prefab at folderPath/itemName. For example, "Projectile/Skill_Party" with
        /// "projectile_rain_arrow" loads "Projectile/Skill_Party/projectile_rain_arrow". An empty
        /// GameObject with the same name is created under this manager to parent the pooled copies.
        /// </summary>
        public static void InitPool(string itemName, string folderPath)
        {
            if (!Pools.ContainsKey(itemName))
            {
                var go = Resources.Load(folderPath + "/" + itemName) as GameObject;
                var parentPooling = new GameObject(itemName);
                parentPooling.transform.SetParent(Instance.transform);

                var poolSetting = new PoolSettings(itemName, go, parentPooling.transform);
                
                InsertPool(poolSetting);
            }
        }
    }
}

/*
 * Describes one pool: its name, its prefab and the transform that parents its copies, plus sizing
 * values. Name, prefab and parent are editable in the inspector, grouped in a foldout titled by
 * the name. Settings built by the code constructor allow unrestricted growth, with a maximum of 5
 * items and 1 preloaded.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Pool
{
    [Serializable]
    public class PoolSettings
    {
        [SerializeField, FoldoutGroup("$name")] string name;
        [SerializeField, FoldoutGroup("$name")] GameObject prefabs;
        [SerializeField, FoldoutGroup("$name")] Transform parent;

        /// <summary>
        /// This field is not serialized, so settings made in the inspector keep the default of
        /// false.
        /// </summary>
        bool allowUnrestrictedGrowth;

        int maxItemCount = 5;
        int preloadItemCount = 1;

        public PoolSettings() {}
        
        public PoolSettings(string name, GameObject prefabs, Transform parent)
        {
            this.name = name;
            this.prefabs = prefabs;
            this.parent = parent;
            this.preloadItemCount = 1;
            this.maxItemCount = 5;
            this.allowUnrestrictedGrowth = true;
        }

        public string Name {
            get { return name; }
        }

        public GameObject Prefabs {
            get { return prefabs; }
        }
        public Transform Parents {
            get { return parent; }
        }

        public bool AllowUnrestrictedGrowth {
            get { return allowUnrestrictedGrowth; }
        }

        public int PreloadItemCount {
            get { return preloadItemCount; }
        }

        public int MaxItemCount {
            get { return maxItemCount; }
        }
    }
}

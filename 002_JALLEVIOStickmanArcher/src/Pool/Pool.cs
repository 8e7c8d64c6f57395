using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Pool
{
    /// <summary>
    /// Copies of one prefab, kept under the settings' parent. Get hands out an inactive copy and
    /// activates it; when every copy is in use, a new one is made while the count is under
    /// MaxItemCount, or always when the settings allow unrestricted growth, and null is returned
    /// otherwise.
    /// </summary>
    public class Pool
    {
        private readonly PoolSettings settings;
        private readonly List<GameObject> items = new List<GameObject>();

        public Pool(PoolSettings settings)
        {
            this.settings = settings;
            for (int i = 0; i < settings.PreloadItemCount; i++)
            {
                Deactive(Create());
            }
        }

        public GameObject Get
        {
            get
            {
                // Copies destroyed with a scene (for example characters moved under a party) are
                // dropped from the pool.
                items.RemoveAll(item => item == null);
                var free = items.Find(item => !item.activeSelf);
                if (free == null)
                {
                    if (items.Count >= settings.MaxItemCount && !settings.AllowUnrestrictedGrowth)
                    {
                        return null;
                    }
                    free = Create();
                }
                free.SetActive(true);
                return free;
            }
        }

        /// <summary>
        /// Puts the copy back under the pool's parent, inactive.
        /// </summary>
        public void Deactive(GameObject go)
        {
            go.SetActive(false);
            if (settings.Parents != null)
            {
                go.transform.SetParent(settings.Parents);
            }
        }

        private GameObject Create()
        {
            var go = Object.Instantiate(settings.Prefabs, settings.Parents);
            go.name = settings.Prefabs.name;
            var poolItems = go.GetComponent<PoolItems>();
            if (poolItems == null)
            {
                poolItems = go.AddComponent<PoolItems>();
            }
            poolItems.Pool = this;
            items.Add(go);
            return go;
        }
    }
}

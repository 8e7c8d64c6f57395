/*
 * Links a spawned object to its owning pool. DeSpwan hands the object back to that pool if one is
 * set, and always deactivates it.
 */
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Pool
{
    public class PoolItems : MonoBehaviour
    {
        private Pool pool;

        public Pool Pool
        {
            get { return pool; }

            set { pool = value; }
        }

        public void DeSpwan()
        {
            if (pool != null)
            {
                this.Pool.Deactive(this.gameObject);
            }
            this.gameObject.SetActive(false);
        }
    }
}

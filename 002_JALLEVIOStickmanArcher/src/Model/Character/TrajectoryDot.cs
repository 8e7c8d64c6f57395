/*
 * One dot of the aiming trajectory. It is positioned, rotated and scaled relative to its scale at
 * Awake. When disposed, it returns to its pool, or is destroyed if it has no pool component.
 */
using JALLEVIO.StickmanArcher.Pool;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Model.Character
{
    public class TrajectoryDot : MonoBehaviour
    {
        public const string TRAJECTORY_NAME = "dot";
        private Vector3 StartingScale;
        [SerializeField] private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            // Cached once, so repeated InitDot calls scale from the original size rather than the
            // last one.
            StartingScale = this.transform.localScale;
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
        }

        private void OnDisable()
        {
            // Restores the original size so the dot starts unscaled when it is enabled again.
            transform.localScale = StartingScale;
        }

        public void InitDot(Vector3 position, Vector3 angleEuler, float scale)
        {
            // For example, a starting scale of (2, 2, 2) with scale 0.5 gives (1, 1, 1).
            this.transform.localScale = new Vector3(StartingScale.x * scale, StartingScale.y * scale, StartingScale.z * scale);
            this.transform.position = position;
            this.transform.localEulerAngles = angleEuler;
        }

        public void Dispose()
        {
            PoolItems poolItem = GetComponent<PoolItems>();
            if (poolItem != null)
            {
                poolItem.DeSpwan();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}

/*
 * Runs one pooled obstacle in the middle of the map. Set gives it a health value scaled by the
 * wave, a start point, an optional endless spin and a vertical range. OnUpdate and OnLateUpdate
 * then move it up and down within that range. ReceiveDamage subtracts health and, at zero or
 * below, turns off the collider, shows an explosion and returns the object to the pool. Disabling
 * or destroying the object stops movement, kills its tweens and resets its rotation.
 */
using static JALLEVIO.StickmanArcher.Data.Map.MapItem;
using JALLEVIO.StickmanArcher.Manager;
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Pool;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class MidleMapObstacle : MonoBehaviour
    {
        #region VARIABLES & PROPERTIES

        [SerializeField, Required]
        private SpriteRenderer renderObstacle;

        [SerializeField]
        private Collider2D collider;

        /// <summary>
        /// Vertical move limits. Set first uses the raw screen edges for a random start, then
        /// replaces them with padded or per-obstacle limits.
        /// </summary>
        private float maxHeightScreen;
        private float minHeightScreen;

        private bool isMoving;
        /// <summary>
        /// Current y target, which OnLateUpdate swaps between the two limits.
        /// </summary>
        private float heightMovingUp;

        /// <summary>
        /// Units per second; Set uses 3 when the obstacle's own speed is zero or negative.
        /// </summary>
        private float speed = 0f;

        /// <summary>
        /// The base health of 50, which Set starts from again and grows with the wave.
        /// </summary>
        [SerializeField, ReadOnly]
        private float currentHeath = 50f;

        public bool IsMoving => isMoving;

        public bool IsDead => currentHeath <= 0f;

        #endregion

        #region METHODS

        #region METHODS MONOBEHAVIOUR

        private void OnDisable()
        {
            Dispose();
        }

        private void OnDestroy()
        {
            Dispose();
        }

        #endregion

        #region METHODS PUBLIC

        /// <summary>
        /// Each hit shows its amount and subtracts it, so 54 health hit twice by 30 goes to 24 and
        /// then to -6, which destroys the obstacle.
        /// </summary>
        public void ReceiveDamage(float damage)
        {
            //nhận sát thương
            var damageEffect = TextEffectHeathBattle.InitTextDamageEffect();
            damageEffect.SetPosition(transform.position);
            damageEffect.MinusHeath(damage);
            currentHeath -= damage;
            if (IsDead)
            {
                collider.enabled = false;
                EffectBattle.GetEffectExplosionGroundMap(false, transform.position);
                isMoving = false;
                GetComponent<PoolItems>().DeSpwan();
            }
        }

        public void SetSprite(Sprite sprite)
        {
            renderObstacle.sprite = sprite;
        }
        /// <summary>
        /// Passing false for initHeath keeps the health the obstacle already has.
        /// </summary>
        public void Set(VatCan vatCan, JALLEVIO.CamManager.ResolutionManager cameraHelper, bool initHeath = true)
        {
            collider.enabled = true;
            collider.isTrigger = false;
            if (initHeath)
            {
                // Type A adds the wave number to the base, so wave 4 gives 54; type B multiplies
                // the base by the wave plus one, so wave 4 gives 250; other types stay at 50.
                currentHeath = 50f;
                //trọng lượng
                if (vatCan.Type_VatCan == VatCan.TypeVatCan.A)
                {
                    currentHeath += currentHeath * BattleManager.Instance.CurrentWave / 50f;
                }
                else if (vatCan.Type_VatCan == VatCan.TypeVatCan.B)
                {
                    currentHeath += currentHeath * BattleManager.Instance.CurrentWave;
                }
            }

            //điểm tối đa
            maxHeightScreen = cameraHelper.ScreenTopLeft.y;
            //điểm tối thiểu
            minHeightScreen = cameraHelper.ScreenBottomLeft.y;
            //vị trí ban đầu
            float height = 0f;
            float width = 0f;

            // Random always spawns at x 0 with a y anywhere between the raw screen bottom and top;
            // any other position mode leaves (0, 0).
            if (vatCan.PositionVatCan == EnumPositionBuc.Custom)
            {
                height = vatCan.Custom_Position.y;
                width = vatCan.Custom_Position.x;
            }
            else if (vatCan.PositionVatCan == EnumPositionBuc.Random)
            {
                width = 0f;
                height = Random.Range(minHeightScreen, maxHeightScreen);
            }

            transform.localPosition = new Vector3(width, height, 0f);

            //xoay tít
            if (vatCan.State_VatCan == VatCan.StateVatCan.Xoay)
            {
                // Spins to -180 degrees and back every 2.5 s without end; Dispose is what stops
                // it.
                transform.DOLocalRotateQuaternion(Quaternion.Euler(0f, 0f, -180f), 2.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
            }

            // Screen-bound obstacles keep half their sprite height inside the top and bottom
            // edges. Custom ones move DistanceTop above and DistanceBottom below the spawn height,
            // so a spawn at 1 with distances 2 and 3 gives limits 3 and -2.
            if (!vatCan.CustomLengthMove)
            {
                maxHeightScreen = cameraHelper.ScreenTopLeft.y - renderObstacle.bounds.size.y / 2f;
                minHeightScreen = cameraHelper.ScreenBottomLeft.y + renderObstacle.bounds.size.y / 2f;
            }
            else
            {
                maxHeightScreen = transform.position.y + vatCan.DistanceTop;
                minHeightScreen = transform.position.y - vatCan.DistanceBottom;
            }

            // ban đầu
            if (!vatCan.VatCanCoDinh)
            {
                // A fixed obstacle does not switch movement on here.
                isMoving = true;
                //tốc độ di chuyển
                if (vatCan.Speed > 0f)
                {
                    speed = vatCan.Speed;
                }
                else
                {
                    speed = 3f;
                }

                if (vatCan.DiChuyenLanDau == StartDiChuyen.Random)
                {
                    // Random.Range(0, 2) yields 0 or 1, so the default branch cannot be reached.
                    int index = Random.Range(0, 2);
                    switch (index)
                    {
                        case 0:
                            heightMovingUp = maxHeightScreen;
                            break;
                        case 1:
                            heightMovingUp = minHeightScreen;
                            break;
                        default:
                            throw new System.NotSupportedException($"not supported index {index}");
                    }
                }
                else
                {
                    // Only Duoi and Tren apply to an obstacle; other values keep the previous
                    // target.
                    if (vatCan.DiChuyenLanDau == StartDiChuyen.Duoi)
                    {
                        heightMovingUp = minHeightScreen;
                    }
                    else if (vatCan.DiChuyenLanDau == StartDiChuyen.Tren)
                    {
                        heightMovingUp = maxHeightScreen;
                    }
                }
            }
            collider.gameObject.layer = LayerMask.NameToLayer("items");
        }

        /// <summary>
        /// Called from both OnDisable and OnDestroy. The false argument kills the tweens without
        /// jumping them to their end, and then the rotation is reset for the next use.
        /// </summary>
        public void Dispose()
        {
            isMoving = false;
            DOTween.Kill(transform, false);
            transform.localEulerAngles = Vector3.zero;
        }


        /// <summary>
        /// Bắt đầu Di chuyển vật cản
        /// </summary>
        private void GroundMoving(float yHeight)
        {
            // Only y changes, and MoveTowards stops exactly on the target so the checks in
            // OnLateUpdate can fire.
            Vector3 movingTo = new Vector3(transform.localPosition.x, yHeight, transform.localPosition.z);
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, movingTo, speed * Time.deltaTime);
        }

        public void OnUpdate()
        {
            if (isMoving)
            {
                GroundMoving(heightMovingUp);
            }
        }

        /// <summary>
        /// kiểm tra điểm biên cho địa hình
        /// </summary>
        public void OnLateUpdate()
        {
            // Example with limits -2 and 3: reaching 3 sets the target to -2. A start above the
            // upper limit turns the obstacle downward at once.
            if (isMoving)
            {
                if (transform.localPosition.y <= minHeightScreen)
                {
                    heightMovingUp = maxHeightScreen;
                }
                else if (transform.localPosition.y >= maxHeightScreen)
                {
                    heightMovingUp = minHeightScreen;
                }
            }
        }
        #endregion

        #region METHODS PRIVATE

        #endregion

        #endregion
    }
}

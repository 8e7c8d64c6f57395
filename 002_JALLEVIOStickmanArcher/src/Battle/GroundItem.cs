/*
 * Drives one ground platform that carries a character in battle: it places, scales and layers the
 * platform, then moves it back and forth along one axis between computed limits. Init or
 * InitPositionSlot sets it up from the camera helper's screen corners, and Init also reads the
 * monster settings for position, speed, axis and first direction. Each frame an owner calls
 * OnUpdate, which steps the platform toward heightMovingUp, and OnLateUpdate, which flips that
 * target to the opposite limit once a limit is reached. Both act only while the party is in its
 * Move state and isMoving is set. Disabling the object clears the character, smoke, axis and
 * party.
 */
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;

using JALLEVIO.StickmanArcher.Data.Map;
using static JALLEVIO.StickmanArcher.Data.Map.MapItem;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Model.Character;
using JALLEVIO.StickmanArcher.Pool;

using Sirenix.OdinInspector;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle
{
    public class GroundItem : MonoBehaviour
    {
        #region VARIABLES & PROPERTIES

        /// <summary>
        /// Smoke particle objects that are shown and played on every setup and hidden again in
        /// Dispose.
        /// </summary>
        [SerializeField]
        private List<ParticleSystem> listSmoke;

        [SerializeField, Required]
        private Party party;

        [SerializeField, Required]
        private Collider2D collider2D;

        /// <summary>
        /// Units per second for each step; 0 keeps the platform in place even while isMoving is
        /// set.
        /// </summary>
        [SerializeField, ReadOnly]
        private float speedMove;

        /// <summary>
        /// Vertical move limits in local space; Init starts them from screen corners and may then
        /// move them by the monster's distances.
        /// </summary>
        [SerializeField, ReadOnly]
        private float minHeightInScreen;

        [SerializeField, ReadOnly]
        private float maxHeightInScreen;

        /// <summary>
        /// Horizontal move limits, set the same way as the vertical ones.
        /// </summary>
        [SerializeField, ReadOnly]
        private float minWidthInScreen;

        [SerializeField, ReadOnly]
        private float maxWidthInScreen;

        /// <summary>
        /// Current move target on the active axis: a y value for a vertical mover and an x value
        /// for a horizontal one.
        /// </summary>
        private float heightMovingUp = 0f;

        /// <summary>
        /// Set by Init or Resume and cleared by Pause or a killing hit; while it is false, the
        /// platform neither steps nor flips its target.
        /// </summary>
        private bool isMoving = false;

        /// <summary>
        /// Axis taken from the monster settings; None leaves GroundMoving with no change and makes
        /// the limit checks do nothing.
        /// </summary>
        private CustomLengthMove moveType = CustomLengthMove.None;

        private Character cachedCharacter;

        [SerializeField]
        private Vector3 positionCharacter = Vector3.zero;

        /// <summary>
        /// Local offset for the pooled death effect that is placed under the platform.
        /// </summary>
        [SerializeField]
        private Vector3 offSetShowEffectDeadCharacter = Vector3.zero;

        private float currentHeath = 100f;

        /// <summary>
        /// Mirrors the platform's x scale and picks its physics layer.
        /// </summary>
        private bool isLeftSide;

        public Party Party => party;
        public Vector3 PositionCharacter => positionCharacter;
        public Character CachedCharacter => cachedCharacter;
        public bool IsLeftSide => isLeftSide;

        /// <summary>
        /// hết máu
        /// </summary>
        public bool IsDead => currentHeath <= 0;

        #endregion

        #region CONSTRUCTORS

        #endregion

        #region METHODS

        #region METHODS MONOBEHAVIOUR

        /// <summary>
        /// Resets the platform whenever it is disabled, so a pooled platform comes back without its
        /// old character, party or smoke.
        /// </summary>
        private void OnDisable()
        {
            Dispose();
        }
        #endregion

        #region METHODS PUBLIC

        /// <summary>
        /// Unity does not call this by its name, so it runs only when an owner calls it; it checks
        /// the position that this frame's OnUpdate step produced.
        /// </summary>
        public void OnLateUpdate()
        {
            if (party.State == Party.PartyState.Move)
            {
                CheckMoveLateUpdate();
            }
        }

        /// <summary>
        /// Steps the platform only when an owner calls it each frame, and only while the party is
        /// moving.
        /// </summary>
        public void OnUpdate()
        {
            if (party.State == Party.PartyState.Move)
            {
                CheckMoveUpdate();
            }
        }

        /// <summary>
        /// kiểm tra địa hình di chuyển
        /// </summary>
        public void CheckMoveUpdate()
        {
            if (isMoving)
            {
                GroundMoving(heightMovingUp, speedMove);
            }
        }

        /// <summary>
        /// kiểm tra điểm biên cho địa hình
        /// </summary>
        public void CheckMoveLateUpdate()
        {
            // Example on the Y axis with limits -2 and 3: once a step lands on 3, the target
            // becomes -2, and the next steps head down until -2 turns the target back to 3. A
            // position between the limits leaves the target unchanged.
            if (isMoving)
            {
                if (moveType == CustomLengthMove.Axis_Y)
                {
                    if (transform.localPosition.y <= minHeightInScreen)
                    {
                        heightMovingUp = maxHeightInScreen;
                    }
                    else if (transform.localPosition.y >= maxHeightInScreen)
                    {
                        heightMovingUp = minHeightInScreen;
                    }
                }
                else if (moveType == CustomLengthMove.Axis_X)
                {
                    if (transform.localPosition.x <= minWidthInScreen)
                    {
                        heightMovingUp = maxWidthInScreen;
                    }
                    else if (transform.localPosition.x >= maxWidthInScreen)
                    {
                        heightMovingUp = minWidthInScreen;
                    }
                }
            }
        }
        /// <summary>
        /// Clears the character and the collider layer first, then hides every smoke object and
        /// drops the axis and party; only InitPositionSlot or SetUp assigns a party again.
        /// </summary>
        private void Dispose()
        {
            Clear();
            for (int i = 0; i < listSmoke.Count; i++)
            {
                listSmoke[i].gameObject.SetActive(false);
            }
            moveType = CustomLengthMove.None;
            party = null;
        }

        public void Clear()
        {
            cachedCharacter = null;
            collider2D.gameObject.layer = LayerMask.NameToLayer("items");
        }

        /// <summary>
        /// Stops only the stepping and the limit checks; the target is kept, so Resume continues
        /// toward the same limit.
        /// </summary>
        public void Pause()
        {
            isMoving = false;
        }

        public void Resume()
        {
            isMoving = true;
        }

        /// <summary>
        /// Khởi tạo ban đầu
        /// </summary>
        /// <param name="character"></param>
        /// <param name="isLeftSide"></param>
        /// <param name="isStartBattle"></param>
        /// <param name="buc"></param>
        public virtual void Init(Character character, bool isLeftSide, bool isStartBattle, BucMonster buc, JALLEVIO.CamManager.ResolutionManager cameraHelper)
        {
            moveType = buc.CustomLengthMove;

            collider2D.enabled = true;

            cachedCharacter = character;
            gameObject.SetActive(true);

            this.isLeftSide = isLeftSide;
            // Platforms are scaled by 1.3875 at battle start and by 1.85 otherwise, and x takes a
            // minus sign on the right side, so a right-side platform at battle start gets
            // (-1.3875, 1.3875).
            float scaleY = 1.3875f;
            if (!isStartBattle)
            {
                scaleY = 1.85f;
            }
            transform.localScale = new Vector3(isLeftSide ? 1f * scaleY : -1f * scaleY, scaleY, transform.localScale.z);

            // The limits are taken from the camera helper's corners before placement, so the
            // random branch below spawns the platform inside them.
            maxHeightInScreen = CalculateMaxHeight(cameraHelper);
            minHeightInScreen = CalculateMinHeight(cameraHelper);
            minWidthInScreen = CalculateMinWidth(cameraHelper);
            maxWidthInScreen = CalculateMaxWidth(cameraHelper);

            speedMove = CalculateSpeedMove(buc);

            float height = 0f;
            float width = 0f;
            // Random picks x and y uniformly between the screen limits; Custom takes the stored
            // point.
            if (buc == null || (buc != null && buc.PositionBuc == EnumPositionBuc.Random))
            {
                width = Random.Range(minWidthInScreen, maxWidthInScreen);
                height = Random.Range(minHeightInScreen, maxHeightInScreen);
            }
            else if (buc != null && buc.PositionBuc == EnumPositionBuc.Custom)
            {
                float width_1 = buc.CustomPosition.x;
                float height_1 = buc.CustomPosition.y;

                // Custom heights of 5.5 or more drop by 0.5, and widths of 16 or more do the same,
                // so (16, 6) becomes (15.5, 5.5); smaller values pass unchanged.
                if (height_1 >= 5.5f)
                {
                    height_1 -= 0.5f;
                }

                if (width_1 >= 16f)
                {
                    width_1 -= 0.5f;
                }

                width = width_1;
                height = height_1;
            }
            transform.localPosition = new Vector3(width, height, 0);

            // The per-monster distances are measured from the spawn point. On X, the upper limit
            // falls to x + DistanceRight when that is lower, so a limit of 8 with x 3 and
            // DistanceRight 2 becomes 5; the lower limit is replaced by x - DistanceLeft only when
            // that value is lower still. Y works the same way with DistanceTop and DistanceBottom.
            if (buc.CustomLengthMove != CustomLengthMove.None)
            {
                if (buc.CustomLengthMove == CustomLengthMove.Axis_X)
                {
                    if (buc.DistanceRight + transform.localPosition.x < maxWidthInScreen)
                    {
                        maxWidthInScreen = buc.DistanceRight + transform.localPosition.x;
                    }

                    if (transform.localPosition.x - buc.DistanceLeft < minWidthInScreen)
                    {
                        minWidthInScreen = transform.localPosition.x - buc.DistanceLeft;
                    }
                }
                else if (buc.CustomLengthMove == CustomLengthMove.Axis_Y)
                {
                    if (buc.DistanceTop + transform.localPosition.y < maxHeightInScreen)
                    {
                        maxHeightInScreen = buc.DistanceTop + transform.localPosition.y;
                    }

                    if (transform.localPosition.y - buc.DistanceBottom < minHeightInScreen)
                    {
                        minHeightInScreen = transform.localPosition.y - buc.DistanceBottom;
                    }
                }
            }
            // This runs after the limits are final, so the first target is one of the adjusted
            // limits.
            InitFirstMove(buc);

            //start battle, ground init character;
            if (cachedCharacter != null && !cachedCharacter.ActorAnimation.IsPause)
            {
                // Movement starts only with a character whose animation is not paused; otherwise
                // it waits for Resume.
                isMoving = true;
            }

            //show smoke
            for (int i = 0; i < listSmoke.Count; i++)
            {
                // Smoke is shown and restarted on every Init.
                listSmoke[i].gameObject.SetActive(true);
                listSmoke[i].Play();
            }

            // The side decides the physics layer, left_side or right_side, which is the same
            // mapping InitLayer applies on its own.
            string layer = isLeftSide ? "left_side" : "right_side";
            gameObject.layer = LayerMask.NameToLayer(layer);
        }

        public void InitLayer(bool isLeftSide)
        {
            string layer = isLeftSide ? "left_side" : "right_side";
            gameObject.layer = LayerMask.NameToLayer(layer);
        }

        /// <summary>
        /// Places the platform in a fixed party slot instead of a random or custom spot, so index
        /// must be within POSITION_SLOT_PARTY. A null character leaves the platform untouched.
        /// </summary>
        public virtual void InitPositionSlot(Character character, bool isStartBattle, int index, JALLEVIO.CamManager.ResolutionManager cameraHelper)
        {
            if (character == null)
            {
                return;
            }

            collider2D.enabled = true;

            cachedCharacter = character;
            gameObject.SetActive(true);

            // The party and the side come from the character rather than from arguments, and at
            // the end the platform adds itself to that party's ground list.
            party = character.CurrentParty;
            isLeftSide = character.LeftSide;

            float scaleT = 1.3875f;
            if (!isStartBattle)
            {
                scaleT = 1.85f;
            }
            transform.localScale = new Vector3(isLeftSide ? 1f * scaleT : -1f * scaleT, scaleT, transform.localScale.z);

            // Slot offsets are mirrored: the left side subtracts the slot x from the top-left
            // corner and the right side adds it to the top-right corner, while the height always
            // subtracts the slot y from the top edge.
            float width = isLeftSide ? cameraHelper.CanvasTopLeft.x - Data.Constant.POSITION_SLOT_PARTY[index].x : cameraHelper.CanvasTopRight.x + Data.Constant.POSITION_SLOT_PARTY[index].x;
            float height = cameraHelper.CanvasTopLeft.y - Data.Constant.POSITION_SLOT_PARTY[index].y;

            //show smoke
            for (int i = 0; i < listSmoke.Count; i++)
            {
                listSmoke[i].gameObject.SetActive(true);
                listSmoke[i].Play();
            }

            // Sets the world position, whereas Init sets the local position.
            transform.position = new Vector3(width, height, 0);
            party.ListGroundStone.Add(this);
        }

        //init ground for party choose
        public void SetUp(Party party)
        {
            // A null party is ignored and the current party stays in place.
            if (party != null)
            {
                this.party = party;
                this.party.ListGroundStone.Add(this);
            }
        }

        /// <summary>
        /// Parents the character to the platform so that it moves with it, then plays its XuatHien
        /// animation.
        /// </summary>
        public virtual void ShowHero()
        {
            if (cachedCharacter != null)
            {
                cachedCharacter.transform.SetParent(transform);
                cachedCharacter.transform.localPosition = positionCharacter;
                cachedCharacter.CurrentAnimation = Character.CharacterAnimation.XuatHien;
            }
        }

        /// <summary>
        /// Plays the show effect 1.5 units above the platform, then after 0.1 s WaitForShowNpc
        /// makes the character appear; nothing happens when there is no character.
        /// </summary>
        public virtual void ShowNpcPve()
        {
            if (cachedCharacter != null)
            {
                var effect = EffectBattle.GetEffectShowNpc();
                effect.Play(cachedCharacter, transform, new Vector3(0f, 1.5f, 0f), null);
                this.StartBetterCoroutineLinked(WaitForShowNpc(0.1f), UpdateLoop.Update);
            }
        }

        /// <summary>
        /// Activates the character if it is hidden and fades it in over 0.6 s, and only after that
        /// marks it IsInitialized; the later null check covers a character that is cleared during
        /// the fade wait.
        /// </summary>
        public virtual IEnumerator WaitForShowNpc(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time, false);

            //active npc in child
            if (!cachedCharacter.gameObject.activeSelf)
            {
                cachedCharacter.gameObject.SetActive(true);
            }

            var timeShowNpc = 0.6f;
            InitShowNPC(timeShowNpc);
            yield return BetterCoroutines.WaitForSeconds(timeShowNpc, false);
            if (cachedCharacter != null)
            {
                cachedCharacter.IsInitialized = true;
            }
        }

        /// <summary>
        /// Parents the character, places it, starts its fade over the given time and sets it to
        /// Idle; overrides add their scaling after this.
        /// </summary>
        public virtual void InitShowNPC(float time)
        {
            cachedCharacter.transform.SetParent(transform);
            cachedCharacter.transform.localPosition = positionCharacter;
            cachedCharacter.SetFadeCharacter(true, time);

            cachedCharacter.CurrentAnimation = Character.CharacterAnimation.Idle;
        }

        /// <summary>
        /// đợi sau khi Character triển khai hoàn thành
        /// </summary>
        private IEnumerator WaitForMoving(float time)
        {
            yield return new WaitForSeconds(time);
            if (cachedCharacter != null && !cachedCharacter.ActorAnimation.IsPause)
            {
                isMoving = true;
            }
        }

        //tính toán max height
        private float CalculateMaxHeight(JALLEVIO.CamManager.ResolutionManager cameraHelper)
        {
            // The top limit sits DISTANCE_TOP_SCREEN below the canvas top, and the bottom limit
            // sits DISTANCE_BOTTOM_SCREEN above the canvas bottom.
            return cameraHelper.CanvasTopRight.y - Data.Constant.DISTANCE_TOP_SCREEN;
        }
        //tính toán min height
        private float CalculateMinHeight(JALLEVIO.CamManager.ResolutionManager cameraHelper)
        {
            return cameraHelper.CanvasBottomRight.y + Data.Constant.DISTANCE_BOTTOM_SCREEN;
        }
        //tính toán min width
        private float CalculateMinWidth(JALLEVIO.CamManager.ResolutionManager cameraHelper)
        {
            // Both width limits count back from the canvas right edge, each by its own constant.
            return cameraHelper.CanvasBottomRight.x - Data.Constant.FRONT_PARTY_DISTANCE_SCREEN;
        }
        //tính toán max width
        private float CalculateMaxWidth(JALLEVIO.CamManager.ResolutionManager cameraHelper)
        {
            return cameraHelper.CanvasBottomRight.x - Data.Constant.BEHIND_PARTY_DISTANCE_SCREEN;
        }

        /// <summary>
        /// khởi tạo điểm bắt đầu di chuyển đầu tiên
        /// </summary>
        /// <param name="buc"></param>
        private void InitFirstMove(BucMonster buc)
        {
            // The random start picks one of the two limits of the move axis: heights (0, 1) for
            // a Y mover, widths (2, 3) for an X mover.
            if (buc == null || (buc != null && buc.DiChuyenLanDau == StartDiChuyen.Random))
            {
                // Random.Range on ints excludes the upper bound, so an X mover gets 2 or 3 and any
                // other mover gets 0 or 1; the default branch cannot be reached.
                int index = moveType == CustomLengthMove.Axis_X ? Random.Range(2, 4) : Random.Range(0, 2);
                switch (index)
                {
                    case 0:
                        heightMovingUp = maxHeightInScreen;
                        break;
                    case 1:
                        heightMovingUp = minHeightInScreen;
                        break;
                    case 2:
                        heightMovingUp = maxWidthInScreen;
                        break;
                    case 3:
                        heightMovingUp = minWidthInScreen;
                        break;
                    default:
                        throw new System.NotSupportedException($"not supported index {index}");
                }
            }
            else
            {
                // Fixed starts map Duoi and Tren to the lower and upper height, and Trai and Phai
                // to the lower and upper width; any other value keeps the previous target.
                if (buc.DiChuyenLanDau == StartDiChuyen.Duoi)
                {
                    heightMovingUp = minHeightInScreen;
                }
                else if (buc.DiChuyenLanDau == StartDiChuyen.Tren)
                {
                    heightMovingUp = maxHeightInScreen;
                }
                else if (buc.DiChuyenLanDau == StartDiChuyen.Trai)
                {
                    heightMovingUp = minWidthInScreen;
                }
                else if (buc.DiChuyenLanDau == StartDiChuyen.Phai)
                {
                    heightMovingUp = maxWidthInScreen;
                }
            }
        }

        /// <summary>
        /// Takes the pooled effect, makes it the platform's last child at
        /// offSetShowEffectDeadCharacter, and sets it up for this platform's side.
        /// </summary>
        public void ShowEffectCharacterDead()
        {
            var effect_ground_blood = PoolManager.Get("Effect_Ground_Character_Dead");

            effect_ground_blood.transform.SetParent(transform);
            effect_ground_blood.transform.SetAsLastSibling();
            effect_ground_blood.transform.localPosition = offSetShowEffectDeadCharacter;
            var effect = effect_ground_blood.GetComponent<EffectCharacterBloodDie>();
            effect.Setup(IsLeftSide, Vector3.zero);

        }

        /// <summary>
        /// Only a platform with no character takes damage. A hit shows the amount as text but sets
        /// health to -1, so one hit turns off the collider, plays the explosion, stops movement and
        /// disables the object, and disabling the object runs Dispose.
        /// </summary>
        public void ReceiveDamage(float damage)
        {
            //nhận sát thương
            if (cachedCharacter == null)
            {
                var damageEffect = TextEffectHeathBattle.InitTextDamageEffect();
                damageEffect.SetPosition(transform.position);
                damageEffect.MinusHeath(damage);
                currentHeath = -1;

                if (IsDead)
                {
                    collider2D.enabled = false;
                    EffectBattle.GetEffectExplosionGroundMap(true, transform.position);
                    isMoving = false;
                    gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// tính toán tốc độ di chuyển đi
        /// </summary>
        /// <returns></returns>
        private float CalculateSpeedMove(BucMonster buc)
        {
            // A fixed monster gets 0, and a zero or negative speed falls back to 1, so Speed -2
            // gives 1; any positive speed is used as it is.
            float result = 0f;
            if (buc.BucCodinh)
            {
                result = 0f;
            }
            else if (buc.Speed <= 0f)
            {
                result = 1f;
            }
            else
            {
                result = buc.Speed;
            }
            return result;
        }

        /// <summary>
        /// Bắt đầu Di chuyển địa hình
        /// </summary>
        private void GroundMoving(float yHeight, float speed)
        {
            // A platform with no move axis stays where it is.
            Vector3 movingTo = transform.localPosition;
            if (moveType == CustomLengthMove.Axis_Y)
            {
                movingTo = new Vector3(transform.localPosition.x, yHeight, transform.localPosition.z);
            }
            else if (moveType == CustomLengthMove.Axis_X)
            {
                movingTo = new Vector3(yHeight, transform.localPosition.y, transform.localPosition.z);
            }
            // MoveTowards never passes the target, so the platform lands exactly on a limit, which
            // lets the <= and >= checks in OnLateUpdate fire; at speed 2 and 60 frames per second
            // each step is about 0.033 units.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, movingTo, speed * Time.deltaTime);
        }
        #endregion

        #endregion
    }
}

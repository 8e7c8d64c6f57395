/*
 * Runs one stickman fighter in battle: its Spine animation state, health and mana, aiming by
 * pointer drag, automatic aiming, damage, death and pausing. Init sets the side, health and mana
 * cap from hero or NPC data. StartPlayGame then binds a bar from the party, starts a one-second
 * looping mana tween and, for fighters other than the battle's current character, a delayed target
 * search. Setting CurrentAnimation rebinds the bridge callbacks, which dispatch on the current
 * state, so the states chain: Idle, NgamBan on pointer down, IdleNgamBan when NgamBan completes,
 * and back to Idle after release. Automatic fighters replay that pointer path with fake positions,
 * and tweens and coroutine ids are kept in fields so pause, resume and OnDisable can reach them.
 */
using Archon.SwissArmyLib.Coroutines;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Base;
using static JALLEVIO.StickmanArcher.Data.Constant;
using JALLEVIO.StickmanArcher.Effect;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.Tutorials;
using DG.Tweening;
using Sirenix.OdinInspector;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities;
using Archon.SwissArmyLib.Utils;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.Model.Character
{
    /// <summary>
    /// Hero and NPC are tested for with type checks here. OnUpdate and OnLateUpdate are not Unity
    /// messages, so they run only when something calls them, while OnEnable and OnDisable are
    /// called by Unity.
    /// </summary>
    public class Character : MonoBehaviour
    {
        /// <summary>
        /// Selects the force and angle offsets GameHelper gives automatic shots; it is set through
        /// SetAiType.
        /// </summary>
        [SerializeField, ReadOnly] AiType aiType;
        /// <summary>
        /// Switched to Override when IdleNgamBan starts, and back to Follow after the shot, at
        /// death and in OnDisable.
        /// </summary>
        [SerializeField, Required] SkeletonUtilityBone boneRoot;
        /// <summary>
        /// Its local z rotation holds the aim angle negated: RotateBoneCharacter writes -angle, and
        /// the trajectory preview and GetAngleForceShoot read it back.
        /// </summary>
        [SerializeField, Required] protected GameObject boneRotate;

        [SerializeField, Required] protected Transform shootPosition;
        [SerializeField, Required] protected AnimationBridge animationBridge;

        [SerializeField] protected AudioClip sound_attack;
        [SerializeField] protected AudioClip sound_skill;
        [SerializeField] protected AudioClip sound_die;
        [SerializeField] protected AudioClip sound_xuatHien;

        /// <summary>
        /// Clamp range in degrees for the aim angle, applied after RotateBoneCharacter subtracts
        /// 180.
        /// </summary>
        [SerializeField] float maxAngleTouch;
        [SerializeField] float minAngleTouch;
        /// <summary>
        /// Drag distance passed to GameHelper.GetTouchForce; AutoAimToTarget overwrites it with 5.
        /// </summary>
        [SerializeField] protected float maxForceRadius;
        [SerializeField] protected TrajectoryPredication trajectoryPredication;
        /// <summary>
        /// Its sign is flipped for the right side before it is used for trajectories and shot
        /// force.
        /// </summary>
        [SerializeField] protected float forceVelocity;
        [SerializeField] Vector3 offsetHeathBar;

        Party currentParty;

        [SerializeField] bool isInitialized;
        [SerializeField] CharacterAnimation currentAnimation;
        bool isLeftSide = true;

        /// <summary>
        /// Start and end of the aim drag. They hold plane points from GetWorldPositionOnPlane or
        /// points passed in directly, and their difference sets both the angle and the force.
        /// </summary>
        Vector2 startPointerScreen = Vector2.zero;
        Vector2 endPostionPointerScreen = Vector2.zero;

        /// <summary>
        /// Aim line built by AutoAimToTarget: it starts at this fighter and ends 6 units away along
        /// the chosen angle, and WaitToRotateAutoShoot tweens the drag toward the end.
        /// </summary>
        Vector2 needStartPos, needEndPos;

        HeathBar enegryBar;

        /// <summary>
        /// Shot strength from the drag length; CanShoot needs it above 0.2. For fighters other than
        /// the current character, GetForceShoot replaces it with a value from the AI type.
        /// </summary>
        protected float touchForce;
        protected float maxHeath;
        /// <summary>
        /// IsDead is true once this drops to 1 or below, not only at 0.
        /// </summary>
        [SerializeField, ReadOnly] protected float currentHeath;

        /// <summary>
        /// Mana gathered so far, capped at maxMana; a full bar turns the next aim into a skill
        /// shot.
        /// </summary>
        [SerializeField, ReadOnly] float currentManaRegen;

        /// <summary>
        /// Mana added on each one-second step of the looping tween started in StartPlayGame.
        /// </summary>
        [SerializeField, ReadOnly] float mana_regen_character;
        [SerializeField] protected List<BoneFollower> listBoneFollower;
        /// <summary>
        /// Body hit areas. LeftSide moves them to the side's layer, death disables their colliders,
        /// and RebornHero and ResetPropertyAttack enable them again.
        /// </summary>
        [SerializeField] protected List<AttackBodyCollider> attackCollider;

        float maxMana;

        /// <summary>
        /// Set when aiming starts and cleared by WaitDelayAttack after the base DelayAttack, or by
        /// ResetProperty and ResetPropertyAttack; while it is true, pointer down is ignored and
        /// OnUpdate does not auto-shoot.
        /// </summary>
        protected bool waitDelayTime;

        int idCoroutineManaRegen = -1;

        BaseCharacter baseCharacter;
        float current_time_mana_regen;

        /// <summary>
        /// Decided in Init from BaseMaxMana; StartPlayGame starts the mana tween only when it is
        /// true.
        /// </summary>
        [SerializeField] protected bool canRegenMana;

        [ShowInInspector] public bool CanAuto { get; set; } //auto own hero

        /// <summary>
        /// Gate for automatic shooting: WaitNextFindTarget sets it after a random wait, and
        /// AutoShoot clears it before picking a target, so one wait starts at most one shot.
        /// </summary>
        [SerializeField] bool canFindTarget;

        public HeathBar EnegryBar => enegryBar;
        public Vector3 OffsetHeathBar => offsetHeathBar;

        public BaseCharacter Base_Character { get => baseCharacter; set => baseCharacter = value; }

        protected SkillType skillType = SkillType.None;

        public SkillType TypeSkill => skillType;

        /// <summary>
        /// Setting this to true makes the x scale negative and setting it to false makes it
        /// positive, whatever it was before. It also moves every attack collider to the
        /// "left_side" or "right_side" layer, and those layers must exist.
        /// </summary>
        public bool LeftSide
        {
            get => isLeftSide; set
            {
                isLeftSide = value;

                // For example, a scale x of 1 or -1 becomes -1 for the left side, so a pooled
                // fighter used on either side before faces the right way.
                float xScale = isLeftSide ? -Mathf.Abs(transform.localScale.x) : Mathf.Abs(transform.localScale.x);
                transform.localScale = new Vector3(xScale, transform.localScale.y, transform.localScale.z);

                string _layerChar = isLeftSide ? "left_side" : "right_side";
                for (int i = 0; i < attackCollider.Count; i++)
                {
                    attackCollider[i].gameObject.layer = LayerMask.NameToLayer(_layerChar);
                }
            }
        }

        public Party CurrentParty => currentParty;

        public TrajectoryPredication PredicationTrajectory => trajectoryPredication;

        public bool CanFightTarget
        {
            get => canFindTarget;
            set => canFindTarget = value;
        }

        /// <summary>
        /// Last aim angle and side-signed speed from RotateBoneCharacter; they are protected, so
        /// derived fighters can read them.
        /// </summary>
        protected float angle_shoot_position;
        protected float force_velocity;

        /// <summary>
        /// The setter calls OnValueChangeMana only when the value actually changes, so writing 0 to
        /// an empty bar does not notify.
        /// </summary>
        public float CurrentManaRegen
        {
            get => currentManaRegen;
            set
            {
                if (value != currentManaRegen)
                {
                    currentManaRegen = value;
                    OnValueChangeMana();
                }
            }
        }

        public AnimationBridge ActorAnimation => animationBridge;

        public bool IsInitialized
        {
            get => isInitialized;
            set => isInitialized = value;
        }

        /// <summary>
        /// A release at 0.2 force or less runs the after-shot steps without firing.
        /// </summary>
        public bool CanShoot => touchForce > 0.2f;

        public float CurrentHeath => currentHeath;

        public float MaxHeath => maxHeath;

        [ShowInInspector]
        public bool IsDead => currentHeath <= 1f;

        public float MaxMana => maxMana;

        /// <summary>
        /// Once the fighter is dead, only Die can be set and any other state is ignored. Each set
        /// rebinds the three bridge callbacks and plays the clip named after the enum member, so
        /// the Spine clip names must match the members. Idle and IdleNgamBan are played with
        /// looping on; the others are played without the loop argument, so their completion moves
        /// the state on.
        /// </summary>
        public CharacterAnimation CurrentAnimation
        {
            get => currentAnimation; set
            {
                if (IsDead && value != CharacterAnimation.Die) return;

                currentAnimation = value;
                string _animName = currentAnimation.ToString();
                animationBridge.OnStartAnimation = OnStartAnimation;
                animationBridge.OnCompleteAnimation = OnCompleteAnimation;
                animationBridge.OnEventAnimation = OnEventAnimation;

                switch (currentAnimation)
                {
                    case CharacterAnimation.None:
                        // None clears the Spine state instead of playing a clip.
                        animationBridge.ActorSpine.ClearState();
                        break;
                    case CharacterAnimation.Idle:
                        animationBridge.PlayAnimation(_animName, true);
                        break;
                    case CharacterAnimation.XuatHien:
                        animationBridge.PlayAnimation(_animName);
                        break;
                    case CharacterAnimation.NgamBan:
                        animationBridge.PlayAnimation(_animName);
                        break;
                    case CharacterAnimation.Die:
                        animationBridge.PlayAnimation(_animName);
                        break;
                    case CharacterAnimation.IdleNgamBan:
                        animationBridge.PlayAnimation(_animName, true);
                        break;
                    default:
                        throw new NotSupportedException($"not supported type: {_animName}");
                }
            }
        }

        /// <summary>
        /// Caches the skeleton tint on each enable; hit flashes, fades and OnDisable all restore
        /// it.
        /// </summary>
        public virtual void OnEnable()
        {
            originColorSpine = animationBridge.ActorSpine.Skeleton.GetColor();
        }

        /// <summary>
        /// Clears battle state for reuse: party, base data, bar, flags, tint and the four tweens.
        /// Init and StartPlayGame must run again before the fighter acts.
        /// </summary>
        public virtual void OnDisable()
        {
            if (boneRoot != null)
                boneRoot.mode = SkeletonUtilityBone.Mode.Follow;

            isInitialized = false;

            currentParty = null;

            baseCharacter = null;
            current_time_mana_regen = 0;
            enegryBar = null;
            canRegenMana = false;

            canFindTarget = false;

            // The skin tint is put back, so the next OnEnable caches it again.
            animationBridge.ActorSpine.Skeleton.SetColor(originColorSpine);

            // DOTween Kill does not run OnComplete by default, so a pending unpause from
            // PauseCharacter(time) is also dropped here.
            if (tweenerPause != null)
                tweenerPause.Kill();

            if (tweenerRotateBone != null)
                tweenerRotateBone.Kill();

            if (tweenerIncreaaseMana != null)
                tweenerIncreaaseMana.Kill();

            if (tweenerFadeCharactger != null)
                tweenerFadeCharactger.Kill();

            tweenerPause = null;
            tweenerRotateBone = null;
            tweenerIncreaaseMana = null;
            tweenerFadeCharactger = null;

            ReceiveManaProjectile = false;
        }

        /// <summary>
        /// Auto-shoots only while the battle is playing and this fighter is initialised, alive and
        /// not the current character, and only if it is also idle, allowed to search, not in attack
        /// delay, not paused and CanAuto is set.
        /// </summary>
        public virtual void OnUpdate()
        {
            if (BattleManager.Instance != null && BattleManager.Instance.State == BattleManager.BattleState.Playing
                && isInitialized && !IsDead && BattleManager.Instance.CurrentCharacter != this)
            {
                if (CurrentAnimation == CharacterAnimation.Idle && canFindTarget
                    && !waitDelayTime && !animationBridge.IsPause && CanAuto)
                {
                    AutoShoot();
                }
            }
        }

        /// <summary>
        /// While aiming, the current character's trajectory dots are redrawn each late frame from
        /// the bone's current angle. Bone followers with an active object are updated afterwards,
        /// whatever the battle state is.
        /// </summary>
        public virtual void OnLateUpdate()
        {
            if (BattleManager.Instance != null && BattleManager.Instance.State == BattleManager.BattleState.Playing && isInitialized && !IsDead)
            {
                if (BattleManager.Instance.CurrentCharacter == this)
                {
                    if (currentAnimation == CharacterAnimation.IdleNgamBan || currentAnimation == CharacterAnimation.NgamBan)
                    {
                        trajectoryPredication.InitDot(touchForce, -boneRotate.transform.localEulerAngles.z, forceVelocity);
                    }
                }
            }

            for (int i = 0; i < listBoneFollower.Count; i++)
            {
                if (listBoneFollower[i] != null && listBoneFollower[i].gameObject.activeSelf)
                    listBoneFollower[i].DoLateUpdate();
            }
        }

        /// <summary>
        /// Prepares a hero fighter: side from whether the party is the battle's left party, base
        /// data looked up by hero name, stats refreshed, health full, and mana emptied with its cap
        /// taken from base data.
        /// </summary>
        public virtual void Init(HeroInfo heroInfo, Party party)
        {
            currentParty = party;
            if (party == BattleManager.Instance.LeftParty)
            {
                LeftSide = true;
            }
            else
            {
                LeftSide = false;
            }

            waitDelayTime = false;

            baseCharacter = DataManager.BaseHeroes[heroInfo.Name];

            // Runs before HeathValue is read below, so whatever it sets on heroInfo is in place
            // when health is read.
            heroInfo.SetProperty(heroInfo.CurrentLevelUpgrade);

            if (this is Hero hero)
            {
                hero.SetHeroInfo(heroInfo);
            }

            // A base mana cap of 0 or less turns regeneration off; maxMana below is then 0 or less
            // too.
            if (baseCharacter.BaseMaxMana <= 0)
            {
                canRegenMana = false;
            }
            else
            {
                canRegenMana = true;
            }

            // Health starts full; maxHeath is the cap that IncreaseHeath clamps to.
            currentHeath = maxHeath = heroInfo.HeathValue;

            // Set through the property so OnValueChangeMana runs if mana left over from earlier
            // use is cleared.
            CurrentManaRegen = 0f;
            maxMana = baseCharacter.BaseMaxMana;
        }

        /// <summary>
        /// Same steps as the hero overload, but with NPC base data and npcInfo.Heath and without
        /// the upgrade step; a Hero built from NPC data still receives SetHeroInfo.
        /// </summary>
        public virtual void Init(NpcInfo npcInfo, Party party)
        {
            currentParty = party;
            if (party == BattleManager.Instance.LeftParty)
            {
                LeftSide = true;
            }
            else
            {
                LeftSide = false;
            }

            waitDelayTime = false;

            baseCharacter = DataManager.BaseNPC[npcInfo.Name];

            if (this is Hero hero)
            {
                hero.SetHeroInfo(npcInfo);
            }

            if (baseCharacter.BaseMaxMana <= 0)
            {
                canRegenMana = false;
            }
            else
            {
                canRegenMana = true;
            }

            currentHeath = maxHeath = npcInfo.Heath;

            CurrentManaRegen = 0f;
            maxMana = baseCharacter.BaseMaxMana;
        }

        /// <summary>
        /// Called from the XuatHien completion on reborn. It marks the fighter ready, ends the
        /// attack delay and turns mana regeneration on, even when the base cap is 0.
        /// </summary>
        public void ResetProperty()
        {
            isInitialized = true;
            waitDelayTime = false;
            canRegenMana = true;
        }

        /// <summary>
        /// Needs currentParty from Init. It binds a party bar to this fighter and the battle
        /// camera, picks the per-second mana gain from hero info, NPC info or base data, and
        /// schedules the first target search for fighters other than the current character.
        /// </summary>
        public virtual void StartPlayGame(bool isInit = true)
        {
            isInitialized = isInit;

            var _enegryBar = currentParty.GetHeathBar();
            _enegryBar.InitHeath(this, BattleManager.Instance.Camera);

            this.enegryBar = _enegryBar;
            current_time_mana_regen = 0f;
            // The tween animates this local from 0 to 1 over one second; only its loop steps
            // matter.
            float timer = 0f;

            if (this is Hero _hero)
            {
                mana_regen_character = _hero.CachedHeroInfo.ManaRegen;
            }
            else if (this is NPC _npc)
            {
                mana_regen_character = _npc.NpcInfo.ManaRegen;
            }
            else
            {
                mana_regen_character = this.baseCharacter.ManaRegen;
            }
            if (this != BattleManager.Instance.CurrentCharacter)
            {
                idCoroutinesFindTarget = this.StartBetterCoroutineLinked(WaitNextFindTarget(), UpdateLoop.Update);
            }
            if (this.canRegenMana)
            {
                // SetLoops(-1) repeats without end, so OnStepComplete adds mana_regen_character
                // once per second until OnDisable kills the tween. For example, a gain of 10 with
                // a cap of 100 fills an empty bar in ten seconds.
                tweenerIncreaaseMana = DG.Tweening.DOTween.To(() => timer, x => timer = x, 1, 1)
                       .OnStepComplete(delegate ()
                       {
                           IncreaseManaRegenCharacter(mana_regen_character);
                       }).SetLoops(-1).SetEase(Ease.Linear);
            }
        }

        /// <summary>
        /// ReceiveDamage sets ReceiveManaProjectile on the shooter when its projectile hits. This
        /// call consumes the flag, so one hit grants value once, with floating text.
        /// </summary>
        public void IncreaseManaFromProjectile(float value)
        {
            if (ReceiveManaProjectile)
            {
                IncreaseManaRegenCharacter(value, true);
                ReceiveManaProjectile = false;
            }
        }

        /// <summary>
        /// Adds mana and clamps it through the property, so an overflow notifies twice: 95 plus 10
        /// with a cap of 100 sets 105, then 100. The bar updates only if it exists and is active,
        /// and the text shows the value added, not the clamped gain.
        /// </summary>
        public virtual void IncreaseManaRegenCharacter(float value, bool showText = false)
        {
            CurrentManaRegen += value;
            if (currentManaRegen > maxMana)
            {
                CurrentManaRegen = maxMana;
            }
            if (enegryBar != null && enegryBar.gameObject.activeSelf)
            {
                enegryBar.SetManaRegen(currentManaRegen);
                if (showText)
                {
                    var _effectHeath = TextEffectHeathBattle.InitTextDamageEffect();
                    _effectHeath.IncreaseManaRegen(this, value);
                }
            }
        }

        /// <summary>
        /// Waits frame by frame until the battle is initialised and playing, then waits a random
        /// delay before allowing auto-shooting. Waves above 35 wait 0 to 0.5 seconds and other
        /// waves 1 to 2.5 seconds, so late waves fire sooner.
        /// </summary>
        public IEnumerator WaitNextFindTarget()
        {
            while (!BattleManager.Instance.IsInitialized || BattleManager.Instance.State != BattleManager.BattleState.Playing)
            {
                yield return BetterCoroutines.WaitForEndOfFrame;
            }
            float rdTime = 0f;
            if (BattleManager.Instance.CurrentWave > 35)
            {
                rdTime = UnityEngine.Random.Range(0, 0.5f);
            }
            else
            {
                rdTime = UnityEngine.Random.Range(1, 2.5f);
            }
            yield return BetterCoroutines.WaitForSeconds(rdTime);
            canFindTarget = true;
        }

        /// <summary>
        /// Hook run by the CurrentManaRegen setter on each change; it is empty here.
        /// </summary>
        public virtual void OnValueChangeMana()
        {

        }

        /// <summary>
        /// Bridge start callback, routed by the state last set through CurrentAnimation; None and
        /// Die do nothing here.
        /// </summary>
        void OnStartAnimation()
        {
            switch (currentAnimation)
            {
                case CharacterAnimation.None:
                    break;
                case CharacterAnimation.Idle:
                    OnStartAnimation_Idle();
                    break;
                case CharacterAnimation.XuatHien:
                    OnStartAnimation_Xuathien();
                    break;
                case CharacterAnimation.NgamBan:
                    OnStartAnimation_NgamBan();
                    break;
                case CharacterAnimation.Die:
                    break;
                case CharacterAnimation.IdleNgamBan:
                    OnStartAnimation_IdleNgamban();
                    break;
                default:
                    throw new NotSupportedException($"not supported type: {currentAnimation}");
            }
        }

        /// <summary>
        /// Completion drives the state machine: XuatHien goes to Idle, NgamBan to IdleNgamBan, and
        /// Die removes the fighter or ends the game. The looping IdleNgamBan has no action.
        /// </summary>
        void OnCompleteAnimation()
        {
            switch (currentAnimation)
            {
                case CharacterAnimation.None:
                    break;
                case CharacterAnimation.Idle:
                    OnCompleteAnition_Idle();
                    break;
                case CharacterAnimation.XuatHien:
                    OnCompleteAnition_Xuathien();
                    break;
                case CharacterAnimation.NgamBan:
                    OnCompleteAnition_NgamBan();
                    break;
                case CharacterAnimation.Die:
                    OnCompleteAnimation_Die();
                    break;
                case CharacterAnimation.IdleNgamBan:
                    break;
                default:
                    throw new NotSupportedException($"not supported type: {currentAnimation}");
            }
        }

        /// <summary>
        /// Heals a living fighter up to maxHeath, and the text shows the requested amount even when
        /// it is clamped. enegryBar must already be set by StartPlayGame.
        /// </summary>
        public void IncreaseHeath(float heath, bool showEffect = true)
        {
            if (IsDead) return;

            if (showEffect)
            {
                var _effectHeath = TextEffectHeathBattle.InitTextDamageEffect();
                _effectHeath.AddHeath(this, heath);
            }

            // For example, 80 of 100 healed by 30 gives 110, which is clamped to 100.
            float _heath = currentHeath + heath;

            if (_heath >= maxHeath)
            {
                currentHeath = maxHeath;
            }
            else
            {
                currentHeath = _heath;
            }

            enegryBar.SetHeath(currentHeath);
        }

        /// <summary>
        /// Forwards Spine events to the per-state hooks; None and Die ignore them.
        /// </summary>
        void OnEventAnimation(Spine.Event e)
        {
            switch (currentAnimation)
            {
                case CharacterAnimation.None:
                    break;
                case CharacterAnimation.Idle:
                    OnEventAnimation_Idle(e);
                    break;
                case CharacterAnimation.XuatHien:
                    OnEventAnimation_Xuathien(e);
                    break;
                case CharacterAnimation.NgamBan:
                    OnEventAnimation_NgamBan(e);
                    break;
                case CharacterAnimation.Die:
                    break;
                default:
                    throw new NotSupportedException($"not supported type: {currentAnimation}");
            }
        }

        /// <summary>
        /// Starts aiming. It is ignored when the battle is not playing, the bridge is paused, the
        /// fighter is dead or in attack delay. With needConvertToPlane, both ends start at the
        /// touched plane point, so force starts near zero; otherwise the drag runs from the bone to
        /// point.
        /// </summary>
        public virtual void OnPointerDown(Vector2 point, bool needConvertToPlane)
        {
            if (BattleManager.Instance.State == BattleManager.BattleState.Playing && !animationBridge.IsPause)
            {
                if (IsDead || waitDelayTime)
                {
                    return;
                }
                if (needConvertToPlane)
                {
                    startPointerScreen = GameHelper.GetWorldPositionOnPlane(point);
                    endPostionPointerScreen = GameHelper.GetWorldPositionOnPlane(point);
                }
                else
                {
                    startPointerScreen = boneRotate.transform.position;
                    endPostionPointerScreen = point;
                }

                InitCharacterNgamBan();
            }
        }
        /// <summary>
        /// Shared by pointer down and auto aim. It sets waitDelayTime, so another press cannot
        /// restart aiming until the shot's delay ends.
        /// </summary>
        private void InitCharacterNgamBan(bool canRotate = true)
        {
            // Aiming can start only from Idle. If mana is full, the shot becomes a skill shot, and
            // otherwise it is a normal shot. A fighter with no mana never has a skill shot.
            if (CurrentAnimation == CharacterAnimation.Idle)
            {
                if (currentManaRegen < maxMana || maxMana <= 0)
                {
                    skillType = SkillType.Normal;
                }
                else
                {
                    skillType = SkillType.Skill;
                }
                // Entering NgamBan lets OnPointerDrag and OnPointerUp, which act only in NgamBan
                // or IdleNgamBan, take effect.
                CurrentAnimation = CharacterAnimation.NgamBan;

                touchForce = GameHelper.GetTouchForce(startPointerScreen, endPostionPointerScreen, maxForceRadius);

                if (BattleManager.Instance.CurrentCharacter == this)
                {
                    // Only the current character shows the touch circle.
                    BattleManager.Instance.SetCircleTouch(startPointerScreen, endPostionPointerScreen, touchForce, CanShoot);
                }

                if (canRotate) RotateBoneCharacter();

                waitDelayTime = true;
            }
        }

        /// <summary>
        /// Always stores the new drag end, but recomputes force, the touch circle and the bone
        /// angle only while aiming.
        /// </summary>
        public virtual void OnPointerDrag(Vector2 point, bool needConvertToPlane)
        {
            if (BattleManager.Instance.State == BattleManager.BattleState.Playing && !animationBridge.IsPause)
            {
                if (needConvertToPlane)
                {
                    endPostionPointerScreen = GameHelper.GetWorldPositionOnPlane(point);
                }
                else
                {
                    endPostionPointerScreen = point;
                }

                if (CurrentAnimation == CharacterAnimation.IdleNgamBan || CurrentAnimation == CharacterAnimation.NgamBan)
                {
                    touchForce = GameHelper.GetTouchForce(startPointerScreen, endPostionPointerScreen, maxForceRadius);

                    if (BattleManager.Instance.CurrentCharacter == this)
                    {
                        BattleManager.Instance.SetCircleTouch(startPointerScreen, endPostionPointerScreen, touchForce, CanShoot);
                    }

                    RotateBoneCharacter();
                }
            }
        }

        /// <summary>
        /// Release hides the touch circle even when the fighter is not aiming; while aiming, it
        /// sets the final angle and then fires or skips through OnEndAnimationNgamBan.
        /// </summary>
        public virtual void OnPointerUp(Vector2 point, bool needConvertToPlane)
        {
            if (BattleManager.Instance.State == BattleManager.BattleState.Playing && !animationBridge.IsPause)
            {
                if (needConvertToPlane)
                {
                    endPostionPointerScreen = GameHelper.GetWorldPositionOnPlane(point);
                }
                else
                {
                    endPostionPointerScreen = point;
                }
                if (BattleManager.Instance.CurrentCharacter == this)
                {
                    BattleManager.Instance.DisableCircleTouch();
                }
                if (CurrentAnimation == CharacterAnimation.IdleNgamBan || CurrentAnimation == CharacterAnimation.NgamBan)
                {
                    // Rotates once more with the release point, so the bone angle matches it
                    // before the shot is made.
                    RotateBoneCharacter();
                    OnEndAnimationNgamBan();
                    if (this == BattleManager.Instance.CurrentCharacter)
                    {
                        trajectoryPredication.HiddenDot();
                    }
                }
            }
        }

        public void SetAiType(AiType _aiType)
        {
            aiType = _aiType;
        }
        /// <summary>
        /// Turns the drag vector into a clamped bone angle: atan2 in degrees is normalised and 180
        /// is subtracted. For example, a drag straight left has atan2 180, which, if NormalizeAngle
        /// leaves it as is, becomes 0.
        /// </summary>
        private void RotateBoneCharacter()
        {
            float angle = 0;
            Vector2 direction = Vector2.zero;
            direction = endPostionPointerScreen - startPointerScreen;
            angle = GameHelper.NormalizeAngle(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg) - 180;

            angle = Mathf.Clamp(angle, minAngleTouch, maxAngleTouch);
            // The angle is written negated. Unity reports Euler angles in 0 to 360, so a written
            // -10 can read back as 350, and negating that gives -350, the same direction as 10.
            boneRotate.transform.localEulerAngles = new Vector3(boneRotate.transform.localEulerAngles.x,
                boneRotate.transform.localEulerAngles.y, -angle);


            angle_shoot_position = -boneRotate.transform.localEulerAngles.z;
            // The sign follows the side, as in GetForceShoot.
            force_velocity = isLeftSide ? forceVelocity : -forceVelocity;

            if (this == BattleManager.Instance.CurrentCharacter)
            {
                trajectoryPredication.InitDot(touchForce, angle_shoot_position, force_velocity);
            }
        }

        /// <summary>
        /// For fighters other than the current character, touchForce is replaced by a value from
        /// the AI type, using the hero table on the left and the NPC table on the right, so
        /// automatic shots do not depend on drag length. The velocity comes from
        /// GetForceVelocityCharacter with the side-signed speed.
        /// </summary>
        public virtual Vector2 GetForceShoot(float angle_shoot)
        {
            float _force_velocity = isLeftSide ? forceVelocity : -forceVelocity;
            if (this != BattleManager.Instance.CurrentCharacter)
            {
                if (isLeftSide)
                {
                    touchForce = GameHelper.GetToucForceFollowAIType_Hero(aiType);
                }
                else
                {
                    touchForce = GameHelper.GetTouchForceFollowAIType_NPC(aiType);
                }
            }
            return GameHelper.GetForceVelocityCharacter(touchForce, angle_shoot, _force_velocity);
        }

        /// <summary>
        /// Returns the negated bone z on the left side and the raw z on the right.
        /// </summary>
        public float GetAngleForceShoot()
        {
            return isLeftSide ? -boneRotate.transform.localEulerAngles.z : boneRotate.transform.localEulerAngles.z;
        }

        /// <summary>
        /// Builds a fake drag for auto aim. The direction runs from the target to this fighter on
        /// the left side and from this fighter to the target on the right, and the angle is negated
        /// on the right. A left-side fighter aiming at a boss uses the boss's Head collider instead
        /// of its root. In PVE, the AI type adds a degree offset converted to radians. Returns the
        /// angle in radians.
        /// </summary>
        public float AutoAimToTarget(Character _character)
        {
            // From here on, force for this fighter is measured against 5 units instead of the
            // inspector value.
            maxForceRadius = 5f;
            Vector2 direction = Vector2.zero;
            if (_character is NPC _npc && _npc.BaseNPC.Type == NpcType.Boss && LeftSide)
            {
                // Bosses aimed at this way need a Head entry in their attack collider list.
                var _head = _character.attackCollider.Find(i => i.Type == AttackBodyCollider.TypeBody.Head);
                var _targetPos = _head.transform.position;
                direction = transform.position - _targetPos;
            }
            else
            {
                direction = isLeftSide ? transform.position - _character.transform.position
                : _character.transform.position - transform.position;
            }


            var _type = isLeftSide ? 1 : -1;
            float angle = Mathf.Atan2(direction.y, direction.x) * _type;

            if (Player.Instance.Mode == Player.BattleMode.PVE)
            {
                if (isLeftSide)
                {
                    angle += GameHelper.GetAngleFollowAIType_Hero(aiType) * Mathf.Deg2Rad;
                }
                else
                {
                    angle += GameHelper.GetAngleFollowAIType_NPC(aiType) * Mathf.Deg2Rad;
                }
            }

            needStartPos = transform.position;
            needEndPos = new Vector2(transform.position.x + (Mathf.Cos(angle) * 6f),
                       transform.position.y + (Mathf.Sin(angle) * 6f));

            // Both ends start at this fighter, so force starts at 0 and grows as the drag is
            // tweened toward needEndPos.
            startPointerScreen = needStartPos;
            endPostionPointerScreen = needStartPos;
            InitCharacterNgamBan();

            return angle;
        }

        /// <summary>
        /// Waits until NgamBan has completed into IdleNgamBan, then tweens a fake pointer from the
        /// current drag end to needEndPos over time seconds. Each step is fed to OnPointerDrag, and
        /// the tween releases with OnPointerUp at the end.
        /// </summary>
        IEnumerator WaitToRotateAutoShoot(float toAngle, float time)
        {
            waitDelayTime = true;
            CurrentAnimation = CharacterAnimation.NgamBan;

            Vector2 position = endPostionPointerScreen;

            while (CurrentAnimation != CharacterAnimation.IdleNgamBan)
            {
                yield return null;
            }

            // Stored in tweenerRotateBone so pause and resume can halt the fake drag partway.
            tweenerRotateBone = DOTween.To(() => position, x => position = x,
                needEndPos, time).OnUpdate(delegate ()
                {
                    OnPointerDrag(position, false);
                }).OnComplete(delegate ()
                {
                    OnPointerUp(needEndPos, false);
                }).SetEase(Ease.Linear);
        }
        /// <summary>
        /// Picks a random fighter from the opposing party and aims at it; if there is none, it
        /// schedules another search instead. The 1 passed on is the number of seconds the fake drag
        /// takes.
        /// </summary>
        void AutoShoot()
        {
            if (CurrentAnimation == CharacterAnimation.Idle && !IsDead && canFindTarget)
            {
                canFindTarget = false;
                Character target = isLeftSide ? BattleManager.Instance.RightParty.GetRandomCharacterBattle() : BattleManager.Instance.LeftParty.GetRandomCharacterBattle();
                if (target != null)
                {
                    float angle = AutoAimToTarget(target);
                    this.StartBetterCoroutineLinked(WaitToRotateAutoShoot(angle, 1), UpdateLoop.Update);
                }
                else
                {
                    idCoroutinesFindTarget = this.StartBetterCoroutineLinked(WaitNextFindTarget(), UpdateLoop.Update);
                }
            }
        }

        public virtual void ChangeCosmeticSkil()
        {

        }

        /// <summary>
        /// Ends the attack delay after time seconds; ResetPropertyAttack can stop it early by its
        /// id.
        /// </summary>
        protected IEnumerator WaitDelayAttack(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);
            waitDelayTime = false;
        }

        /// <summary>
        /// The base version only plays the attack sound.
        /// </summary>
        public virtual void ShootNormal()
        {
            if (IsDead) return;

            SoundManager.PlaySound(sound_attack);

        }

        /// <summary>
        /// Mana is emptied before the dead check, so a dead fighter that reaches this call still
        /// loses its mana.
        /// </summary>
        public virtual void ShootSkill()
        {
            CurrentManaRegen = 0;
            if (IsDead) return;

            SoundManager.PlaySound(sound_skill);
        }

        /// <summary>
        /// Marks the shooter, not this fighter, so the shooter's next IncreaseManaFromProjectile
        /// call pays out, then applies the projectile's base damage. A null projectile is ignored.
        /// </summary>
        public virtual void ReceiveDamage(Battle.Projectile.Projectile projectile, AttackBodyCollider attackPosition)
        {
            if (projectile != null)
            {
                projectile.ActorCharacter.ReceiveManaProjectile = true;
                ReceiveDamage(projectile.BaseDamage, attackPosition);
            }
        }

        /// <summary>
        /// Set when a projectile from this fighter lands; IncreaseManaFromProjectile consumes it
        /// and OnDisable clears it.
        /// </summary>
        public bool ReceiveManaProjectile;
        /// <summary>
        /// Drops the bar, returns the root bone to Follow, pauses the battle if this is the current
        /// character, then plays Die and the ground's dead effect. The Die completion later removes
        /// the fighter or ends the game.
        /// </summary>
        public virtual void CharacterDie()
        {
            if (animationBridge.IsPause)
            {
                ResumeCharacter();
            }

            if (enegryBar != null)
            {
                enegryBar.DeSpawn();
            }

            boneRoot.mode = SkeletonUtilityBone.Mode.Follow;

            if (this == BattleManager.Instance.CurrentCharacter)
                BattleManager.Instance.PauseWhenLeaderDie();

            CurrentAnimation = CharacterAnimation.Die;

            var gr = CurrentParty.GetGround(this);
            gr.ShowEffectCharacterDead();

            SoundManager.PlaySound(sound_die);
        }

        /// <summary>
        /// Hits on a dead fighter are ignored, and damage is subtracted without a lower clamp.
        /// Falling to 1 or below counts as death: hit colliders are disabled, a right-side fighter
        /// in PVE pays gold, and then CharacterDie runs.
        /// </summary>
        public virtual void ReceiveDamage(float damage, AttackBodyCollider attackPosition = null)
        {
            if (IsDead) return;

            float _damage = damage;
            currentHeath -= _damage;
            if (enegryBar != null)
            {
                enegryBar.SetHeath(currentHeath);
            }
            // The tween animates this local only as a 0.2-second timer for the red flash.
            float time_animation = 0;
            if (IsDead)
            {
                for (int i = 0; i < attackCollider.Count; i++)
                {
                    attackCollider[i].Collider.enabled = false;
                }
                if (Player.Instance.Mode == Player.BattleMode.PVE && !isLeftSide)
                {
                    JALLEVIO.StickmanArcher.Battle.EffectBattle
                        .GetEffectCoinMonsterDie(transform.position);
                    var _npc = this as NPC;
                    var _hero = this as Hero;
                    // Base gold comes from the NPC, or from GoldNpcDead for a Hero on the right,
                    // so the fighter must be one of these two.
                    int _gold = _npc != null ? _npc.Gold : _hero.GoldNpcDead;
                    BattleManager.Instance.CountMonsterDie++;
                    // Boss is the default and has no case below, so a boss pays only its base gold
                    // and counts in no type counter. Type C with 40 base gold pays 100.
                    var npcType = NpcType.Boss;
                    if (_npc != null)
                    {
                        // The type is read from BaseNPC by name even for a Hero, so right-side
                        // heroes need an entry there.
                        npcType = DataManager.BaseNPC[_npc.Base_Character.Name].Type;
                    }
                    else if (_hero != null)
                    {
                        npcType = DataManager.BaseNPC[_hero.Base_Character.Name].Type;
                    }
                    switch (npcType)
                    {
                        case NpcType.A:
                            BattleManager.Instance.CountMonster_A_Die++;
                            _gold += 25;
                            break;
                        case NpcType.B:
                            BattleManager.Instance.CountMonster_B_Die++;
                            _gold += 35;
                            break;
                        case NpcType.C:
                            BattleManager.Instance.CountMonster_C_Die++;
                            _gold += 60;
                            break;
                        case NpcType.D:
                            BattleManager.Instance.CountMonster_D_Die++;
                            _gold += 100;
                            break;
                        case NpcType.E:
                            BattleManager.Instance.CountMonster_E_Die++;
                            _gold += 165;
                            break;
                        default:
                            break;
                    }
                    Player.Instance.Gold += _gold;
                }
                CharacterDie();
                if (!TutorialManager.Instance.IsHandMoveCharacter)
                {
                    BattleManager.Instance.CompleteTutorialMoveHand();
                }
            }
            else
            {
                // Non-lethal hit: the fighter is tinted red and the cached tint is restored after
                // 0.2 seconds. A running flash or fade is killed first, so only one restore is
                // pending.
                animationBridge.ActorSpine.Skeleton.SetColor(Color.red);
                if (tweenerFadeCharactger != null && tweenerFadeCharactger.IsPlaying())
                {
                    tweenerFadeCharactger.Kill();
                }
                tweenerFadeCharactger = DOTween.To(() => time_animation, x => time_animation = x, 0.25f,
                    0.2f).OnComplete(delegate ()
                    {
                        animationBridge.ActorSpine.Skeleton.SetColor(originColorSpine);
                    });
            }

            // Every hit on a left-side fighter, lethal or not, lets the battle offer its mini
            // tutorials.
            if (isLeftSide)
            {
                BattleManager.Instance.ActiveMiniTutorial_BuffParty();
                BattleManager.Instance.ActiveMiniTutorial_IceCold_Or_Defense();
            }
        }

        /// <summary>
        /// Head hits add a head-shot effect 1 unit above the hit point, at full size on a boss and
        /// at 0.45 on others. The blood effect is created at the collider and then moved to
        /// position_effect, which is already raised for head hits.
        /// </summary>
        public void GetEffectImpactCharacter(AttackBodyCollider attackPosition, Vector3 position_effect)
        {
            if (attackPosition.Type == AttackBodyCollider.TypeBody.Head)
            {
                float scale_scale = 1;
                if (this is NPC _npc && _npc.BaseNPC.Type == NpcType.Boss)
                {
                    position_effect = new Vector3(position_effect.x, position_effect.y + 1f, position_effect.z);
                    scale_scale = 1;
                }
                else
                {
                    position_effect = new Vector3(position_effect.x, position_effect.y + 1f, position_effect.z);
                    scale_scale = 0.45f;
                }
                EffectBattle.GetEffectHeadShot(position_effect, scale_scale);
            }
            var effect = EffectBattle.GetEffectBloodCharacter(attackPosition.transform.position, LeftSide);
            effect.transform.position = position_effect;
            effect.Setup(isLeftSide, attackPosition.transform.position);
        }

        /// <summary>
        /// Health is refilled before XuatHien is set. Otherwise IsDead would still be true and the
        /// setter would ignore anything but Die. The 0-second fade snaps the skin back to full
        /// alpha.
        /// </summary>
        public void RebornHero()
        {
            currentHeath = maxHeath;
            SetFadeCharacter(true, 0);
            CurrentAnimation = CharacterAnimation.XuatHien;
            for (int i = 0; i < attackCollider.Count; i++)
            {
                attackCollider[i].Collider.enabled = true;
            }
        }

        /// <summary>
        /// Freezes the fighter for time seconds. A pending timed pause is replaced, a running fake
        /// drag is toggled off, the bridge and ground pause, and a timer tween undoes all of these
        /// when it completes.
        /// </summary>
        public void PauseCharacter(float time)
        {
            if (IsDead) return;

            if (tweenerPause != null && tweenerPause.IsPlaying())
            {
                tweenerPause.Kill();
            }

            if (tweenerRotateBone != null && tweenerRotateBone.IsPlaying())
            {
                tweenerRotateBone.TogglePause();
            }

            animationBridge.Pause();
            var _ground = currentParty.GetGround(this);
            if (_ground != null)
            {
                _ground.Pause();
            }

            float checkTemp = 0;
            tweenerPause = DOTween.To(() => checkTemp, x => checkTemp = x, 1, time).OnComplete(delegate ()
            {
                animationBridge.UnPause();

                if (tweenerRotateBone != null)
                {
                    tweenerRotateBone.TogglePause();
                }

                if (_ground != null)
                {
                    _ground.Resume();
                }
            }).OnUpdate(delegate ()
            {
                // If the fighter dies while frozen, its ground is resumed on each step instead of
                // waiting for the timer.
                if (IsDead && _ground != null)
                {
                    _ground.Resume();
                }
            });
        }

        /// <summary>
        /// Re-arms a fighter for automatic fighting: it enables hit colliders, resumes a paused
        /// bridge even if the fighter is dead, stops pending search and delay coroutines, and
        /// allows a shot at once.
        /// </summary>
        public void ResetPropertyAttack()
        {
            CanAuto = true;
            for (int i = 0; i < attackCollider.Count; i++)
            {
                attackCollider[i].Collider.enabled = true;
            }
            if (animationBridge.IsPause)
            {
                ResumeCharacter(false);
            }
            if (BetterCoroutines.IsRunning(idCoroutinesFindTarget))
            {
                BetterCoroutines.Stop(idCoroutinesFindTarget);
            }

            if (BetterCoroutines.IsRunning(idCoroutinesWaitDelay))
            {
                BetterCoroutines.Stop(idCoroutinesWaitDelay);
            }
            waitDelayTime = false;
            canFindTarget = true;
        }

        /// <summary>
        /// Untimed freeze that lasts until ResumeCharacter. A timed pause is killed without its
        /// OnComplete, so nothing unpauses it later.
        /// </summary>
        public void PauseCharacter()
        {
            if (IsDead) return;

            if (tweenerPause != null && tweenerPause.IsPlaying())
            {
                tweenerPause.Kill();
            }

            if (tweenerRotateBone != null && tweenerRotateBone.IsPlaying())
            {
                tweenerRotateBone.Pause();
            }
            animationBridge.Pause();

            var _ground = currentParty.GetGround(this);
            if (_ground != null)
            {
                _ground.Pause();
            }
        }

        /// <summary>
        /// Undoes PauseCharacter; with checkIsDead false it also resumes a dead fighter, as
        /// ResetPropertyAttack asks.
        /// </summary>
        public virtual void ResumeCharacter(bool checkIsDead = true)
        {
            if (IsDead && checkIsDead) return;

            if (tweenerRotateBone != null)
            {
                tweenerRotateBone.Play();
            }
            var _ground = currentParty.GetGround(this);
            if (_ground != null)
            {
                _ground.Resume();
            }
            animationBridge.UnPause();
        }

        /// <summary>
        /// Fades the skin alpha with the cached tint's colour, from 0 to 1 for a fade in or 1 to 0
        /// for a fade out, over time seconds. The start colour is applied at once, so a 0-second
        /// fade still begins at the right alpha, and a running flash or fade is killed first.
        /// </summary>
        public virtual void SetFadeCharacter(bool isFadeIn, float time)
        {
            if (tweenerFadeCharactger != null && tweenerFadeCharactger.IsPlaying())
            {
                tweenerFadeCharactger.Kill();
            }

            float _r = originColorSpine.r;
            float _b = originColorSpine.b;
            float _g = originColorSpine.g;

            float _a = isFadeIn ? 0 : 1;
            float _endValue = isFadeIn ? 1 : 0;


            animationBridge.ActorSpine.Skeleton.SetColor(new Color(_r, _g, _b, _a));

            tweenerFadeCharactger = DOTween.To(() => _a, x => _a = x, _endValue, time).OnUpdate(delegate ()
            {
                Color _cc = new Color(_r, _g, _b, _a);
                animationBridge.ActorSpine.Skeleton.SetColor(_cc);
            }).SetEase(Ease.Linear);
        }

        #region ANIMATION
        /// <summary>
        /// Entering Idle hides the current character's trajectory dots.
        /// </summary>
        public virtual void OnStartAnimation_Idle()
        {
            if (BattleManager.Instance != null && this == BattleManager.Instance.CurrentCharacter)
            {
                trajectoryPredication.HiddenDot();
            }
        }
        public virtual void OnCompleteAnition_Idle()
        {

        }

        public virtual void OnEventAnimation_Idle(Spine.Event e)
        {

        }

        /// <summary>
        /// Marks the fighter initialised, so OnUpdate and OnLateUpdate act on it from then on.
        /// </summary>
        public virtual void OnStartAnimation_Xuathien()
        {
            isInitialized = true;
            SoundManager.PlaySound(sound_xuatHien);
        }
        /// <summary>
        /// For the current character after a reborn, it takes a fresh bar, re-arms the fighter,
        /// refills health and empties mana before telling the battle; other fighters only go to
        /// Idle.
        /// </summary>
        public virtual void OnCompleteAnition_Xuathien()
        {
            CurrentAnimation = CharacterAnimation.Idle;
            if (this == BattleManager.Instance.CurrentCharacter && BattleManager.Instance.CharacterReborm)
            {
                var _enegryBar = currentParty.GetHeathBar();
                _enegryBar.InitHeath(this, BattleManager.Instance.Camera);

                this.enegryBar = _enegryBar;
                ResetProperty();
                CurrentManaRegen = 0f;
                currentHeath = maxHeath;
                BattleManager.Instance.RebornCharacter();
            }
        }

        public virtual void OnEventAnimation_Xuathien(Spine.Event e)
        {

        }

        public virtual void OnStartAnimation_NgamBan()
        {

        }
        /// <summary>
        /// NgamBan plays without looping, and aiming then holds in the looping IdleNgamBan.
        /// </summary>
        public virtual void OnCompleteAnition_NgamBan()
        {
            CurrentAnimation = CharacterAnimation.IdleNgamBan;
        }
        public virtual void OnEventAnimation_NgamBan(Spine.Event e)
        {

        }

        /// <summary>
        /// Override lets the code-rotated bone set the pose while aim is held.
        /// </summary>
        public virtual void OnStartAnimation_IdleNgamban()
        {
            boneRoot.mode = SkeletonUtilityBone.Mode.Override;
        }

        /// <summary>
        /// Called on release. It fires by skill type only when force passes CanShoot, and runs the
        /// after-shot step either way, so a weak drag still starts the attack delay.
        /// </summary>
        private void OnEndAnimationNgamBan()
        {
            if (!IsDead)
            {
                if (CanShoot)
                {
                    switch (skillType)
                    {
                        case SkillType.Normal:
                            ShootNormal();
                            break;
                        case SkillType.Skill:
                            ShootSkill();
                            break;
                        default:
                            throw new NotSupportedException($"not supported type skill: {skillType}");
                    }
                }
                this.StartBetterCoroutineLinked(WaitCharacterShoot(0), UpdateLoop.Update);
            }
        }

        /// <summary>
        /// Returns to Idle, clears the skill type and starts the attack delay from base
        /// DelayAttack; fighters other than the current character also start their next target
        /// search.
        /// </summary>
        private IEnumerator WaitCharacterShoot(float time)
        {
            yield return BetterCoroutines.WaitForSeconds(time);
            if (!IsDead)
            {
                boneRoot.mode = SkeletonUtilityBone.Mode.Follow;
                CurrentAnimation = CharacterAnimation.Idle;
                skillType = SkillType.None;
                float _time = baseCharacter.DelayAttack;
                idCoroutinesWaitDelay = this.StartBetterCoroutineLinked(WaitDelayAttack(_time), UpdateLoop.Update);

                if (this != BattleManager.Instance.CurrentCharacter)
                {
                    idCoroutinesFindTarget = this.StartBetterCoroutineLinked(WaitNextFindTarget(), UpdateLoop.Update);
                }
            }
        }

        /// <summary>
        /// Other fighters leave their party and return to the pool. When the last right-party
        /// fighter goes, the party is disposed and, unless it is a boss wave, the next wave starts.
        /// The current character instead drops its bar and dots, and after the lose effect it shows
        /// the second-chance dialog if no reborn has happened yet, or game over otherwise.
        /// </summary>
        private void OnCompleteAnimation_Die()
        {
            if (this != BattleManager.Instance.CurrentCharacter)
            {
                CurrentParty.RemoveCharacter(this);

                if (CurrentParty.Characters.IsNullOrEmpty() && CurrentParty == BattleManager.Instance.RightParty)
                {
                    currentParty.Dispose();
                    if (!BattleManager.Instance.IsWaveBoss)
                        BattleManager.Instance.NextWave();
                }

                GetComponent<PoolItems>().DeSpwan();
            }
            else
            {
                enegryBar.DeSpawn();
                trajectoryPredication.HiddenDot();
                Action action = new Action(() =>
                {
                    if (!BattleManager.Instance.CharacterReborm)
                    {
                        UIBattleManager.Instance.SecondChanceDialogs.Show();
                    }
                    else
                    {
                        UIBattleManager.Instance.GameOverDialog.Show();
                    }
                });
                BattleManager.Instance.ShowEffectLose(action);
            }
        }
        #endregion

        #region TYPES & TWEENS
        /// <summary>
        /// Values are distinct bits but are compared one at a time; each member's ToString() is the
        /// clip name that gets played.
        /// </summary>
        public enum CharacterAnimation
        {
            None = 0,
            Idle = 1,
            XuatHien = 1 << 1,
            NgamBan = 1 << 2,
            Die = 1 << 4,
            IdleNgamBan = 1 << 16,
        }

        /// <summary>
        /// Chosen when aiming starts and reset to None after the shot.
        /// </summary>
        public enum SkillType
        {
            None = 0,
            Normal = 1,
            Skill = 1 << 1,
        }

        /// <summary>
        /// Kept so pause, resume and OnDisable can reach the live tweens.
        /// </summary>
        Tweener tweenerFadeCharactger, tweenerPause, tweenerRotateBone, tweenerIncreaaseMana;
        /// <summary>
        /// White until the first OnEnable caches the skeleton tint.
        /// </summary>
        protected Color originColorSpine = Color.white;

        /// <summary>
        /// Handles from StartBetterCoroutineLinked; ResetPropertyAttack uses them to stop a pending
        /// search and delay.
        /// </summary>
        int idCoroutinesFindTarget, idCoroutinesWaitDelay;
        #endregion


    }
}

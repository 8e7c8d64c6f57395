/*
 * Boss enemy driven by Spine animation callbacks. It enters at a preset X, then cycles through
 * attack, idle and move states, firing delayed projectiles at random members of the left party
 * from an event in its attack animation. PlayAnimation sets the state field and re-subscribes
 * three self-removing handlers, and the Start, Event and Complete handlers branch on that state to
 * chain the next step. Below half health, a variant whose base name is not "hades" enters a
 * HoaDien phase that doubles damage. Its death damages the rest of its party and shows a reward
 * dialog whose callback can advance the wave.
 */
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Battle;
using JALLEVIO.StickmanArcher.Battle.Projectile;
using JALLEVIO.StickmanArcher.Battle.Projectile.NPCCharacter;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Pool;
using JALLEVIO.StickmanArcher.Sound;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Event = Spine.Event;
using Random = UnityEngine.Random;
using Archon.SwissArmyLib.Coroutines;
using static JALLEVIO.StickmanArcher.Data.Constant;
using Utilities;

namespace JALLEVIO.StickmanArcher.Model.Character.NpcGame
{
    public class Hades : NPC
    {
        /// <summary>
        /// Voice clips, one of which is picked on about half of Idle starts, so the list needs at
        /// least one clip.
        /// </summary>
        [SerializeField] private List<AudioClip> listAudioSpeak;

        private bool isFirstFire;
        /// <summary>
        /// Home X set by InitPositionMove; the boss moves between it and 3.5 units to its left.
        /// </summary>
        private float moveToX;
        /// <summary>
        /// Current animation phase; all three Spine handlers switch on it, and PlayAnimation sets
        /// it before starting a clip.
        /// </summary>
        private AnimationState state;
        /// <summary>
        /// False while the boss walks; attacks start only when it is true, and MoveCharacter's
        /// tween sets it back.
        /// </summary>
        private bool canShoot = true;
        private bool finishAnimationDie;
        /// <summary>
        /// True while the boss stands at, or walks to, the spot left of home.
        /// </summary>
        private bool moveLeft;
        /// <summary>
        /// Attacks made since the last move; it is set back to 0 when a move starts.
        /// </summary>
        int countShoot = 0;
        /// <summary>
        /// Set once health first drops below half, for non-"hades" variants only. It doubles
        /// projectile damage and is cleared only on disable.
        /// </summary>
        bool isHoaDien = false;

        /// <summary>
        /// Deferred attack follow-up, run when the HoaDien animation completes.
        /// </summary>
        private Action onCompleteAnimationHoaDien;

        /// <summary>
        /// Each name is passed to Spine through ToString, so it must match an animation name
        /// exactly.
        /// </summary>
        private enum AnimationState
        {
            None,
            Attack,
            DiChuyen,
            Die,
            Idle,
            XuatHien = 6,
            HoaDien,
        }

        /// <summary>
        /// Resets the movement and phase fields so a reused instance starts its cycle afresh.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();
            finishAnimationDie = false;
            canShoot = true;
            moveLeft = false;
            countShoot = 0;
            isHoaDien = false;
            onCompleteAnimationHoaDien = null;
        }

        /// <summary>
        /// Stores the home X and places the boss 13 units to its right; BossXuaHien later snaps it
        /// to home.
        /// </summary>
        public void InitPositionMove(float posX, float posY)
        {
            moveToX = posX;
            transform.localPosition = new Vector3(posX + 13, posY, 0);
        }

        /// <summary>
        /// Jumps straight to the home X without a tween and plays the one-shot entry animation,
        /// whose completion starts the attack loop.
        /// </summary>
        public override void BossXuaHien()
        {
            base.BossXuaHien();
            transform.localPosition = new Vector3(moveToX, transform.localPosition.y, 0);
            SoundManager.PlaySound(sound_xuatHien);
            PlayAnimation(AnimationState.XuatHien, false);
        }

        public override void OnUpdate()
        {
            // IsInitialized becomes true only when the entry animation completes, so no attack
            // starts during the entrance.
            if (BattleManager.Instance != null &&
           BattleManager.Instance.State == BattleManager.BattleState.Playing &&
           IsInitialized == true &&
           IsDead == false
           && BattleManager.Instance.CurrentCharacter != this
           && state == AnimationState.Idle && !waitDelayTime && !animationBridge.IsPause && canShoot)
            {
                AutoShoot();
            }
        }

        public override void OnLateUpdate()
        {
            // Advances only bone followers that are non-null and active, after Update each frame.
            for (int i = 0; i < listBoneFollower.Count; i++)
            {
                if (listBoneFollower[i] != null && listBoneFollower[i].gameObject.activeSelf)
                {
                    listBoneFollower[i].DoLateUpdate();
                }
            }
        }

        public void AutoShoot()
        {
            // Repeats OnUpdate's shooting checks for direct callers.
            if (!canShoot) return;
            if (waitDelayTime == true)
            {
                return;
            }

            if (state != AnimationState.Idle)
            {
                return;
            }
            // Set before the attack plays so later frames do not start a second attack; the shot
            // itself comes from the Attack animation's Effect event.
            waitDelayTime = true;
            PlayAnimation(AnimationState.Attack, false);
        }

        /// <summary>
        /// Runs when an Attack animation completes and chooses between another idle wait and a
        /// move. Shots are counted so the boss fires once at home, walks left, fires twice, walks
        /// back, and repeats.
        /// </summary>
        private void OnCompleteAnimationTancong()
        {
            if (state != AnimationState.Attack)
            {
                return;
            }

            // Base delay before the next attack, used only when the boss stays where it is.
            float time_delay = Base_Character.DelayAttack;
            // For example, 400 of 1000 health gives 0.4, below 0.5, so this check triggers HoaDien
            // once; a base name of "hades" never triggers it.
            if ((CurrentHeath / MaxHeath) < 0.5f && !isHoaDien && NpcInfo.Base_Name != "hades")
            {
                isHoaDien = true;
                // Same shot counting as the else branch, deferred until the HoaDien animation
                // finishes.
                onCompleteAnimationHoaDien = () =>
                {
                    countShoot++;
                    if (!moveLeft)
                    {
                        if (countShoot == 1)
                        {
                            canShoot = false;
                            moveLeft = true;
                        }
                    }
                    else
                    {
                        if (countShoot == 2)
                        {
                            canShoot = false;
                            moveLeft = false;
                        }
                    }

                    if (canShoot)
                    {
                        PlayAnimation(AnimationState.Idle, true);
                        this.StartBetterCoroutineLinked(WaitDelayAttack(time_delay), UpdateLoop.Update);
                    }
                    else
                    {
                        PlayAnimation(AnimationState.DiChuyen, true);
                        countShoot = 0;

                        MoveCharacter();
                    }
                };


                PlayAnimation(AnimationState.HoaDien, false);
            }
            else
            {
                // Worked run from home with moveLeft false: shot 1 sets canShoot false and
                // moveLeft true, so the boss walks left. There, shot 1 keeps shooting, and shot 2
                // sets moveLeft false and walks it back.
                countShoot++;
                if (!moveLeft)
                {
                    if (countShoot == 1)
                    {
                        canShoot = false;
                        moveLeft = true;
                    }
                }
                else
                {
                    if (countShoot == 2)
                    {
                        canShoot = false;
                        moveLeft = false;
                    }
                }

                // Staying put: return to Idle and start the inherited delay coroutine before the
                // next attack.
                if (canShoot)
                {
                    PlayAnimation(AnimationState.Idle, true);
                    this.StartBetterCoroutineLinked(WaitDelayAttack(time_delay), UpdateLoop.Update);
                }
                else
                {
                    PlayAnimation(AnimationState.DiChuyen, true);
                    // Cleared here so the count restarts at the new position.
                    countShoot = 0;

                    MoveCharacter();
                }
            }
        }
        /// <summary>
        /// Single entry point for every animation change; once the boss is dead, only Die can play.
        /// </summary>
        private void PlayAnimation(AnimationState animationState, bool loop)
        {
            if (IsDead == true && animationState != AnimationState.Die)
            {
                return;
            }
            // Each handler removes itself after firing, so removing before adding keeps exactly
            // one subscription whether or not it already fired.
            ActorAnimation.ActorSpine.AnimationState.Start -= AnimationState_Start;
            ActorAnimation.ActorSpine.AnimationState.Complete -= AnimationState_Complete;
            ActorAnimation.ActorSpine.AnimationState.Event -= AnimationState_Event;

            ActorAnimation.ActorSpine.AnimationState.Start += AnimationState_Start;
            ActorAnimation.ActorSpine.AnimationState.Complete += AnimationState_Complete;
            ActorAnimation.ActorSpine.AnimationState.Event += AnimationState_Event;
            // Set before the clip starts so the handlers, which read it, see the new phase.
            state = animationState;
            ActorAnimation.PlayAnimation(animationState.ToString(), loop);
        }

        public override void ResumeCharacter(bool checkDead)
        {
            base.ResumeCharacter(checkDead);
        }

        /// <summary>
        /// Handles only the first Spine event after each PlayAnimation, because it unsubscribes
        /// itself. The Attack animation's first event must therefore be "Effect" for a shot to
        /// fire.
        /// </summary>
        private void AnimationState_Event(TrackEntry trackEntry, Event e)
        {
            ActorAnimation.ActorSpine.AnimationState.Event -= AnimationState_Event;

            switch (state)
            {
                case AnimationState.DiChuyen:
                    break;
                case AnimationState.Die:
                    break;
                case AnimationState.Idle:
                    break;
                case AnimationState.Attack:
                    //ban ten o day
                    if (e.Data.Name == "Effect")
                    {
                        ShootProjecitle();
                    }
                    break;

                case AnimationState.HoaDien:
                    break;
                case AnimationState.None:
                    break;
                default:
                    throw new System.NotSupportedException("not supported type " + state);
            }
        }

        /// <summary>
        /// Fires once per PlayAnimation, and each case chains the next phase.
        /// </summary>
        private void AnimationState_Complete(TrackEntry trackEntry)
        {
            ActorAnimation.ActorSpine.AnimationState.Complete -= AnimationState_Complete;
            switch (state)
            {
                case AnimationState.XuatHien:
                    PlayAnimation(AnimationState.Idle, true);
                    // Clears the delay flag so OnUpdate may start the first attack.
                    waitDelayTime = false;
                    IsInitialized = true;
                    // At wave 16, a boss-type NPC keeps a quarter of its health and maximum (for
                    // example, 2000 becomes 500), and the health bar is refreshed to match.
                    if (BaseNPC.Type == NpcType.Boss && BattleManager.Instance != null && BattleManager.Instance.CurrentWave == 16)
                    {
                        currentHeath = currentHeath * 0.25f;
                        maxHeath = maxHeath * 0.25f;
                        //Update thanh mau
                        EnegryBar.Heath_Bar.valueCurrent = (int)currentHeath;
                        EnegryBar.Heath_Bar.SetValueMax((int)maxHeath);
                    }
                    break;
                case AnimationState.DiChuyen:
                    break;
                case AnimationState.Die:
                    // Marks the death animation as done before the reward dialog opens.
                    finishAnimationDie = true;
                    WaitCompleteAnimationDie();
                    break;
                case AnimationState.Idle:
                    break;
                case AnimationState.Attack:
                    OnCompleteAnimationTancong();

                    break;

                case AnimationState.HoaDien:
                    if (isHoaDien)
                    {
                        // Leaves the HoaDien state before running the callback, which plays the
                        // next animation.
                        state = AnimationState.None;
                        onCompleteAnimationHoaDien?.Invoke();
                    }

                    break;
                case AnimationState.None:
                    break;
                default:
                    throw new System.NotSupportedException("not supported type " + state);
            }
        }

        /// <summary>
        /// Runs once when the next animation starts; only the Die and Idle cases act on it.
        /// </summary>
        private void AnimationState_Start(TrackEntry trackEntry)
        {
            ActorAnimation.ActorSpine.AnimationState.Start -= AnimationState_Start;
            switch (state)
            {
                case AnimationState.XuatHien:
                    break;
                case AnimationState.DiChuyen:
                    break;
                case AnimationState.Die:
                    // The health bar is removed as the death animation begins.
                    EnegryBar.DeSpawn();
                    break;
                case AnimationState.Idle:

                    // The int overload excludes the maximum, so r is 0 or 1, and a voice clip
                    // plays on about half of Idle starts.
                    int r = UnityEngine.Random.Range(0, 2);
                    if (r == 1)
                    {
                        int index = Random.Range(0, listAudioSpeak.Count);
                        SoundManager.PlaySound(listAudioSpeak[index]);
                    }

                    break;
                case AnimationState.Attack:
                    break;

                case AnimationState.HoaDien:
                    break;
                case AnimationState.None:
                    break;
                default:
                    throw new NotSupportedException("not supported type " + state);
            }
        }

        /// <summary>
        /// Called from the Attack event: a full mana bar fires the skill volley, otherwise the
        /// normal pair.
        /// </summary>
        private void ShootProjecitle()
        {
            if (CurrentManaRegen >= MaxMana)
            {
                ShootSkill();
            }
            else
            {
                ShootNormal();
            }
        }

        /// <summary>
        /// Queues two shots 0.5 seconds apart at random left-party characters. The first uses a
        /// height from 2 to 7, the second a height between -2 and -8.
        /// </summary>
        public override void ShootNormal()
        {
            base.ShootNormal();
            float time_init = 0;
            float height = 0;
            for (int i = 0; i < 2; i++)
            {
                List<Character> listCharacter = BattleManager.Instance.LeftParty.Characters;
                // With no targets, nothing more is queued.
                if (listCharacter.IsNullOrEmpty())
                {
                    return;
                }

                Character targetCharacter = listCharacter[Random.Range(0, listCharacter.Count)];
                if (targetCharacter == null)
                {
                    // A null pick skips this shot without advancing the delay.
                    continue;
                }

                if (i == 0)
                {
                    // The int overload gives a whole number from 2 to 7.
                    height = Random.Range(2, 8);
                }
                else
                {
                    height = Random.Range(-2f, -8f);
                }

                this.StartBetterCoroutineLinked(WaitForInitProjectile(time_init, targetCharacter, false, height), UpdateLoop.Update);
                time_init += 0.5f;
            }
        }

        /// <summary>
        /// Queues seven skill shots 0.1 seconds apart, so the last leaves 0.6 seconds after the
        /// first. Each goes at a random left-party character, and targets may repeat.
        /// </summary>
        public override void ShootSkill()
        {
            base.ShootSkill();
            float time_init = 0;
            for (int i = 0; i < 7; i++)
            {
                List<Character> listCharacter = BattleManager.Instance.LeftParty.Characters;
                if (listCharacter.IsNullOrEmpty())
                {
                    return;
                }

                Character targetCharacter = listCharacter[Random.Range(0, listCharacter.Count)];
                if (targetCharacter == null)
                {
                    continue;
                }

                this.StartBetterCoroutineLinked(WaitForInitProjectile(time_init, targetCharacter, true), UpdateLoop.Update);
                time_init += 0.1f;
            }
        }

        public Projectile GetProjectile(bool isSkill)
        {
            // Each shot kind has its own pool, created on first use from the resource path built
            // from the character's base name.
            string prjName = isSkill ? "projectile_hades_skill" : "projectile_hades_normal";
            if (PoolManager.Pools.ContainsKey(prjName) == false)
            {
                //Init new projectile:
                PoolManager.InitPool(prjName, "Projectile/" + Base_Character.BaseName);
            }
            GameObject prjGO = PoolManager.Get(prjName);
            Projectile projectile = prjGO.GetComponent<Projectile>();
            projectile.ResetProperty();


            // For example, attack 30 deals 30 per projectile, or 60 once the HoaDien phase has
            // begun.
            float damage = NpcInfo.Attack * (isHoaDien ? 2 : 1);
            projectile.InitProjectile(shootPosition.position, this, damage);

            return projectile;
        }

        /// <summary>
        /// Waits the stagger delay, then fires at the chosen target. If that target died or became
        /// null meanwhile, it fires at one fresh random pick instead; if that pick is dead or null
        /// too, the shot is dropped.
        /// </summary>
        private IEnumerator WaitForInitProjectile(float time, Character targetCharacter, bool isSkill, float height = 0)
        {
            yield return BetterCoroutines.WaitForSeconds(time);

            if (targetCharacter != null && !targetCharacter.IsDead)
            {
                Projectile projectile = GetProjectile(isSkill);
                // Both pooled prefabs must carry a HadesSkillNormal component; skill shots take no
                // height.
                HadesSkillNormal hades = projectile as HadesSkillNormal;

                if (isSkill)
                {
                    hades.MoveProjectile(targetCharacter);
                }
                else
                {
                    hades.MoveProjectile(targetCharacter, height);
                }
            }
            else
            {
                List<Character> listCharacter = BattleManager.Instance.LeftParty.Characters;
                if (listCharacter.IsNullOrEmpty())
                {
                    yield break;
                }

                Character target = listCharacter[Random.Range(0, listCharacter.Count)];
                if (target != null && !target.IsDead)
                {
                    Projectile projectile = GetProjectile(isSkill);
                    HadesSkillNormal hades = projectile as HadesSkillNormal;

                    if (isSkill)
                    {
                        hades.MoveProjectile(target);
                    }
                    else
                    {
                        hades.MoveProjectile(target, height);
                    }
                }
            }
        }

        /// <summary>
        /// Only hits on colliders of type Different damage the boss; other body colliders ignore
        /// the projectile.
        /// </summary>
        public override void ReceiveDamage(Projectile projectile, AttackBodyCollider attackPosition)
        {
            if (attackPosition.Type == AttackBodyCollider.TypeBody.Different)
            {
                base.ReceiveDamage(projectile, attackPosition);
            }
        }

        /// <summary>
        /// The boss's death also ends its party: after it leaves the party, each remaining living
        /// member receives damage equal to its current health.
        /// </summary>
        public override void CharacterDie()
        {
            SoundManager.PlaySound(sound_die);
            PlayAnimation(AnimationState.Die, false);

            //Remove Character from Party:
            CurrentParty.RemoveCharacter(this);
            for (int i = 0; i < CurrentParty.Characters.Count; i++)
            {
                Character c = CurrentParty.Characters[i];
                if (c.IsDead == false)
                {
                    c.ReceiveDamage(c.CurrentHeath, null);
                }
            }
        }

        /// <summary>
        /// Freezes the Spine animation and shows the boss reward dialog. The callback it passes
        /// resets the timescale, may advance the wave, and returns the boss to its pool.
        /// </summary>
        private void WaitCompleteAnimationDie()
        {
            Action onCompleteAnimationBossDie = () =>
            {
                // A current character left in the NgamBan animation is reset to Idle.
                if (BattleManager.Instance.CurrentCharacter.CurrentAnimation == Character.CharacterAnimation.NgamBan)
                {
                    BattleManager.Instance.CurrentCharacter.CurrentAnimation = Character.CharacterAnimation.Idle;
                }
                
                //Winwave:
                if (this.CurrentParty.Characters.IsNullOrEmpty() && CurrentParty == BattleManager.Instance.RightParty)
                {
                    // Only when the right party has no characters left is it disposed and the next
                    // wave started.
                    CurrentParty.Dispose();
                    BattleManager.Instance.NextWave();
                }
                ActorAnimation.ActorSpine.timeScale = 1;
                GetComponent<PoolItems>().DeSpwan();
            };

            ActorAnimation.ActorSpine.timeScale = 0;
            UIBattleManager.Instance.BossRewardDialog.Show(onCompleteAnimationBossDie);
        }

        /// <summary>
        /// Walks the boss over 3 seconds at linear speed, either to the left spot (home minus 3.5)
        /// or back home, keeping its Y and Z.
        /// </summary>
        private void MoveCharacter()
        {
            float posMove = moveLeft ? moveToX - 3.5f : moveToX;
            Vector3 moveTo = new Vector3(posMove, transform.localPosition.y, transform.localPosition.z);
            transform.DOLocalMove(moveTo, 3).SetEase(Ease.Linear).OnComplete(() =>
            {
                PlayAnimation(AnimationState.Idle, true);

                //Fire:
                float time_delay = Base_Character.DelayAttack + Random.Range(1f, 2f);
                // After a move, the next attack waits the base delay plus a random 1 to 2 seconds,
                // for example 2 + 1.4 = 3.4.
                this.StartBetterCoroutineLinked(WaitDelayAttack(time_delay), UpdateLoop.Update);

                // Shooting is allowed again only here, so OnUpdate starts no attack during the
                // walk.
                canShoot = true;
            });
        }
    }
}

/*
 * Runs the rain-of-arrows party skill button. Set binds a skill and its damage and starts the
 * button pulse. A click checks that the battle is playing, locks the button and starts a ten-step
 * cooldown ticker. It then schedules staggered arrows onto distinct random spawn points taken from
 * the battle manager's list, using pooled projectiles. Dispose, called from Set and OnDisable,
 * clears the bound skill, ticker, click listeners and label, so every Set starts from a clean
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using Archon.SwissArmyLib.Utils;
using DG.Tweening;
using JALLEVIO.StickmanArcher.Battle.Projectile;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Pool;
using TMPro;
using JALLEVIO.StickmanArcher.Tutorials;
using UnityEngine;
using UnityEngine.UI;
using Archon.SwissArmyLib.Coroutines;

namespace JALLEVIO.StickmanArcher.Battle.SkillPaty
{
    public class RainArrows : MonoBehaviour
    {
        [SerializeField] Image iconSkill;
        [SerializeField] Button buttonUseSkill;
        [SerializeField] TextMeshProUGUI labelCooldown;
        [SerializeField] int valueTimeCooldown;
        
        bool canUseSkill;
        Tweener tweener;
        ElementSkillParty cachedSkill;
        float damageAttack;
        bool isTweening;
        
        private void OnDisable()
        {
            Dispose();
            DisableAnimationButton();
        }

        /// <summary>
        /// Pulses the button between scale 1 and 1.1 in an endless yoyo. The isTweening guard stops
        /// a second loop from stacking on the first, and callers clear the flag before calling to
        /// force a restart.
        /// </summary>
        void StartAnimationButton()
        {
            if(!isTweening)
            {
                isTweening = true;
                this.transform.localScale = Vector3.one;
                this.transform.DOScale(1.1f, 0.4f)
                    .SetEase(Ease.InOutQuad)
                    .SetLoops(-1, LoopType.Yoyo);
            }
        }

        void Dispose()
        {
            // Removing every click listener below keeps repeated Set calls from stacking UseSkill
            // handlers.
            cachedSkill = null;
            
            // The cooldown ticker is the only thing that unlocks the button, so killing it unlocks
            // the button here.
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
                buttonUseSkill.interactable = true;
            }
            tweener = null;

            buttonUseSkill.onClick.RemoveAllListeners();
            labelCooldown.text = string.Empty;
        }

        /// <summary>
        /// Kills any tween on this transform, including the pulse, and restores the scale. It
        /// leaves isTweening set, which is why the later restarts reset that flag first.
        /// </summary>
        void DisableAnimationButton()
        {
            if (DOTween.IsTweening(this.transform))
            {
                DOTween.Kill(this.transform);
            }
            this.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Damage is a star-based bonus plus half the given damage. For example, 1 star with damage
        /// 100 gives 20 + 50 = 70, and 3 stars give between 70 and 125. Star counts other than 1 to
        /// 3 throw.
        /// </summary>
        public void Set(ElementSkillParty skillParty, float damage)
        {
            Dispose();
            float extraValue = 20f;
            switch (skillParty.SkillStar)
            {
                case 1:
                    extraValue = 20f;
                    break;
                case 2:
                    extraValue = UnityEngine.Random.Range(20f, 45f);
                    break;
                case 3:
                    extraValue = UnityEngine.Random.Range(20f, 75f);
                    break;
                default:
                    throw new System.NotSupportedException("not support count star " + skillParty.SkillStar);
            }
            damageAttack = (extraValue + damage / 2);
            cachedSkill = skillParty;
            // This overrides the inspector value, so each cooldown counts 10 seconds.
            valueTimeCooldown = 10;
            canUseSkill = true;

            // Outside the skill tutorial the button always pulses. Once the tutorial flag is set,
            // it pulses only while the button is clickable.
            if (!TutorialManager.Instance.IsActiveSkillParty)
            {
                isTweening = false;
                StartAnimationButton();
            }
            else
            {
                if (buttonUseSkill.interactable)
                {
                    isTweening = false;
                    StartAnimationButton();
                }
            }

            iconSkill.overrideSprite = GameHelper.GetSpriteSkillParty(skillParty.SkillType);
            buttonUseSkill.onClick.AddListener(UseSkill);
        }
        
        /// <summary>
        /// Drives the countdown with a throwaway one-second tween that loops forever. OnStart shows
        /// 10. Each completed second while the skill is locked shows one less: 9 after one second,
        /// down to 0 after ten. At 0 the label clears, the pulse restarts, the button unlocks and
        /// the ticker kills itself.
        /// </summary>
        void ActiveCooldown()
        {
            if (tweener != null && tweener.IsPlaying())
            {
                tweener.Kill();
            }

            float oldValue = 0;
            int timerCounter = valueTimeCooldown;
            tweener = DOTween.To(() => oldValue, x => oldValue = x, 1f, 1f)
                .OnStepComplete(() =>
                {
                    if (!canUseSkill)
                    {
                        timerCounter--;
                        labelCooldown.text = timerCounter.ToString();
                        if (timerCounter == 0)
                        {
                            canUseSkill = true;
                            labelCooldown.text = string.Empty;
                            isTweening = false;
                            StartAnimationButton();
                            buttonUseSkill.interactable = true;
                            tweener.Kill();
                        }   
                    }
                })
                .SetEase(Ease.Linear)
                .SetLoops(-1)
                .OnStart(() =>
                {
                    labelCooldown.text = timerCounter.ToString();
                });
        }

        

        void UseSkill()
        {
            // Clicks outside an initialized, playing battle are ignored, so the button stays
            // unlocked.
            if (BattleManager.Instance.State != BattleManager.BattleState.Playing ||
                !BattleManager.Instance.IsInitialized)
            {
                return;
            }
            
            if (!TutorialManager.Instance.IsActiveSkillParty)
            {
                TutorialManager.Instance.IsActiveSkillParty = true;
            }
            
            DisableAnimationButton();
            
            canUseSkill = false;
            buttonUseSkill.interactable = false;

            if (TutorialManager.Instance.IsActiveSkillParty)
            {
                UIBattleManager.Instance.MainUI.UpdateLabelTextGold(Player.Instance.Gold);
            }

            ActiveCooldown();

            float maxX = (BattleManager.Instance.Resolution.ScreenTopRight.x) - Constant.FRONT_PARTY_DISTANCE_SCREEN;
            float minX = (BattleManager.Instance.Resolution.ScreenTopRight.x) - Constant.BEHIND_PARTY_DISTANCE_SCREEN;
            float posY = (BattleManager.Instance.Resolution.ScreenTopRight.y) + 1f;

            int countArrows = 0;
            
            List<Transform> listTansform = new List<Transform>();
            // Each star level sets the arrow count and a window of spawn points. 1 star fires 5
            // arrows over indices 11 to 21 (11 points). 2 stars fire 9 over indices 7 to 23 (17
            // points). 3 stars fire 15 over the whole list, so the list needs at least 24 entries.
            switch (cachedSkill.SkillStar)
            {
                case 1:
                    countArrows = 5;
                    for (int i = 11; i < 22; i++)
                    {
                        listTansform.Add(BattleManager.Instance.ListTransformSkillRainArrow[i]);
                    }
                    break;
                case 2:
                    countArrows = 9;
                    for (int i = 7; i < 24; i++)
                    {
                        listTansform.Add(BattleManager.Instance.ListTransformSkillRainArrow[i]);
                    }
                    break;
                case 3:
                    countArrows = 15;
                    for (int i = 0; i < BattleManager.Instance.ListTransformSkillRainArrow.Count; i++)
                    {
                        listTansform.Add(BattleManager.Instance.ListTransformSkillRainArrow[i]);
                    }
                    break;
                default:
                    throw new System.NotSupportedException("not support count star " + cachedSkill.SkillStar);
            }
            
            // Each arrow takes a random remaining point and removes it, so no two arrows share a
            // point. Delays grow by 0.1 s per arrow: 5 arrows spawn at 0.1 s through 0.5 s.
            float timer = 0f;
            for (int i = 0; i < countArrows; i++)
            {
                timer += 0.1f;
                int index = UnityEngine.Random.Range(0, listTansform.Count);
                float pos_x = listTansform[index].localPosition.x;
                float pos_y = listTansform[index].localPosition.y;
                listTansform.RemoveAt(index);
                this.StartBetterCoroutineLinked(InitProjectile(pos_x, pos_y, timer));
            }
        }
        
        /// <summary>
        /// damageAttack is read when the arrow spawns, not when it was scheduled.
        /// </summary>
        private IEnumerator InitProjectile(float pos_x, float pos_y, float timer)
        {
            yield return BetterCoroutines.WaitForSeconds(timer);
            
            var projectile = InitProjectile();
            projectile.transform.localPosition = new Vector3(pos_x, pos_y, 0f);
            projectile.SetDamage(damageAttack);
            BattleManager.Instance.AddProjectileRainArrow(projectile);
        }

        /// <summary>
        /// Creates the pool on first use by loading "Projectile/Skill_Party/projectile_rain_arrow"
        /// from Resources.
        /// </summary>
        private ProjectileRainArrow InitProjectile()
        {
            var poolName = "projectile_rain_arrow";
            if (!PoolManager.Pools.ContainsKey(poolName))
            {
                PoolManager.InitPool(poolName, "Projectile/Skill_Party");   
            }

            var go = PoolManager.Pools[poolName].Get;
            return go.GetComponent<ProjectileRainArrow>();
        }
    }
}

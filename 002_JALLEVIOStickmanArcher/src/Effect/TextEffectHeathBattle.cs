/*
 * Shows floating combat text on a pooled TextMeshPro label: damage, healing, mana regen, gold and
 * a WEAK label. Callers get an instance from one of the static pool factories, then call a show
 * method that sets the text, colour and position. Every show path ends in AcitveTween except
 * MinusHeath with activeTween false. The tween shrinks the font, moves the object up and to the
 * right and fades it out. It then restores alpha and returns the object to its pool.
 */
using JALLEVIO.StickmanArcher.Helper;
using DG.Tweening;
using EnergyBarToolkit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.Effect
{
    using Model.Character;
    using Sirenix.OdinInspector;
    using StickmanArcher.Pool;
    using System;

    public class TextEffectHeathBattle : MonoBehaviour
    {
        [SerializeField, Required] TextMeshProUGUI labelText;
        [SerializeField] Color colorReceiveDamage;
        [SerializeField] Color colorIncreaseHeath;
        [SerializeField] int originFontSize = 64;

        /// <summary>
        /// Clears the label when the pooled object is disabled, so a reused instance stays blank
        /// until a show method writes new text.
        /// </summary>
        private void OnDisable()
        {
            labelText.text = string.Empty;
        }

        public void MinusHeath(Character character, float heath, bool activeTween = true)
        {
            SetPosition(character);
            // Amounts under 0.5 show the WEAK text instead of a number. Otherwise the cast to
            // Int32 truncates, so 12.9 shows as "-12".
            if (heath < 0.5f)
            {
                TextDefense();
            }
            else
            {
                var heath_sub = string.Format("-{0}", (Int32)(heath));
                SetTextReceiveDamage();
                labelText.text = heath_sub;
                // With activeTween false the label is placed and filled but is neither animated
                // nor despawned by this call.
                if (activeTween)
                {
                    AcitveTween();
                }
            }
        }

        /// <summary>
        /// This overload keeps the current position and has no WEAK branch, so 0.2 shows as "-0".
        /// </summary>
        public void MinusHeath(float heath)
        {

            var heath_sub = string.Format("-{0}", (Int32)(heath));
            labelText.text = heath_sub;
            SetTextReceiveDamage();
            AcitveTween();
        }


        public void AddHeath(Character character, float heath)
        {
            var plusHeath = string.Format("+{0}", (Int32)(heath));
            labelText.text = plusHeath;
            SetTextIncreaseHeath();
            SetPosition(character);
            AcitveTween();
        }

        public void IncreaseManaRegen(Character character, float value)
        {
            var plusHeath = string.Format("+{0}", (Int32)(value));
            SetTextIncreaseHeath();
            // SetTextIncreaseHeath sets the label colour, but the rich-text color tag around the
            // number overrides it in TextMeshPro, so the value appears purple.
            plusHeath = string.Format("<color=#A70DDE>{0}</color>", plusHeath);
            labelText.text = plusHeath;
            SetPosition(character);
            AcitveTween();
        }
        public void TextDefense()
        {
            var textDefense = "<color=#00FFEAFF>WEAK</color>";
            labelText.text = textDefense;
            AcitveTween();
        }

        public void AddHeath(float heath)
        {
            var plusHeath = string.Format("+{0}", (Int32)(heath));
            labelText.text = plusHeath;
            SetTextIncreaseHeath();
            AcitveTween();
        }

        /// <summary>
        /// Places the text one world unit above the character's position once; the text does not
        /// follow the character afterwards.
        /// </summary>
        private void SetPosition(Character character)
        {
            UpdateFollowObjectWorldSpace(character, new Vector3(0f, 1f, 0f));
        }

        public void SetPosition(Vector3 position)
        {
            transform.SetPosition(position);
        }

        void UpdateFollowObjectWorldSpace(Character character, Vector3 offset)
        {
            transform.SetPosition(character.transform.position + offset);
        }

        /// <summary>
        /// Initialises the named pool under "Effect" only on the first request, then takes an
        /// object from it and returns its TextEffectHeathBattle component.
        /// </summary>
        public static TextEffectHeathBattle InitTextDamageEffect()
        {
            var poolName = "TextHeathEffectBattle";
            if (!PoolManager.Pools.ContainsKey(poolName))
            {
                PoolManager.InitPool(poolName, "Effect");
            }
            var gameObj = PoolManager.Pools[poolName].Get;
            return gameObj.GetComponent<TextEffectHeathBattle>();
        }

        public static TextEffectHeathBattle InitTextGodlReceiveEffect()
        {
            var poolName = "Text_Gold_Receive";
            if (!PoolManager.Pools.ContainsKey(poolName))
            {
                PoolManager.InitPool(poolName, "Effect");
            }
            var gameObj = PoolManager.Pools[poolName].Get;
            return gameObj.GetComponent<TextEffectHeathBattle>();
        }

        public void AcitveTween()
        {
            // The font size is reset before it is read, because a pooled instance may still hold
            // the shrunken size from its previous tween.
            labelText.fontSize = originFontSize;
            var currentSize = labelText.fontSize;
            float time = 1.2f;
            var endValue = new Vector3(transform.position.x + 1.5f, transform.position.y + 2.5f, 0);
            // Tweens a local float from originFontSize to half of it over 1.2 s and copies the
            // truncated value into fontSize on each update. With the default 64 the text ends at
            // 32; integer division makes 65 end at 32 too.
            DOTween.To(() => currentSize, (float x) =>
             {
                 currentSize = x;
             }, originFontSize / 2, time).OnUpdate(() =>
             {
                 labelText.fontSize = (Int32)currentSize;
             }).SetEase(Ease.Linear);

            // Moves toward a world point 1.5 right and 2.5 up with z forced to 0, and fades alpha
            // to 0 over the same 1.2 s. On completion alpha snaps back to 1 before DeSpwan, so the
            // next reuse is visible.
            transform.DOMove(endValue, time).SetEase(Ease.Linear).OnStart(() =>
            {
                labelText.DOFade(0, time).SetEase(Ease.Linear);
            }).OnComplete(() =>
            {
                labelText.DOFade(1, 0f).SetEase(Ease.Linear);
                GetComponent<PoolItems>().DeSpwan();
            });

        }

        public void ShowTextGold(float value)
        {
            labelText.color = GameHelper.StringToColor("#FFFC00FF");
            // The value is not truncated, so 2.5 shows as "+2.5", unlike the Int32 casts in the
            // health methods.
            labelText.text = string.Format("+{0}", value);
            AcitveTween();
        }


        void SetTextReceiveDamage()
        {
            labelText.color = colorReceiveDamage;
        }

        void SetTextIncreaseHeath()
        {
            labelText.color = colorIncreaseHeath;
        }
    }

}

/*
 * Represents one language toggle in the language dialog. It turns itself on when its type matches
 * the player's saved language, and it reports its type to a callback when the player switches it
 * on.
 */
using JALLEVIO.StickmanArcher.Data;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using JALLEVIO.StickmanArcher.Sound;

namespace JALLEVIO.StickmanArcher.UI.LanguageDialog
{
    public class ItemLanguage : MonoBehaviour
    {
        [SerializeField, Required] private Toggle toggle;
        [SerializeField] private LanguageType type;

        private void OnDisable()
        {
            toggle.onValueChanged.RemoveAllListeners();
            toggle.isOn = false;
        }

        public void Set(System.Action<LanguageType> actionToggleOn)
        {
            // Reusing OnDisable clears old listeners and unticks the toggle, so repeated Set calls
            // leave exactly one runtime listener.
            OnDisable();

            if (type == Player.Instance.Language)
            {
                // The toggle is ticked before the listener is added, so the initial selection
                // plays no click sound and fires no callback.
                toggle.isOn = true;
            }
            toggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    SoundManager.ButtonClick();
                    actionToggleOn?.Invoke(type);
                }
            });
        }

        public enum LanguageType
        {
            English,
            Russian,
            Korean,
            Japan,
            Portugal,
            VietNam,
            China,
            Spain
        }
    }
}

/*
 * Runs the language selection screen. Show wires every language item to SetLanguage, which stores
 * the choice on the player and refreshes the settings dialog if it is open. On the first play,
 * picking a language also clears the first-play flag and closes this screen.
 */
using System.Collections.Generic;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Manager;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.LanguageDialog
{
    public class SettingLanguageDialog : UISystemScreen
    {
        [SerializeField] private List<ItemLanguage> itemLanguage;

        public override void Show()
        {
            for (int i = 0; i < itemLanguage.Count; i++)
            {
                itemLanguage[i].Set(SetLanguage);
            }
            // The first-play flag is also cleared when the close animation starts, so leaving
            // without picking a language still counts as answered.
            OnStartAnimationClose.AddListener(() =>
            {
                if (GameManager.Instance.FirstPlayGame)
                {
                    GameManager.Instance.FirstPlayGame = false;
                }
            });
            base.Show();
        }

        private void SetLanguage(ItemLanguage.LanguageType type)
        {
            Player.Instance.Language = type;
            if (UIMainViewManager.Instance.SettingsDialog.CurrentState == States.Opened)
            {
                UIMainViewManager.Instance.SettingsDialog.ChangeLanguage(type);
            }
            // The screen closes itself only on first play; later it stays open after a pick.
            if (GameManager.Instance.FirstPlayGame)
            {
                GameManager.Instance.FirstPlayGame = false;
                Hide();
            }
        }
    }
}

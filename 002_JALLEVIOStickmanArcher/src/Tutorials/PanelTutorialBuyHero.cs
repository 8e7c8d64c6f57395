using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.Tutorials
{
    /// <summary>
    /// The first visit to the buy-hero screen: two free buys, one for each currency. Either one
    /// runs its action and ends the tutorial.
    /// </summary>
    public class PanelTutorialBuyHero : MonoBehaviour
    {
        [SerializeField, Required] private Button buttonBuyGold;
        [SerializeField, Required] private Button buttonBuyGem;

        public void SetTutorial(Action buyGold, Action buyGem)
        {
            buttonBuyGold.onClick.RemoveAllListeners();
            buttonBuyGem.onClick.RemoveAllListeners();
            buttonBuyGold.onClick.AddListener(() => buyGold?.Invoke());
            buttonBuyGem.onClick.AddListener(() => buyGem?.Invoke());
        }
    }
}

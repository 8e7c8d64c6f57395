/*
 * Shows or hides a button's image together with a list of related objects, and records that state
 * for IsDisplay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.BuyHero
{
    public class ButtonDisable : MonoBehaviour
    {
        [SerializeField] private Image imageButton;
        [SerializeField] private List<GameObject> objectActives;

        private bool isDisplay;

        public bool IsDisplay { get => isDisplay; }

        public void Display(bool isShow)
        {
            this.imageButton.enabled = isShow;
            // Turning off raycastTarget along with the image stops the hidden button from catching
            // clicks.
            this.imageButton.raycastTarget = isShow;

            for (int i = 0; i < objectActives.Count; i++)
            {
                objectActives[i].SetActive(isShow);
            }
            this.isDisplay = isShow;
        }
    }
}

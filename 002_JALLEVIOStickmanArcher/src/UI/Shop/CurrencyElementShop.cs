/*
 * Shows a shop currency amount as one tiered icon plus an optional number label, and can grey that
 * icon out. SetGem or SetGold turns on the icon for the bracket that holds the amount.
 * LoadGrayImage then finds that active icon to tint it, and OnDisable turns every icon off so the
 * next Set starts from an empty row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALLEVIO.StickmanArcher.UI.Shop
{
    public class CurrencyElementShop : MonoBehaviour
    {
        [SerializeField] private Text textQuality;
        /// <summary>
        /// Tier icons in ascending order; both Set methods index up to 4, so the list needs at
        /// least five entries.
        /// </summary>
        [SerializeField] private List<GameObject> listIconElement;

        private void OnDisable()
        {
            // The Set methods only ever turn an icon on, so this loop is what clears the previous
            // choice between uses.
            for (int i = 0; i < listIconElement.Count; i++)
            {
                listIconElement[i].SetActive(false);
            }
        }   

        /// <summary>
        /// Takes the first bracket whose upper bound is not below the amount, e.g. 800 fails &lt;=
        /// 450 and passes &lt;= 1000, so icon 1 lights; anything above 7000 falls to icon 4.
        /// </summary>
        public void SetGem(int quanlity)
        {
            //quanlity gem
            //quanlity = 450       element gem 1

            //quanlity =  1000 element gem 2
            //quanlity = 2500      element gem 3
            //quanlity = 7000      element gem 4
            //quanlity = 20000      element gem 5

            if (quanlity <= 450)  listIconElement[0].SetActive(true);
            else  if (quanlity <=  1000) listIconElement[1].SetActive(true);
            else  if (quanlity <= 2500) listIconElement[2].SetActive(true);
            else   if (quanlity <= 7000)  listIconElement[3].SetActive(true);
            else listIconElement[4].SetActive(true); //big 20000
            if (textQuality != null) textQuality.text = quanlity.ToString();
        }

        /// <summary>
        /// Same scheme with gold brackets: 30000 fails &lt;= 20000 and passes &lt;= 50000, giving
        /// icon 2; zero or negative amounts land on icon 0.
        /// </summary>
        public void SetGold(int quanlity)
        {
            //quanlity gold
            //quanlity = 6000       element gold 1
            //quanlity =  20000 element gold 2
            //quanlity = 50000      element gold 3
            //quanlity =100000      element gold 4
            //quanlity = 200000     element gold 5

            if (quanlity <= 6000)  listIconElement[0].SetActive(true);
            else if (quanlity <= 20000) listIconElement[1].SetActive(true);
            else if (quanlity <= 50000) listIconElement[2].SetActive(true);
            else if (quanlity <= 100000)  listIconElement[3].SetActive(true);
            else listIconElement[4].SetActive(true);
            if (textQuality != null) textQuality.text = quanlity.ToString();
        }

        public void LoadGrayImage(bool isOn)
        {
            // Takes the first active icon in list order; if none is active, nothing is tinted.
            var icon = listIconElement.Find(i => i.activeSelf == true);
            if (icon != null)
            {
                var image = icon.GetComponent<Image>();
                image.material = isOn ? Manager.GameManager.Instance.GrayScale : null;
            }
        }
    }
}

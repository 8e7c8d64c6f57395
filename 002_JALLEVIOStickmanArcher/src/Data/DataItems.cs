/*
 * ScriptableObject holding item entries; Items returns the live list rather than a copy.
 */
using JALLEVIO.StickmanArcher.Data.Base;
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data
{
    public class DataItems : ScriptableObject
    {
        [SerializeField]
        private List<BaseItems> dataItems;

        public List<BaseItems> Items => dataItems;
    }
}

/*
 * ScriptableObject holding daily gift entries; Data returns the live list, not a copy.
 */
using JALLEVIO.StickmanArcher.Data.DailyGift;
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data
{
    public class BaseDataDailyGift : ScriptableObject
    {
        [SerializeField] List<DailyGiftItem> data;

        public List<DailyGiftItem> Data => data;
    }
}

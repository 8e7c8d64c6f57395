/*
 * ScriptableObject holding NPC base stats; NPC returns the live list rather than a copy.
 */
using JALLEVIO.StickmanArcher.Data.Base;
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data
{
    public class BaseDataNpc : ScriptableObject
    {
        [SerializeField]
        private List<BaseNpc> dataNpc;

        public List<BaseNpc> NPC => dataNpc;
    }
}

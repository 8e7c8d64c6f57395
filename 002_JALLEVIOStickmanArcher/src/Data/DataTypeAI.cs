/*
 * ScriptableObject holding AI type records; AIType returns the live list, not a copy.
 */
using JALLEVIO.StickmanArcher.Data.Base;
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data
{
    public class DataTypeAI : ScriptableObject
    {
        [SerializeField] List<BaseAiType> dataAI;

        public List<BaseAiType> AIType => dataAI;
    }
}

/*
 * ScriptableObject holding hero base stats; Heroes returns the live list, so edits through it
 * change the loaded asset.
 */
using JALLEVIO.StickmanArcher.Data.Base;
using System.Collections.Generic;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Data
{
    public class BaseDataHeroes : ScriptableObject
    {
        [SerializeField]
        private List<BaseHero> dataHeroes;

        public List<BaseHero> Heroes => dataHeroes;
    }
}

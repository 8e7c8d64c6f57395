/*
 * ScriptableObject holding party skill definitions; SkillParties returns the live list, not a
 * copy.
 */
using System.Collections.Generic;
using UnityEngine;
namespace JALLEVIO.StickmanArcher.Data.SkillParty
{
    public class DataSkillParty : ScriptableObject
    {
        [SerializeField] List<DataSkill> dataSkillParty;

        public List<DataSkill> SkillParties => dataSkillParty;
    }
}

/*
 * Enemy type with no behaviour of its own beyond the base NPC.
 */
using JALLEVIO.StickmanArcher.Battle.Projectile;
using JALLEVIO.StickmanArcher.Pool;
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Model.Character.NpcGame
{
    public class JackalsHalo : NPC
    {
        public JackalsHalo()
        {
        }
    }
}

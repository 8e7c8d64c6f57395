/*
 * Another enemy type adding no behaviour to the base NPC.
 */
namespace JALLEVIO.StickmanArcher.Model.Character.NpcGame
{
    public class ZombieMarvel_2 : NPC
    {
        public ZombieMarvel_2()
        {
        }
    }
}

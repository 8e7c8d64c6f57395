/*
 * Enemy type identical in behaviour to the base NPC class.
 */
namespace JALLEVIO.StickmanArcher.Model.Character.NpcGame
{
    public class ZombieMarvel_1 : NPC
    {
        public ZombieMarvel_1()
        {
        }
    }
}

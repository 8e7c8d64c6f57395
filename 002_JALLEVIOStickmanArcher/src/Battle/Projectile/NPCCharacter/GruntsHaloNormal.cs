/*
 * A Projectile subclass with no members; flight and impacts are inherited unchanged.
 */
namespace JALLEVIO.StickmanArcher.Battle.Projectile.NPCCharacter
{
    public class GruntsHaloNormal : Projectile
    {
    }
}

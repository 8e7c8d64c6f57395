/*
 * A Projectile subclass with no members; it relies fully on the base class.
 */
namespace JALLEVIO.StickmanArcher.Battle.Projectile.NPCCharacter
{
    public class JackalsHaloSkillNormal : Projectile
    {
    }
}

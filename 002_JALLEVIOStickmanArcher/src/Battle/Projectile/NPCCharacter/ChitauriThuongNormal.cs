/*
 * Points the projectile along its velocity on each flight frame as the atan2 heading minus 90°, so
 * a velocity of (0, 5) gives rotation 0.
 */
using UnityEngine;

namespace JALLEVIO.StickmanArcher.Battle.Projectile.NPCCharacter
{
    public class ChitauriThuongNormal : Projectile
    {
        public override void RotateAngle()
        {
            base.RotateAngle();
			float angle = Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * Mathf.Rad2Deg;
			transform.eulerAngles = new Vector3(0,0, angle - 90);
        }
    }
}

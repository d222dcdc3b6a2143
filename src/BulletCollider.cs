/*
 * Decides whether a bullet collider has hit something and whether a bullet may be hit. In
 * OnTriggerEnter, body-type bullet colliders ignore everything. Objects without a GameplayCollider
 * count only if their layer is in layer_genericHit. Other gameplay colliders must have a master, a
 * different master and be BODY type, and they must accept the hit through their own CheckValidHit.
 * The hit is then confirmed on this side and reported to the target's collider.
 */
using UnityEngine;

public class BulletCollider : GameplayCollider
{
    public LayerMask layer_genericHit;

    public Bullet bullet_myBullet;
    public override void OnTriggerEnter(Collider collider)
    {
        GameplayCollider otherCollider = collider.GetComponent<GameplayCollider>();

        if (enum_type == COLLIDER_TYPE.BODY)
        {
            return;
        }

        if (otherCollider == null)
        {
            if(StaticMethods.CheckGameObjectLayer(collider.gameObject, layer_genericHit))
            {
                CONFIRM_HIT(collider.gameObject);
            }

            return;
        }

        if (otherCollider.go_master == null)
        {
            return;
        }

      


        //Ignore if hit other masters collider
        if (otherCollider.go_master == go_master)
        {
            return;
        }

        //Only body colliders can be hit
        if (otherCollider.enum_type != COLLIDER_TYPE.BODY)
        {
            return;
        }


        if (otherCollider.CheckValidHit(this))
        {
            // The confirmation carries the target's master, and the target is told which master
            // hit it.
            CONFIRM_HIT(otherCollider.go_master);
            otherCollider.ReceiveHit(go_master);
        }
    }

    /// <summary>
    /// Answers whether otherCollider may hit this bullet collider. It is valid when no bullet is
    /// linked or the other is null. It is blocked when both sides have the same b_isEnemy value, or
    /// when this collider resists normal hits and the attacker is HIT_NORMAL.
    /// </summary>
    public override bool CheckValidHit(GameplayCollider otherCollider)
    {

        bool b_isValid = true;

        if (bullet_myBullet == null || otherCollider == null)
        {
            return b_isValid;
        }

        if ((otherCollider.b_isEnemy && b_isEnemy) || (!otherCollider.b_isEnemy && !b_isEnemy))
        {
            b_isValid = false;
        }


        if(b_normalResistence && otherCollider.enum_type == COLLIDER_TYPE.HIT_NORMAL)
        {
            b_isValid = false;
        }
        return b_isValid;
    }
}

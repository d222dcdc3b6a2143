/*
 * Detects hits for an enemy's colliders. On trigger entry, a hit counts only if the other collider
 * has type NONE, belongs to a different master object and accepts this collider in its
 * CheckValidHit. This side then raises CONFIRM_HIT and calls the other side's ReceiveHit.
 */
using UnityEngine;

public class EnemyCollider : GameplayCollider
{
    public Enemy enemy_myEnemy;

    public override void OnTriggerEnter(Collider collider)
    {
        GameplayCollider collidierHit = collider.GetComponent<GameplayCollider>();
        if (enum_type == COLLIDER_TYPE.NONE)
            return;
        if (collidierHit == null)
            return;
        if (collidierHit.go_master == null)
            return;
        if (collidierHit.go_master == go_master)
            return;
        if (collidierHit.enum_type != COLLIDER_TYPE.NONE)
            return;
        if (collidierHit.CheckValidHit(this))
        {
            CONFIRM_HIT(collidierHit.go_master);
            collidierHit.ReceiveHit(go_master);
        }        
    }

    /// <summary>
    /// Rejects pairs on the same side (both enemy or both not), HIT_NORMAL hits when
    /// b_normalResistence is set, and enemies whose type opposes the game polarity: NEGATIVE when
    /// positive, POSITIVE otherwise. NEUTRAL enemies pass the polarity test, and a missing enemy or
    /// collider gives true.
    /// </summary>
    public override bool CheckValidHit(GameplayCollider otherCollider)
    {
        // basic test
        bool valid = true;
        if (enemy_myEnemy == null || otherCollider == null)
            return valid;

        if ((otherCollider.b_isEnemy && b_isEnemy) || (!otherCollider.b_isEnemy && !b_isEnemy))
        {
            valid = false;
        }

        if(b_normalResistence && otherCollider.enum_type == COLLIDER_TYPE.HIT_NORMAL)
        {
            valid = false;
        }
        if (GameController.IsPositive() && enemy_myEnemy.GetEnemyType() == Enemy.ENEMY_TYPE.NEGATIVE
             ||
             !GameController.IsPositive() && enemy_myEnemy.GetEnemyType() == Enemy.ENEMY_TYPE.POSITIVE)
        {
            valid = false;
        }

        return valid;
    }
}

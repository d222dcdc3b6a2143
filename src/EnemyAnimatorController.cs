/*
 * Plays the sprite clip that matches an Enemy's current ENEMY_STATE each frame and turns the
 * sprite to face the enemy's direction. Start picks a clip name prefix once from the enemy type:
 * "S_" by default, "R_" for POSITIVE and "B_" for NEGATIVE. Enemy.Update calls UpdateAnimations
 * after its own state logic, so the clip follows the state set that frame.
 */
using UnityEngine;

public class EnemyAnimatorController : GenericAnimatorController
{
    [Header("Setup")]
    public Enemy                                enemy_myEnemy;
    
    [Header("Animations")]
    public string                               str_idle;
    public string                               str_run;
    public string                               str_jump;
    public string                               str_attack;
    public string                               str_hit;
    public string                               str_death;

    private string                              str_pre;

    public override void Start()
    {
        base.Start();

        str_pre = "S_";
        if(enemy_myEnemy.GetEnemyType() == Enemy.ENEMY_TYPE.POSITIVE)
        {
            str_pre = "R_";
        }
        if(enemy_myEnemy.GetEnemyType() == Enemy.ENEMY_TYPE.NEGATIVE)
        {
            str_pre = "B_";
        }
    }

    public override void UpdateAnimations()
    {
        if (GetEnemyController() == null || anim_animator == null)
            return;

        // Completion is handled before a new clip is chosen, so a finished clip is processed
        // before the switch below starts the next one.
        if (anim_animator.DidLastAnimationCompleted)
        {
            AnimationCompleted(null, null);
        }

        ChangePlayerOrientation();
        // NONE has no case, so the current clip keeps playing. The death clip takes no prefix and
        // is shared by all types.
        switch (GetEnemyController().GetEnemyState())
        {
            case Enemy.ENEMY_STATE.IDLE:
                PlayAnimation(str_pre + str_idle, false, false);
                break;
            case Enemy.ENEMY_STATE.RUN:
                PlayAnimation(str_pre + str_run, false, false);
                break;
            case Enemy.ENEMY_STATE.JUMP:
                PlayAnimation(str_pre + str_jump, false, false);
                break;
            case Enemy.ENEMY_STATE.ATTACK:
                PlayAnimation(str_pre + str_attack, true, false);
                break;
            case Enemy.ENEMY_STATE.HIT:
                PlayAnimation(str_pre + str_hit, false, false);
                break;
            case Enemy.ENEMY_STATE.DEATH:
                PlayAnimation(str_death, false, false);
                break;
        }
    }
    
    /// <summary>
    /// Applies the preset right or left rotation to the sprite and copies it to go_flipWithSprite,
    /// so attached objects turn with the sprite.
    /// </summary>
    protected override void ChangePlayerOrientation()
    {
        if (anim_animator == null || GetEnemyController() == null)
            return;

        if (GetEnemyController().OrientationIsRight)
        {
            anim_animator.transform.localRotation = q_right;                        
        }
        else
        {
            anim_animator.transform.localRotation = q_left;               
        }

        if(go_flipWithSprite != null)
        {
            go_flipWithSprite.transform.localRotation = anim_animator.transform.localRotation;
        }
    }

    public Enemy GetEnemyController()
    {
        return enemy_myEnemy;
    }
}

/*
 * Moves a projectile in its facing direction every unpaused frame and removes it after its
 * lifetime, after a hit, or when the game leaves play or resets. Both BulletCollider children
 * report hits through RECEIVE_HIT and CONFIRM_HIT, and either event leads to DestroyBullet.
 * DestroyBullet does not remove the object at once: it sets b_destroyed, switches off the
 * colliders and the sprite, swaps the trail particles for the hit particles, and starts a
 * countdown. Update then waits f_timeToDestroyAfterHit before destroying the object, so the hit
 * effect can play.
 */
using UnityEngine;

public class Bullet : DynamicObject
{
    [Header("Setup")]
    public float f_xSpeed;
    public float f_ySpeed;

    [Header("Colliders")]
    public BulletCollider col_body;
    public BulletCollider col_hit;

    public float f_lifeTime;
    public float f_timeToDestroyAfterHit;

    [Header("Animations")]
    public ParticleSystem particle_go;
    public ParticleSystem particle_hit;
    public tk2dSpriteAnimator anim_animator;

    public GameObject go_flipObj;



    /// <summary>
    /// Seconds left before the bullet expires without hitting anything.
    /// </summary>
    float f_currentLifeTime;
    /// <summary>
    /// Seconds left after DestroyBullet before the object is removed, so the hit particles can
    /// play.
    /// </summary>
    float f_currentTimeToDestroy;

    /// <summary>
    /// Set once by DestroyBullet; it switches Update to the removal countdown and makes later hit
    /// events do nothing.
    /// </summary>
    bool b_destroyed;

    Color color_particles = Color.white;
  
    // Use this for initialization
    void Start()
    {

        // Both colliders feed the same two handlers, so whichever one touches something first ends
        // the bullet.
        col_body.RECEIVE_HIT += ReceiveHit;
        col_body.CONFIRM_HIT += ConfirmHit;

        col_hit.RECEIVE_HIT += ReceiveHit;
        col_hit.CONFIRM_HIT += ConfirmHit;


        f_currentLifeTime = f_lifeTime;
    }

    // Update is called once per frame
    void Update()
    {

        // While paused, nothing runs: the bullet neither moves nor ages, and the removal countdown
        // also stops.
        if(GameController.IsPaused())
        {
            return;
        }

        if (GameController.Instance != null)
        {
            if (GameController.Instance.GetGameState() == GameController.GAME_STATE.OUT_GAME)
            {
                DestroyObject(gameObject);
            }
        }

        if (GameController.MakeReset())
        {
            DestroyObject(gameObject);
        }

        if (!b_destroyed)
        {
            float f_conversion = 0f;

            if (OrientationIsRight)
            {
                f_conversion = 1f;
            }
            else
            {
                f_conversion = -1f;
            }

            // Speed is set again every frame from the fields. Example: f_xSpeed 5 facing left
            // gives an X velocity of -5, and f_ySpeed is applied unchanged whatever the facing.
            SetCurrentXVelocity(f_xSpeed * f_conversion);
            SetCurrentYVelocity(f_ySpeed);


            transform.Translate(GetCurrentVelocity() * GetFrameTime() * GlobalInfo.C_f_worldScale);
            ChangeOrientation();

            // Lifetime is measured in frame time, so a f_lifeTime of 2 expires after 2 seconds of
            // game frames.
            f_currentLifeTime -= GetFrameTime();


            if (f_currentLifeTime <= 0)
            {
                DestroyBullet();
            }
        }

        else
        {
            // Colliders are switched off again on every frame after destruction.
            if (col_body != null)
            {
                col_body.gameObject.SetActive(false);
            }

            if (col_hit != null)
            {
                col_hit.gameObject.SetActive(false);
            }

            f_currentTimeToDestroy -= GetFrameTime();

            if (f_currentTimeToDestroy <= 0f)
            {
                DestroyObject(gameObject);
            }
        }
    }

    void ReceiveHit(GameObject other)
    {

        // Several hits can arrive before the colliders are off; only the first one triggers the
        // destruction effects.
        if(b_destroyed)
        {
            return;
        }

        DestroyBullet();
    }

    void ConfirmHit(GameObject other)
    {
        if(b_destroyed)
        {
            return;
        }

        DestroyBullet();
    }

    void DestroyBullet()
    {
        b_destroyed = true;
        if (col_body != null)
        {
            col_body.gameObject.SetActive(false);
        }

        if (col_hit != null)
        {
           col_hit.gameObject.SetActive(false);
        }

        f_currentTimeToDestroy = f_timeToDestroyAfterHit;

        if (anim_animator != null)
        {
           anim_animator.gameObject.SetActive(false);
        }

        if (particle_go != null)
        {
            particle_go.Stop();
        }

        if (particle_hit != null)
        {
            particle_hit.Play();
        }
    }

    /// <summary>
    /// Faces the sprite and the flip object by setting their Y rotation to 0 when facing right or
    /// 180 when facing left, keeping the other angles. The sprite's local x is zeroed so the turn
    /// happens around the bullet's centre.
    /// </summary>
    void ChangeOrientation()
    {
       
        float f_rotation = 0f;
        if(!OrientationIsRight)
        {
            f_rotation = 180f;
        }


        anim_animator.transform.localRotation = Quaternion.Euler(anim_animator.transform.localRotation.eulerAngles.x,
                                                                  f_rotation,
                                                                  anim_animator.transform.localRotation.eulerAngles.z);

        anim_animator.transform.localPosition = new Vector3(0f,
                                                  anim_animator.transform.localPosition.y,
                                                  anim_animator.transform.localPosition.z);


        go_flipObj.transform.localRotation  = Quaternion.Euler(go_flipObj.transform.localRotation.eulerAngles.x,
                                                                  f_rotation,
                                                                  go_flipObj.transform.localRotation.eulerAngles.z);
    }

}

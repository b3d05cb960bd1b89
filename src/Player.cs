/*
 * Drives the player's rigidbody at a constant velocity along directionMove in FixedUpdate once
 * Init sets the Flying state. Contacts redirect that velocity along the surface normal. Touching a
 * Stone-layer object turns it into one bullet for the gun, and damage or the gun's countdown ends
 * the level through Die. Gun feeds the ammo ratio into ScaleTo, which resizes the avatar and
 * raises the ascend speed.
 */
using DG.Tweening;
using PELRAVAN;
using UnityEngine;

public class Player : MonoBehaviour,IDamageable
{
    public Rigidbody2D rb2D;
    [SerializeField] private Gun gun;
    [SerializeField] private Transform avatar;
    
    public int health = 1;

    public int Weight => gun.BulletAmount;
    public PlayerState playerState;
    public bool CanFly = true;
    private Vector3 directionMove;

    public float ascendSpeed = 2f;
    private float prePercent = 1f;
    private Tween scaleTween;
    private Ease ease;
    private void Start()
    {
        // Gravity is zeroed, so only the velocity written in Flying moves the body.
        rb2D = GetComponentInChildren<Rigidbody2D>();
        rb2D.gravityScale = 0;
    }

    public void Init()
    {
        playerState = PlayerState.Flying;
        directionMove = Vector3.up;
    }
    private void FixedUpdate()
    {
        Flying();
    }

    private void Flying()
    {
        // After StopMoving clears CanFly, this method no longer writes the velocity, which leaves
        // Door's pull in control.
        if(!CanFly)
        {
            return;
        }
        if (playerState == PlayerState.Died || playerState == PlayerState.None)
        {
            rb2D.velocity = Vector3.zero;
            return;
        }
        
        if (playerState == PlayerState.Flying)
        {
            rb2D.velocity = directionMove * ascendSpeed;
        }
    }

    private void Die()
    {
        Log.Debug("Player Died!!!");
        playerState = PlayerState.Died;
        Singleton<GameController>.Instance.LoseLevel();
    }
    
    
    public void TriggerExplosion()
    {
        Die();
    }

    public void CollectBullet(int amount)
    {
        gun.AddBullet(1);
    }
    
    public void StopMoving()
    {
        CanFly = false;
        directionMove = Vector3.zero;
        rb2D.velocity = Vector3.zero;
    }
    
    public void TakeDamage(int damage)
    {
        Debug.Log($"Player take {damage} damage!");
        health -= damage;
        if (health <= 0)
        {
            Die();
        }
    }
    
    public void BounceBack(Vector2 collisionNormal)
    {
        // The new heading is the contact normal itself rather than a reflection of the old path,
        // so the player moves straight away from the surface.
        directionMove = collisionNormal.normalized;
    }
    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Stone"))
        {
            BounceBack(collision.contacts[0].normal);
            CollectBullet(1);
            Destroy(collision.gameObject);
            
        }
        else if(collision.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
        {
            BounceBack(collision.contacts[0].normal);
        }

    }

    public void ScaleTo(float percent)
    {
        // An unchanged percent skips the method and leaves any running tween in place.
        if (prePercent == percent)
        {
            return;
        }
        
        if (percent < prePercent)
        {
            ease = Ease.InBack;
        }
        else
        {
            ease = Ease.OutBack;
        }
        
        if (scaleTween != null)
        {
            scaleTween.Kill();
        }

        // Maps ammo from 0..1 to a scale of 0.5..1, so 3/7 ammo gives about 0.71.
        var scaleTo = Mathf.Lerp(0.5f, 1f, percent);
        scaleTween = avatar.DOScale(scaleTo, 0.25f).SetEase(ease);
        prePercent = percent;
        // The speed is added to on every change rather than set. Percent 1 adds 1/3, and any
        // percent at or below 0.5 adds nothing.
        ascendSpeed += Mathf.InverseLerp(0.5f, 2f, percent);
        
    }
}

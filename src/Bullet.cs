/*
 * Moves a fired projectile at a constant physics velocity toward a world point, then stops it when
 * it comes near that point or after one reflection off an obstacle. Stopping moves it to the Stone
 * layer, which is how the player's collision handler recognises it as a collectible. Gun calls
 * StartMoving right after spawning it. Update polls the remaining distance each frame, and
 * OnCollisionEnter2D handles obstacle bounces and trap hits.
 */
using System;
using DG.Tweening;
using PELRAVAN;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField]private Rigidbody2D rb2D;
    [SerializeField] private Vector3 targetPosition;
    [SerializeField] private float speed;
    [SerializeField] private bool isMoving;
    [SerializeField] private LayerMask stone;
    private bool isReflected;
    
    private void Update()
    {
        if (isMoving)
        {
            // The position rarely lands exactly on the target under a per-step velocity, so
            // anything within 0.25 units counts as arrived.
            if (Vector3.Distance(transform.position, targetPosition) < 0.25f)
            {
                StopMoving();
            }
        }
    }

    public void StartMoving(Vector3 target)
    {
        targetPosition = target;
        isMoving = true;
        Vector2 direction = (targetPosition - transform.position).normalized;
        rb2D.velocity = direction * speed;
    }

    private void StopMoving()
    {
        isMoving = false;
        rb2D.velocity = Vector2.zero;
        gameObject.layer = LayerMask.NameToLayer("Stone");
    }
    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Each obstacle contact zeroes the velocity, but only the first one starts the bounce
        // tween, because isReflected is never reset. The bounce reflects the original aim about
        // the contact normal and moves 0.5 units from the contact point over 0.5 s before
        // stopping.
        if (collision.gameObject.CompareTag("Obstacle"))
        {
            Debug.Log("reach obstacle!");
            rb2D.velocity = Vector2.zero;
            Vector2 direction = Vector2.Reflect((targetPosition - transform.position).normalized,
                collision.contacts[0].normal);
            Vector2 reflectTarget = collision.contacts[0].point + (direction * 0.5f);
            if (!isReflected)
            {
                isReflected = true;
                transform.DOMove(reflectTarget, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    StopMoving();
                });
            }
        }
        else if(collision.gameObject.CompareTag("Trap"))
        {
            Destroy(gameObject);
        }
    }
    
    private void OnDestroy()
    {
        Singleton<SoundManagerCustom>.Instance.PlaySound(UnityEngine.Random.Range(0f,1f) > 0.5f ? Singleton<SoundManagerCustom>.Instance.breakBubble_1 : Singleton<SoundManagerCustom>.Instance.breakBubble_2);
        StopMoving();
    }
}

/*
 * Ends the level when the player enters this trigger. It sets the game to Destroyed at once and
 * freezes the player, then after 0.75 s drags the player's rigidbody onto the door before
 * GameController records the win.
 */
using System.Collections;
using System.Collections.Generic;
using PELRAVAN;
using UnityEngine;

public class Door : MonoBehaviour
{
    public float pullSpeed = 10f;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Once the state is Destroyed, later entries are ignored, so a level already lost cannot
        // turn into a win.
        if (Singleton<GameController>.Instance.GameStates == GameStates.Destroyed)
        {
            return;
        }
        
        if (collision.gameObject.CompareTag("PlayerTag"))
        {
            Singleton< GameController>.Instance.ChangeGameState(GameStates.Destroyed);
            
            var player = collision.gameObject.GetComponent<Player>();
            if (player)
            {
                player.StopMoving();
                StartCoroutine(PullPlayer(player));
                Singleton<SoundManagerCustom>.Instance.PlaySound(Singleton<SoundManagerCustom>.Instance.reachDoor);
            }
        }
    }
    
    private IEnumerator PullPlayer(Player player)
    {
        yield return new WaitForSeconds(0.75f);
        Rigidbody2D playerRb= player.rb2D;
        Singleton<SoundManagerCustom>.Instance.PlaySound(Singleton<SoundManagerCustom>.Instance.winLevel);
        if (playerRb != null)
        {
            playerRb.velocity = Vector2.zero;
            // Moves the body with MovePosition each frame until it is within 0.1 units. At
            // pullSpeed 10 it covers 10 units per second of frame time.
            while (Vector2.Distance(player.transform.position, transform.position) > 0.1f)
            {
                Vector2 direction = (transform.position - player.transform.position).normalized;
                playerRb.MovePosition(playerRb.position + direction * pullSpeed * Time.deltaTime);
                yield return null;
            }
            Singleton<GameController>.Instance.WinLevel();
            Debug.Log("Player has been pulled into the door!");
        }
    }
}

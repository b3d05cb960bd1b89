/*
 * Tracks the player's ammunition and fires a bullet toward the mouse on a left click unless the
 * game is None or Destroyed. Each change in the count is passed to Player.ScaleTo as a share of
 * the maximum. Spending the last bullet starts a three-second countdown that ends in
 * Player.TriggerExplosion. AddBullet cancels it, and it is reached when the player touches a
 * stopped bullet.
 */
using System.Collections;
using System.Collections.Generic;
using PELRAVAN;
using TMPro;
using UnityEngine;

public class Gun : MonoBehaviour
{
    private Player player;
    /// <summary>
    /// This is the denominator for scaling: 7 bullets give a percent of 1 and 0 bullets give 0.
    /// </summary>
    private const int MaxBulletAmount = 7;
    public int BulletAmount;
    public GameObject BulletPrefab;
    public Transform shootPoint;
    public Transform bulletRoot;

    public TextMeshProUGUI bulletAmountText;
    public TextMeshProUGUI countdownText;
    
    private Coroutine warningCoroutine;
    
    public void Start()
    {
        player = GetComponentInParent<Player>();
        BulletAmount = MaxBulletAmount;
        UpdateUI();
    }
    
    private void Update()
    {
        if (Singleton<GameController>.Instance.GameStates is GameStates.Destroyed or GameStates.None)
        {
            return;
        }
        
       
        if (Input.GetMouseButtonDown(0))
        {
            Shoot();
        }
        

    }
    private void Shoot()
    {
        // Because of this guard, RemoveBullet(1) from Shoot reaches zero only on the step from 1
        // to 0, so a single warning coroutine starts.
        if (BulletAmount <= 0)
        {
            Debug.Log("Not enought bullet!");
            return;
        }
        
        RemoveBullet(1);
        
        // ScreenToWorldPoint returns a z that depends on the camera, so z is flattened to 0 to aim
        // in the 2D plane.
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.z = 0f;

        var bulletObj = Instantiate(BulletPrefab, bulletRoot);
        bulletObj.transform.position = shootPoint.transform.position;
        bulletObj.GetComponent<Bullet>().StartMoving(mousePosition);
        Singleton<SoundManagerCustom>.Instance.PlaySound(Singleton<SoundManagerCustom>.Instance.shoot_1);
    }

    public void AddBullet(int amount)
    {
        // A warning runs only while the count is zero, so adding at zero cancels it and hides the
        // countdown.
        if (BulletAmount == 0)
        {
            if (warningCoroutine != null)
            {
                StopCoroutine(warningCoroutine);
            }
            countdownText.gameObject.SetActive(false);
        }
        
        BulletAmount += amount;
        UpdateUI();
    }
    
    public void RemoveBullet(int amount)
    {
        BulletAmount -= amount;
        
        // Reaching zero starts a 3 second countdown that kills the player unless a stone is
        // collected first or the level has ended.
        if (BulletAmount <= 0)
        {
            warningCoroutine = StartCoroutine(IEStartWarning());
        }
        
        UpdateUI();
    }

    public void UpdateUI()
    {
        // Multiplying by 1f forces float division: 3 bullets give 3/7, about 0.43.
        player.ScaleTo(BulletAmount * 1f / MaxBulletAmount);
    }

    IEnumerator IEStartWarning()
    {
        countdownText.gameObject.SetActive(true);
        var delay = new WaitForSeconds(1f);
        
        for (int i = 3; i >= 1; i--)
        {
            countdownText.text = i.ToString();
            yield return delay;
        }
        countdownText.gameObject.SetActive(false);
        
        // A level already won or lost is not ended a second time.
        if (Singleton<GameController>.Instance.GameStates == GameStates.Destroyed)
        {
            yield break;
        }
        player.TriggerExplosion();
        
        yield return null;
    }
}

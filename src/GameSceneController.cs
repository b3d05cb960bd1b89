/*
 * Starts a level scene by showing the stored level number and keeping the game in the None state
 * through a 3-2-1 countdown. After a further 0.5 s it initializes the player and room and switches
 * to Playing. When the stored level is past MaxLevel, it shows a completion message and sets
 * Destroyed, so no level runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PELRAVAN;
using TMPro;
using UnityEngine;

public class GameSceneController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelAmount;
    [SerializeField] private TextMeshProUGUI textCountdown;
    [SerializeField] private Player player;
    [SerializeField] private Room room;
    [SerializeField] private GameObject canvasNoti;
    private void Awake()
    {
        canvasNoti.SetActive(true);
        // None keeps Gun from reading clicks until the countdown ends.
        Singleton< GameController>.Instance.ChangeGameState(GameStates.None);
        var level = Singleton<DataManager>.Instance.LoadCurrentLevel();
        levelAmount.text = level.ToString();
        
        // With MaxLevel 3, a stored level of 4, saved after winning level 3, takes the else
        // branch.
        if (level <= Singleton<DataManager>.Instance.MaxLevel)
        {
            StartCoroutine(StartCountdown( onComplete: () =>
            {
                canvasNoti.SetActive(false);
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    player.Init();
                    room.Init();
                    Singleton<GameController>.Instance.ChangeGameState(GameStates.Playing);
                }); 
            }));
        }
        else
        {
            textCountdown.SetText("Congratulations! You have completed the game!");
            Singleton< GameController>.Instance.ChangeGameState(GameStates.Destroyed);
            Singleton<SoundManagerCustom>.Instance.PlaySound(Singleton<SoundManagerCustom>.Instance.winGame);
        }
    }
    

    IEnumerator StartCountdown(Action onComplete = null)
    {
        textCountdown.text = "3";
        Singleton<SoundManagerCustom>.Instance.PlaySound(Singleton<SoundManagerCustom>.Instance.ting);
        yield return new WaitForSeconds(1f);
        textCountdown.text = "2";
        Singleton<SoundManagerCustom>.Instance.PlaySound(Singleton<SoundManagerCustom>.Instance.ting);
        yield return new WaitForSeconds(1f);
        textCountdown.text = "1";
        Singleton<SoundManagerCustom>.Instance.PlaySound(Singleton<SoundManagerCustom>.Instance.ting);
        yield return new WaitForSeconds(1f);
        // onComplete runs three seconds after the start, just before the fourth tick sound.
        onComplete?.Invoke();
        Singleton<SoundManagerCustom>.Instance.PlaySound(Singleton<SoundManagerCustom>.Instance.ting);
        yield return null;
    }
}

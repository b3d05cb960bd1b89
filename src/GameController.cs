/*
 * Holds the current game state and raises OnDestroyed whenever that state is set to Destroyed.
 * WinLevel and LoseLevel both set Destroyed and reload the Game scene after 1.5 s, and a win first
 * saves the stored level plus one.
 */
using DG.Tweening;
using PELRAVAN;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : Singleton< GameController>
{
    [SerializeField] private GameStates gameStates = GameStates.Playing;
    public GameStates GameStates => gameStates;

    public System.Action OnDestroyed;
    public void ChangeGameState(GameStates gameState)
    {
        gameStates = gameState;
        // Listeners such as Room stop their work here. Setting Destroyed twice, as Door followed
        // by WinLevel does, invokes them twice.
        if (gameStates == GameStates.Destroyed)
        {
            OnDestroyed?.Invoke();
        }
    }

    public void WinLevel()
    {
        Singleton<DataManager>.Instance.SaveCurrentLevel(Singleton<DataManager>.Instance.LoadCurrentLevel() + 1);
        ChangeGameState(GameStates.Destroyed);
        DOVirtual.DelayedCall(1.5f, () =>
        {
            SceneManager.LoadScene("Game");
        });
    }
    
    public void LoseLevel()
    {
        ChangeGameState(GameStates.Destroyed);
        DOVirtual.DelayedCall(1.5f, () =>
        {
            SceneManager.LoadScene("Game");
        });
        Singleton<SoundManagerCustom>.Instance.PlaySound(Singleton<SoundManagerCustom>.Instance.loseLevel);
    }

}

/*
 * Rotates the level container on a timer. Init starts a loop that, every rotateTimeOffset seconds,
 * applies the next rotateList entry as a left or right turn, cycles through the list and
 * highlights the matching icon. OnEnable shows only the stored level's object and subscribes to
 * OnDestroyed, which stops the loop and any running turn. A turn is refused while the game is
 * Destroyed or while an earlier turn is still animating.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PELRAVAN;
using UnityEngine;
using UnityEngine.UI;

public class Room : MonoBehaviour
{
    public enum Rotate
    {
        LEFT_45,
        LEFT_96,
        RIGHT_45,
        RIGHT_96,
    }
    
    [SerializeField] private List<Rotate> rotateList;
    [SerializeField] private List<Image> iconRotate;
    [SerializeField] private List<GameObject> levels;
    [SerializeField] private List<ParticleSystem> particleSystems;
    
    [Header("Configs")]
    [SerializeField] private float rotateDuring;
    [SerializeField] private float rotateOffset;
    
    [SerializeField] private float rotateTimeOffset;
    private Coroutine rotateCoroutine;
    private Tween rotateTween;
    
    public void OnEnable()
    {
        SetupRoom();
        Singleton<GameController>.Instance.OnDestroyed += OnDestroyed;
    }

    private void OnDisable()
    {
        Singleton<GameController>.Instance.OnDestroyed -= OnDestroyed;
    }

    public void Init()
    {
        // The null check stops a second Init from starting a parallel loop.
        if (rotateCoroutine == null)
        {
            rotateCoroutine = StartCoroutine(IEStartRotateRoom());
        }
    }

    private void SetupRoom()
    {
        var level = Singleton<DataManager>.Instance.LoadCurrentLevel();

        for (int i = 0; i < levels.Count; i++)
        {
            // Level numbers are 1-based: stored level 2 activates levels[1] and hides every other
            // entry.
            levels[i].SetActive(i + 1== level);
        }
    }

    private void OnDestroyed()
    {
        StopCoroutineRotate();
    }
    
    public IEnumerator IEStartRotateRoom()
    {
        int index = 0;
        ShowIcon(index);

        // The wait comes before each turn, so the icon for an entry is lit a full interval before
        // that turn is applied.
        var delay = new WaitForSeconds(rotateTimeOffset);
        while (true)
        {
            // Get data
            yield return delay;
            var data = rotateList[index];
            switch (data)
            {
                case Rotate.LEFT_45:
                    OnButtonRotateLeftClick(45); 
                    break;
                case Rotate.RIGHT_45:
                    OnButtonRotateRightClick(45);
                    break;
                case Rotate.LEFT_96:
                    OnButtonRotateLeftClick(96);
                    break;
                case Rotate.RIGHT_96:
                    OnButtonRotateRightClick(96);
                    break;
            }
            index++;
            // With three entries, the index runs 0, 1, 2, 0 and so on. An empty rotateList throws
            // at the indexer above.
            index %= rotateList.Count;
            ShowIcon(index);
        }
    }

    private void ShowIcon(int index)
    {
        for (int i = 0; i < iconRotate.Count; i++)
        {
            iconRotate[i].color = new Color(1,1,1,0.1f);
        }
        // The index cycles over rotateList's count, so iconRotate needs at least that many
        // entries.
        iconRotate[index].color = new Color(1,1,1,1);
    }

    public void StopCoroutineRotate()
    {
        if (rotateCoroutine != null)
        {
            StopCoroutine(rotateCoroutine);
            rotateCoroutine = null;
        }

        if (rotateTween != null)
        {
            rotateTween.Kill();
        }
    }
    
    private void OnButtonRotateLeftClick(int rotateOffSet)
    {
        if (Singleton<GameController>.Instance.GameStates == GameStates.Destroyed)
        {
            Log.Debug("Game has been destroyed");
            return;
        }
        // Turns are relative to the z angle at the moment the tick fires: at 30, a left 45 targets
        // -15.
        var angle = transform.eulerAngles.z;
        RotateTo(angle - rotateOffSet);
    }
    
    private void OnButtonRotateRightClick(int rotateOffSet)
    {
         if (Singleton<GameController>.Instance.GameStates == GameStates.Destroyed)
        {
            Log.Debug("Game has been destroyed");
            return;
        }
        var angle = transform.eulerAngles.z;
        RotateTo(angle + rotateOffSet);
    }

    public void RotateTo(float degree)
    {
        // A tick that arrives mid-turn is dropped, not queued, and the loop still moves on to the
        // next entry.
        if (rotateTween != null)
        {
            Log.Debug("Đang xoay rồi, đừng xoay nữa!");
            return;
        }
        
        PlayParticle();
        var rotateTo = new Vector3(0, 0,degree);
        rotateTween = transform.DORotate(rotateTo, rotateDuring, RotateMode.FastBeyond360).OnComplete(()=>
        {
            // Clearing the tween here is what lets the next tick start a turn.
            rotateTween = null;
        });
    }

    private void PlayParticle()
    {
        for (int i = 0; i < particleSystems.Count; i++)
        {
            particleSystems[i].Play();
        }
    }
    
  
}

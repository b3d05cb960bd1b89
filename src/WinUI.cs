/*
 * Hides the player and door by scaling them to zero, then builds one DOTween sequence. In it the
 * player grows, jumps to the origin and shakes the camera, the door pops in, and the player jumps
 * into the door while shrinking. When that shrink ends, the player is hidden and the "Game" scene
 * loads.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class WinUI : MonoBehaviour
{
    [SerializeField] private Transform playerTransform;
    [SerializeField] private SpriteRenderer fireSpriteRenderer;
    [SerializeField] private Transform doorTransform;
    [Header("Configs")]
    [SerializeField] private Sprite[] fire;
    Sequence sequence;

    private void Start()
    {
        InitUI();
        // InitUI must run first so that the sequence's scale-ups start from zero.
        StartCoroutine(IEPlayAnimWin());
    }

    public void InitUI()
    {
        playerTransform.transform.localScale = Vector3.zero;
        doorTransform.transform.localScale = Vector3.zero;
    }

    IEnumerator IEPlayAnimWin()
    {
        playerTransform.gameObject.SetActive(true);
        doorTransform.gameObject.SetActive(true);
        sequence = DOTween.Sequence();
        sequence.Append(playerTransform.DOScale(Vector3.one, 0.25f));
        sequence.Append(playerTransform.DOJump(Vector3.zero, 7, 1, 1).OnComplete(() =>
        {
            ShakeCamera();
        }));
        sequence.AppendInterval(2);
        sequence.Append(doorTransform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack));
        sequence.AppendInterval(1);
        sequence.Append(playerTransform.DOJump(doorTransform.position, 3, 1, 1f).SetEase(Ease.InBack));
        // Join runs this shrink alongside the one-second jump into the door, so both finish
        // together.
        sequence.Join(playerTransform.DOScale(new Vector3(0.3f,0.3f),1).SetEase(Ease.InBack).OnComplete(() =>
        {
            playerTransform.gameObject.SetActive(false);
            EndAnimation();
        }));
        // The coroutine only builds the sequence and DOTween plays it, so it ends after one frame.
        yield return null;
    }

    void EndAnimation()
    {
            SceneManager.LoadScene("Game");
    }

    [ContextMenu("Shake Camera")]
    public void ShakeCamera()
    {
        if (Camera.main != null)
        {
            Camera.main.transform.DOShakePosition(duration: 1.5f, strength: 1.5f, vibrato: 10, randomness: 30f);
        }
    }
}

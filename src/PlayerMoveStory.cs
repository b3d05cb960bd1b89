/*
 * Plays a scripted intro. This object moves to the target over 2 s, then the camera shakes for 1.5
 * s before the first message appears. Meanwhile a coroutine waits 2 s, lifts the NPC to y 0.86 and
 * shows a second message.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PELRAVAN;
using TMPro;
using UnityEngine;
using Ease = DG.Tweening.Ease;

public class PlayerMoveStory : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] private TMP_Text txtNoti;
    [SerializeField] private Transform NPC;
    
    private Sequence sequence;

    // Start is called before the first frame update
    void Start()
    {
        MoveNPC();
    }
    
    public void MoveNPC()
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        transform.DOMove(target.position, 2f).OnComplete(() =>
        {
            Camera.main.transform.DOShakePosition(1.5f, 1.5f).OnComplete(() =>
            {
                txtNoti.text = $"What's going on?";
            });
            StartCoroutine(Delay());
        });
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(2);
        NPC.DOMoveY(0.86f, 0.5f).OnComplete(() =>
        {
            txtNoti.text = $"I have to find a way to escape";
        });
    }
}

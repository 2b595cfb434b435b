/*
 * Clicking the lever from within 5 units, when the pointer is not over UI, tilts it to 30 degrees
 * on local X over half a second and only then resets the challenge.
 */
using DG.Tweening;
using UnityEngine;

public class ChallengeResetLever : MonoBehaviour
{
    public GameObject lever;
    private void OnMouseDown()
    {
        if(GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        var distance = Vector3.Distance(this.transform.position, GameManager.instance.playerPrefab.transform.position);
        if (distance > 5.0f)
        {
            return;
        }

        lever.transform.DOLocalRotate(new Vector3(30, 0, 0), 0.5f).OnComplete(() =>
        {
            GameManager.instance.ResetChallenge();
        });
    }
}

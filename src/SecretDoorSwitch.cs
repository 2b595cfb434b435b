/*
 * A switch on a child of the door. Clicking it within 5 units of the player, while the pointer is
 * not over UI, opens the parent SecretDoor and slides the switch to local X moveXto over 0.5
 * seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class SecretDoorSwitch : MonoBehaviour {
    private GameManager gameManager;
    private SecretDoor secretDoor;
    public AudioClip openSound;
    public float moveXto = 0.25f;

    void Awake() {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        secretDoor = this.transform.parent.GetComponent<SecretDoor>();
    }

    void OnMouseDown() {
        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        // Once the door is marked open, further clicks return here, so Open runs only once.
        if (secretDoor.secretDoorData.isOpened) {
            return;
        }

        float distance = Vector3.Distance (this.transform.position, gameManager.playerPrefab.transform.position);
        if (distance > 5) {
            return;
        }

        secretDoor.secretDoorData.isOpened = true;
        secretDoor.Open();

        transform.DOLocalMove(new Vector3(moveXto, this.transform.localPosition.y, this.transform.localPosition.z), 0.5f);
    }
}

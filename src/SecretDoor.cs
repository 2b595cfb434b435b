/*
 * A clickable secret door that slides open by tweening its local Y position and keeps its open and
 * moving flags in a serializable struct. Open plays the sound and starts the tween.
 * SetToOpenedState jumps straight to the open height with no sound or tween. Clicking the door
 * itself only shows a hint, and only when the player is within 5 units.
 */
using DG.Tweening;
using UnityEngine;

public class SecretDoor : MonoBehaviour {
    public enum OpenDirection {
        VERTICAL,
        HORIZONTAL
    }

    public OpenDirection openDirection;

    [System.Serializable]
    public struct SecretDoorData {
        public bool isOpened;
        public bool isMoving;
    }

    public SecretDoorData secretDoorData;

    private GameManager gameManager;

    public AudioClip openSound;
    private AudioSource audioSource;
    public string clickText = "Something strange...";
    public float moveTime = 3.5f;

    void Awake() {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        audioSource = this.transform.GetComponent<AudioSource>();
    }

    public void PlayOpenSound() {
        audioSource.clip = openSound;
        audioSource.Play();
    }

    public void SetToOpenedState() {
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, 3.8f, this.transform.localPosition.z);

        secretDoorData.isOpened = true;
    }

    public void Open() {
        PlayOpenSound();

        secretDoorData.isMoving = true;
        secretDoorData.isOpened = true;

        if (openDirection == OpenDirection.HORIZONTAL) {
        } else {
            // SetRelative makes 3.8 an offset, so a door at local Y 0 ends at 3.8 and one at 1
            // ends at 4.8. isMoving is cleared only when the tween completes.
            transform.DOLocalMoveY(3.8f, moveTime).SetRelative().OnComplete(() => {
                secretDoorData.isMoving = false;
            });
        }
    }

    void OnMouseDown() {
        if (gameManager.IsPointerOverUIObject()) {
            return;
        }

        float distance = Vector3.Distance (this.transform.position, gameManager.playerPrefab.transform.position);
        if (distance > 5) {
            return;
        }

        // An empty clickText skips the hint. Otherwise the raw text goes to chat and its
        // translation under the Dynamic/ key prefix floats for 1.5 seconds.
        if (clickText != string.Empty) {
            gameManager.AddChatLine(clickText);
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/" + clickText), 1.5f);
        }
    }
}

/*
 * Shows a short text in chat and as floating text when a decoration is clicked, unless the pointer
 * is over UI or the player is more than 7 units away.
 */
using UnityEngine;

public class DecorationClick : MonoBehaviour
{
    private GameManager gameManager;

    public string description = "Nothing interesting...";
    public float showTimeInSeconds = 1.5f;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    /// <summary>
    /// Fires only when both the press and the release hit this collider.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        var distance = Vector3.Distance(this.transform.position, gameManager.playerPrefab.transform.position);

        if (distance > 7f)
        {
            return;
        }

        AudioManager.instance.DecorativeElementClick();


        // The description doubles as a localization key under DecorationClick/; when no such term
        // exists, the raw text is shown.
        I2.Loc.TermData termData = I2.Loc.LocalizationManager.GetTermData("DecorationClick/" + description);
        if (termData == null)
        {
            gameManager.AddChatLine(description);
            FloatingTextManager.instance.ShowText(description, showTimeInSeconds);
        }
        else
        {
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("DecorationClick/" + description));
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("DecorationClick/" + description), showTimeInSeconds);
        }
    }
}

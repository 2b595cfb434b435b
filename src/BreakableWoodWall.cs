/*
 * Keeps a wooden wall either intact or broken. Break switches it once, with particles and sound.
 * SetStateFromSave restores the broken look silently from saved data. Clicking an intact wall only
 * shows a message, so breaking must be started by other code.
 */
using UnityEngine;

public class BreakableWoodWall : MonoBehaviour
{
    public BreakableWoodWallData breakableWoodWallData;

    [Header("Decoration Objects")]
    public GameObject notBreakedGo;
    public GameObject breakedGo;
    public ParticleSystem breakParticle;
    public AudioSource audioSource;

    void Start()
    {
    }

    public void Break()
    {
        // This guard keeps Break to a single run, so a second call does not replay the particles
        // and sound on a wall that is already broken.
        if (breakableWoodWallData.isBreaked)
        {
            return;
        }
        breakableWoodWallData.isBreaked = true;
        breakParticle.Play();
        audioSource.Play();
        notBreakedGo.SetActive(false);
        breakedGo.SetActive(true);
    }

    public void SetStateFromSave(BreakableWoodWallData _breakableWoodWallDataFromSave)
    {
        breakableWoodWallData.isBreaked = _breakableWoodWallDataFromSave.isBreaked;

        // Only the broken case changes the objects; an unbroken save leaves the decorations as the
        // scene set them, and no effects play on load.
        if (breakableWoodWallData.isBreaked)
        {
            notBreakedGo.SetActive(false);
            breakedGo.SetActive(true);
        }
    }

    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }
        var distance = Vector3.Distance(this.transform.position, GameManager.instance.playerPrefab.transform.position);
        // Clicks from more than 5.5 units away are ignored.
        if (distance > 5.5f)
        {
            return;
        }

        if (!breakableWoodWallData.isBreaked)
        {
            GameManager.instance.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Made of ancient hardwood, weapons can't break it."));
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Made of ancient hardwood, weapons can't break it."), 1.5f);
        }
    }


    [System.Serializable]
    public struct BreakableWoodWallData
    {
        public bool isBreaked;
    }
}

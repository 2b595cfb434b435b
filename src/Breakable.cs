using UnityEngine;

public class Breakable : MonoBehaviour
{
	// Structs
	[System.Serializable]

	public struct BreakableData
	{
		public bool isOpened;
	}

	public BreakableData breakableData;
	public bool isRandom = true;
	public int dropLevel = 0; // 0 means current level
	public int goldAmount;
	private int generatedGoldAmount;

	private GameManager gameManager;
	private AudioSource breakSource;
	private GameObject intact;
	private GameObject broken;
	private BoxCollider boxCollider;

	private void Awake()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		intact = transform.Find("Intact").gameObject;
		broken = transform.Find("Broken").gameObject;
		boxCollider = GetComponent<BoxCollider>();
		breakSource = GetComponent<AudioSource>();
		breakableData.isOpened = false;
	}

    private int GetDropLevel()
    {
        if (dropLevel == 0) // level neighter set nor fixed
		{
            return gameManager.leftPlayerManager.stat.level; // check level of player 1
        }
        else // dropLevel set
		{
            return dropLevel;
        }
	}

	public void SetToBreaked()
	{
		breakableData.isOpened = true;
		boxCollider.enabled = false;
		intact.SetActive(false);
		broken.SetActive(true);
	}

	/// <summary>
	/// DoRandom 0 - 100. 
	/// Returns wether or not a coin will be generated.
	/// That means if a coin will drop or nothing will drop.
	/// </summary>
	/// <returns>The random chance.</returns>
	private bool IsDropSomething()
	{
		if (Random.Range(0, 100+1) >= 30)
			return true;
		else
			return false;
	}

	private void OnMouseDown()
	{
		if (gameManager.IsPointerOverUIObject())
			return;

		if (breakableData.isOpened == true)
			return;

		// not too far away
		float distance = Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position);
		if (distance > 5)
			return;

		// are we using random drops or forced drops?
		if (isRandom)
		{
			// check if there will be a drop at all
			if (IsDropSomething())
			{
				generatedGoldAmount = gameManager.itemManager.GetGoldForLevel(GetDropLevel());
			}
		}
		else
		{
			generatedGoldAmount = goldAmount;
		}

		// is it empty or a coin?
		if (generatedGoldAmount == 0)
		{
			gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Empty...", true, 0, true, false, null, null));
			FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Empty...", true, 0, true, false, null, null), 1.5f);
		}
		else
		{
			gameManager.inventoryManager.AddGold(generatedGoldAmount, 2f);
		}

		breakSource.Play();
		breakableData.isOpened = true;
		boxCollider.enabled = false;
		intact.SetActive(false);
		broken.SetActive(true);
	}
}

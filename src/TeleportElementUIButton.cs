/*
 * Wires a teleport list button to GameManager.TeleportToLevelButton. The listener reads levelId at
 * click time, so a levelId set after Start is still used.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeleportElementUIButton : MonoBehaviour
{
	private Button button;
	private GameManager gameManager;

	public string levelId;

	private void Awake()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		button = GetComponent<Button>();
	}

	public void Start()
	{
		button.onClick.AddListener(() => { gameManager.TeleportToLevelButton(levelId); });
	}
}

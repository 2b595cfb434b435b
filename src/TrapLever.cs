/*
 * A clickable lever that switches a list of death traps on and off and keeps its state in
 * trapLeverData. SetToActive and SetToInactive snap the lever and the traps without sound, while a
 * click in range animates the lever, plays a sound and posts a message.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TrapLever : MonoBehaviour
{
	[System.Serializable]
	public struct TrapLeverData
	{
		public bool isActive;
	}

	public TrapLeverData trapLeverData;
	public List<DeathTrap> deathTraps = new List<DeathTrap>();
	public GameObject trapGameObject;

	private GameManager gameManager;

	public GameObject lever;

	private void Awake()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// Awake only sets the flag to active; it does not call TurnOn on the traps.
		trapLeverData.isActive = true;
	}

	public void SetToActive()
	{
		trapLeverData.isActive = true;
		lever.transform.localEulerAngles = new Vector3(-30f, 0f, 0f);
		deathTraps.ForEach(item => item.TurnOn());
	}

	public void SetToInactive()
	{
		trapLeverData.isActive = false;
		lever.transform.localEulerAngles = new Vector3(30f, 0f, 0f);
		deathTraps.ForEach(item => item.TurnOff());
	}

	private void OnMouseDown()
	{
		// The lever ignores clicks over UI elements and clicks made while the player is more than
		// 5 units away.
		if (gameManager.IsPointerOverUIObject()) return;

		float distance = Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position);
		if (distance > 5) return;

		// Active means a lever angle of -30 with the traps on; inactive means 30 with the traps
		// off. The tween takes half a second, and an AudioSource must be on this object.
		if (trapLeverData.isActive)
		{
			trapLeverData.isActive = false;
			transform.GetComponent<AudioSource>().Play();
			lever.transform.DOLocalRotate(new Vector3(30f, 0f, 0f), .5f);
			deathTraps.ForEach(item => item.TurnOff());
			FloatingTextManager
				.instance
				.ShowText(
					"Something clicked.",
					1.5f);

			gameManager.AddChatLine("Something clicked.");
		}
		else
		{
			trapLeverData.isActive = true;
			transform.GetComponent<AudioSource>().Play();
			lever.transform.DOLocalRotate(new Vector3(-30f, 0f, 0f), .5f);
			deathTraps.ForEach(item => item.TurnOn());
			FloatingTextManager
				.instance
				.ShowText(
					"Something clicked.",
					1.5f);

			gameManager.AddChatLine("Something clicked.");
		}
	}
}

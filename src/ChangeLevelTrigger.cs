/*
 * Holds a level name and starting point name, empty until set.
 */
using UnityEngine;
using DG.Tweening;

public class ChangeLevelTrigger : MonoBehaviour
{
	public string levelName = string.Empty;
	public string startingPointName = string.Empty;
}

/*
 * Makes an artifact button show its description: Awake caches the GameManager found by name and
 * the Button, and Start adds a click listener that passes artifactId.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArtifactImage : MonoBehaviour
{
    public int artifactId;

    private GameManager gameManager;
    private Button button;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        button = GetComponent<Button>();
    }

    public void Start()
    {
        button.onClick.AddListener(delegate () { this.gameManager.ShowArtifactDescription(this.artifactId); });
    }
}

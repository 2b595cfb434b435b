/*
 * One found map in the journal's maps tab: SetText shows its name on the child "Text", and a tap
 * shows the map of level.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapsTabButtonUi : MonoBehaviour
{
    public string level;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => { GameManager.instance.ShowGameMap(level); });
    }

    public void SetText(string text)
    {
        transform.Find("Text").GetComponent<Text>().text = text;
    }
}

/*
 * One star of a rating row: a click reports its starAmount to the main menu manager, and Selected
 * lights this star when the chosen rating reaches it.
 */
using UnityEngine;

public class RateStar : MonoBehaviour
{
    public int starAmount;
    public GameObject starNotSelectedGo;
    public GameObject starSelectedGo;
    public MainMenuManager mainMenuManager;

    // Start is called before the first frame update
    void Start()
    {
        starSelectedGo.SetActive(false);
    }

    public void Clicked()
    {
        mainMenuManager.SelectStar(starAmount);
    }

    public void Selected(int _amount)
    {
        // Selecting 3 lights the stars whose amounts are 1 to 3.
        if (_amount >= starAmount)
        {
            starSelectedGo.SetActive(true);
        }
        else
        {
            starSelectedGo.SetActive(false);
        }
    }
}

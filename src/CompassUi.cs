/*
 * Tapping the compass opens the map for the active scene if that scene's name is in GameManager's
 * found maps; otherwise it shows an overlay saying the map has not been found yet.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CompassUi : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        if(GameManager.instance.foundMaps.Contains(SceneManager.GetActiveScene().name))
        {
            GameManager.instance.ShowGameMap(SceneManager.GetActiveScene().name);
        }
        else
        {
            GameManager.instance.ShowOverlayInfoWithBg("You haven't found the map of this level yet.");
        }
    }
}

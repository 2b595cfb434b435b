/*
 * Shows avatar1 on this object's Image component as soon as the object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarSelect : MonoBehaviour
{
    public Sprite avatar1;

    public Sprite avatar2;

    private void Awake()
    {
        base.transform.GetComponent<Image>().sprite = avatar1;
    }

    private void Update()
    {
    }
}

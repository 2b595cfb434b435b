/*
 * Shifts the dissolve texture by a random offset on Awake, so copies dissolve differently.
 */
using UnityEngine;

public class DissolveRandomPattern : MonoBehaviour
{
    private void Awake()
    {
        transform.GetComponent<Renderer>().material.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f, 10f), Random.Range(1f, 10f)));
    }
}

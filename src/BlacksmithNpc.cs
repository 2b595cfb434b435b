/*
 * Caches this object's AudioSource on load, then plays it when asked.
 */
using UnityEngine;

public class BlacksmithNpc : MonoBehaviour
{
    public AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void PlayAnvilHitSound()
    {
        source.Play();
    }
}

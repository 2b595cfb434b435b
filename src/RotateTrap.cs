/*
 * Component with an empty Start; it adds no behaviour.
 */
using UnityEngine;

public class RotateTrap : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
}

/*
 * Fades a renderer's dissolve shader from the first frame: each Update lowers "_DissolvePower" by
 * dissolveSpeed per second and stops once the value drops below -0.5.
 */
using UnityEngine;

public class DissolveOnSceneLoad : MonoBehaviour
{
    private float sliceAmount;
    private bool dissolve = false;
    public float dissolveSpeed = 0.1f;
    // Start is called before the first frame update
    void Start()
    {
        dissolve = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (dissolve)
        {
            sliceAmount -= Time.deltaTime * dissolveSpeed;
            // sliceAmount starts at 0, so the power starts at 0.65. With dissolveSpeed 0.1 it
            // passes -0.5 after about 14.7 seconds.
            transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 0.65f + Mathf.Sin(0.9f) * sliceAmount);

            if (GetComponent<Renderer>().material.GetFloat("_DissolvePower") < -0.5f)
            {
                dissolve = false;
            }
        }
    }
}

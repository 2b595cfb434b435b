/*
 * Raises the material's "_Amount" by m_fDestruktionSpeed per second and wraps it to 0 at 1.5, so
 * the effect loops; at the default speed one cycle takes 15 seconds.
 */
using UnityEngine;

public class Timed : MonoBehaviour
{
    public Material m_Mat;
    public float m_fTime;
    public float m_fDestruktionSpeed = 0.1f;

    // Start is called before the first frame update
    void Start()
    {
        m_Mat = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        m_fTime += (Time.deltaTime * m_fDestruktionSpeed);
        if (m_fTime >= 1.5f)
        {
            m_fTime = 0f;
        }

        m_Mat.SetFloat("_Amount", m_fTime);
    }
}

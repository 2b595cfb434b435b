/*
 * Fades the tint alpha of the object's renderer material in, holds it, then fades it out. The
 * fade-in takes 0.05s up to maxAlpha, the hold lasts 0.05s, and the fade-out takes 0.25s on its
 * own timer. Restart resets the timers and the tint so the effect can play again. Update stops
 * changing the material once 0.4s have elapsed.
 */
using UnityEngine;

public class BasicMeleeAttackEffect : MonoBehaviour
{

    private float delay;
    private float delayTime;
    private float maxAlpha;

    private float fadeInTime = 0.05f; //Time needed for full creation
    private float stayTime = 0.05f; // Time arrow is at full visibility
    private float fadeOutTime = 0.25f;  // Time the arrow needs to fade out

    public float timeElapsed;
    public float timeElapsedLast;
    public float percent;

    private Color myColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    private Renderer myRenderer;

    public void Awake()
    {

    }

    public void Restart()
    {

        // maxAlpha comes from myColor, so with the 0.5 alpha above the effect peaks at half
        // opacity. Restart uses myRenderer, which Start assigns, so it must run after Start.
        maxAlpha = myColor.a;
        myRenderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0.0f));

        timeElapsed = 0f;
        timeElapsedLast = 0f;
        percent = 0f;

    }

    public void Start()
    {

        myRenderer = transform.GetComponent<Renderer>();

        // fadeInTime is kept at 0.01 or more so the fade-in division never divides by zero.
        if (fadeInTime < 0.01)
        {
            fadeInTime = 0.01f;
        }
        percent = timeElapsed / fadeInTime * maxAlpha;

    }

    public void Update()
    {

        if (timeElapsed > 0.4f)
        {
            return;
        }

        // Alpha is first reset to 0 each frame, so it stays invisible between the end of the
        // fade-out at 0.35s and the 0.4s cutoff.
        myRenderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, 0.0f));

        delayTime += Time.deltaTime;

        if (delayTime > delay)
        {

            timeElapsed += Time.deltaTime;
            if (timeElapsed <= fadeInTime)
            {
                // Linear ramp: 0.025s into the fade with maxAlpha 0.5 gives 0.025 / 0.05 * 0.5 =
                // 0.25.
                percent = timeElapsed / fadeInTime * maxAlpha;
                myRenderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, percent));
            }


            if (timeElapsed > fadeInTime && timeElapsed < (fadeInTime + stayTime))
            {
                myRenderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, maxAlpha));
            }

            if (timeElapsed >= (fadeInTime + stayTime) && timeElapsed <= (fadeInTime + stayTime + fadeOutTime))
            {

                timeElapsedLast += Time.deltaTime;
                // timeElapsedLast counts only fade-out time, so alpha falls from maxAlpha to 0
                // over fadeOutTime and is clamped at 0.
                percent = maxAlpha - (timeElapsedLast / fadeOutTime) * maxAlpha;


                if (percent < 0f)
                {
                    percent = 0f;
                }

                myRenderer.material.SetColor("_TintColor", new Color(myColor.r, myColor.g, myColor.b, percent));
            }
        }

    }
}

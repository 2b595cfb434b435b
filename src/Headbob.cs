/*
 * Bobs the child camera up and down while the player's grid movement reports motion, scaling the
 * bob by input strength, and snaps the camera back to its midpoint height when movement stops.
 */
using UnityEngine;

public class Headbob : MonoBehaviour
{
    private GridMovement gridMovement;
    private GameObject mainCamera;
    
    private float timer = 0.0f;
    private float bobbingSpeed = 0.18f;
    private float bobbingAmount = 0.02f;
    /// <summary>
    /// The camera rests at local y 2.0, and the bob moves it at most 0.02 above or below that.
    /// </summary>
    private float midpoint = 2.0f;
    
    private void Awake()
    {
        // Depends on a scene object named PlayerPrefab with GridMovement and on a child named Main
        // Camera.
        gridMovement = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
        mainCamera = gameObject.transform.Find("Main Camera").gameObject;
    }

    void Update ()
    {
        float waveslice = 0.0f;
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        Vector3 cameraPosition = mainCamera.transform.localPosition;

        if (!gridMovement.IsMoving)
        {
            timer = 0.0f;
        }
        else
        {
            waveslice = Mathf.Sin(timer);
            // The timer advances a fixed 0.18 radians per frame, so bob speed follows frame rate;
            // it wraps at 2π to stay small.
            timer = timer + bobbingSpeed;
            if (timer > Mathf.PI * 2)
            {
                timer = timer - (Mathf.PI * 2);
            }
        }
        if (waveslice != 0)
        {
            float translateChange = waveslice * bobbingAmount;
            float totalAxes = Mathf.Abs(horizontal) + Mathf.Abs(vertical);
            // The input sum is clamped to 1, so diagonal input bobs no more than straight input,
            // and zero input leaves the camera at the midpoint.
            totalAxes = Mathf.Clamp(totalAxes, 0.0f, 1.0f);
            translateChange = totalAxes * translateChange;
            cameraPosition.y = midpoint + translateChange;
        }
        else
        {
            cameraPosition.y = midpoint;
        }

        mainCamera.transform.localPosition = cameraPosition;
    }
}

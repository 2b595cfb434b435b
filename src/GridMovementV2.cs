/*
 * Moves a player object one 6-unit grid cell at a time, or turns it 90 degrees, from the
 * W/S/A/D/Q/E keys or from a MakeMove code set elsewhere. Update starts a move coroutine only
 * while IsMoving is false, and each coroutine sets IsMoving before its first yield and clears it
 * at the end, so a new move is not started while one runs. FixedUpdate box-casts ahead and behind
 * against layermask and caches the results, which GoForward and GoBack read to refuse stepping
 * into a wall. CanMove separately raycasts for objects tagged "enemy". A refused move plays
 * CantMoveAnim, a short nudge toward the obstacle and back, while Facing (0–3) picks the world
 * axis of each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Kept as a single instance that survives scene loads.
/// </summary>
public class GridMovementV2 : MonoBehaviour
{
    /// <summary>
    /// Move codes: 1 forward, -1 back, 2 turn left, -2 turn right, 0 none. Each started move resets
    /// it to 0, but a move refused by CanMove during a level change leaves it set, so it is retried
    /// next frame.
    /// </summary>
    public int MakeMove = 0;
    /// <summary>
    /// True while a step, turn or bump coroutine runs; Update checks it before starting anything.
    /// </summary>
    public bool IsMoving = false;
    private Vector3 StartPosition;
    private Vector3 EndPosition;
    /// <summary>
    /// Lerp progress from 0 to 1, shared by all the coroutines; IsMoving keeps them from running
    /// together.
    /// </summary>
    private float t;
    private bool isLookingDown = false;
    private bool isLookRotationInChange = false;
    private GameObject mainCamera;
    static GridMovementV2 instance;
    protected GameManager gameManager;
    public GameObject enemy;

    /// <summary>
    /// Heading index. TurnRight adds 1 and TurnLeft subtracts 1, wrapping within 0–3. A forward
    /// step goes to -z for 0, -x for 1, +z for 2 and +x for 3.
    /// </summary>
    [SerializeField]
    private int Facing = 2;

    /// <summary>
    /// WalkSpeed / GridSize = 18 / 6 = 3, so t gains 3 per second and a step takes about a third of
    /// a second.
    /// </summary>
    private float WalkSpeed = 18f;

    /// <summary>
    /// t gains 3.5 per second, so a quarter turn takes about 0.29 seconds.
    /// </summary>
    private float TurnSpeed = 3.5f;

    private float GridSize = 6f;
    /// <summary>
    /// Distance of the bump nudge in CantMoveAnim.
    /// </summary>
    private float MoveToWallSize = 0.3f;
    private float lookSpeed = 3f;
    float m_Speed;
    private bool hitDetectForward;
    private bool hitDetectBack;
    private bool hitDetectLeft;
    private bool hitDetectRight;

    private Collider m_Collider;

    private RaycastHit hitForward;
    private RaycastHit hitBack;
    private RaycastHit hitLeft;
    private RaycastHit hitRight;

    private float m_MaxDistance = 4;
    public LayerMask layermask;

    /// <summary>
    /// Public so OnDrawGizmos draws the forward cast from the same origin FixedUpdate used.
    /// </summary>
    public Vector3 fromForward;

    /// <summary>
    /// Box of 4 x 2.4 x 4. The x and z sizes are equal, so the world-aligned box cast fits every
    /// facing.
    /// </summary>
    public Vector3 halfExtents = new Vector3(2 ,1.2f, 2);

    /// <summary>
    /// Only sets the index and does not rotate the transform, so the caller must keep it matching
    /// the actual rotation.
    /// </summary>
    public void SetFacing(int Facing)
    {
        this.Facing = Facing;
    }

    public int GetFacing()
    {
        return Facing;
    }

    private void Awake()
    {
        // A second copy destroys itself and returns before the lookups below run.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(transform.gameObject);
        }

        // Needs a child named "Main Camera" and a scene object named "GameManager" with a
        // GameManager component.
        mainCamera = gameObject.transform.Find("Main Camera").gameObject;
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    /// <summary>
    /// Refreshes the wall flags each physics step so the next GoForward or GoBack sees current
    /// results.
    /// </summary>
    private void FixedUpdate()
    {
        // The origin sits 2 units behind, so the swept box moves from covering the last 4 units
        // behind the player to covering the 4 units ahead.
        fromForward = transform.position - transform.forward * 2f;

        hitDetectForward = Physics
            .BoxCast(fromForward,
                halfExtents,
                transform.forward,
                out hitForward,
                Quaternion.identity,
                m_MaxDistance,
                layermask);

        if (hitDetectForward)
        {
            Debug.Log("Hit forward : " + hitForward.collider.name);
        }

        // Starts at the player, so the box reaches 6 units behind at its full 4-unit sweep.
        hitDetectBack = Physics
            .BoxCast(transform.position,
                halfExtents,
                -transform.forward,
                out hitBack,
                Quaternion.identity,
                m_MaxDistance,
                layermask);
        if (hitDetectBack)
        {
            Debug.Log("Hit hitDetectBack : " + hitBack.collider.name);
        }
    }

    /// <summary>
    /// Draws each cast's box at its hit distance, or at full distance on a miss: red for forward,
    /// green for back.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        if (hitDetectForward)
        {
            Gizmos.DrawRay(fromForward,
                transform.forward * hitForward.distance);
            Gizmos.DrawWireCube(fromForward + transform.forward *
                hitForward.distance,
                halfExtents * 2);
        }
        else
        {
            Gizmos.DrawRay(fromForward,
                transform.forward * m_MaxDistance);
            Gizmos.DrawWireCube(fromForward + transform.forward *
                m_MaxDistance,
                halfExtents * 2);
        }

        Gizmos.color = Color.green;

        if (hitDetectBack)
        {
            Gizmos.DrawRay(transform.position,
                -transform.forward * hitBack.distance);
            Gizmos.DrawWireCube(transform.position + -transform.forward *
                hitBack.distance,
                halfExtents * 2);
        }
        else
        {
            Gizmos.DrawRay(transform.position,
                -transform.forward * m_MaxDistance);
            Gizmos.DrawWireCube(transform.position + -transform.forward *
                m_MaxDistance,
                halfExtents * 2);
        }
    }

    public void Update()
    {
        // Stop any interactions if the game is over
        if (gameManager.isGameOver) return;

        // A started coroutine runs up to its first yield at once, so IsMoving is already true when
        // the next key is checked in the same frame.
        if (Input.GetKey(KeyCode.W))
        {
            if (!IsMoving)
            {
                StartCoroutine(GoForward());
            }
        }
        if (Input.GetKey(KeyCode.S))
        {
            if (!IsMoving)
            {
                StartCoroutine(GoBack());
            }
        }
        if (Input.GetKey(KeyCode.A))
        {
            if (!IsMoving)
            {
                StartCoroutine(StepLeft());
            }
        }
        if (Input.GetKey(KeyCode.D))
        {
            if (!IsMoving)
            {
                StartCoroutine(StepRight());
            }
        }
        if (Input.GetKey(KeyCode.Q))
        {
            if (!IsMoving)
            {
                StartCoroutine(TurnLeft());
            }
        }
        if (Input.GetKey(KeyCode.E))
        {
            if (!IsMoving)
            {
                StartCoroutine(TurnRight());
            }
        }
        // Same dispatch as the keys, for MakeMove codes set elsewhere.
        if (MakeMove == 1 && !IsMoving)
        {
            StartCoroutine(GoForward());
        }
        if (MakeMove == -1 && !IsMoving)
        {
            StartCoroutine(GoBack());
        }
        if (MakeMove == 2 && !IsMoving)
        {
            StartCoroutine(TurnLeft());
        }
        if (MakeMove == -2 && !IsMoving)
        {
            StartCoroutine(TurnRight());
        }
    }

    IEnumerator GoBack()
    {
        // The enemy check runs first, so god mode does not bypass it.
        if (!CanMove(-transform.forward))
        {
            yield break;
        }

        // God mode skips only the wall check from FixedUpdate's back cast.
        if (hitDetectBack && !gameManager.IsGodModeActive())
        {
            StartCoroutine(CantMoveAnim(-transform.forward));
            gameManager.audioManager.CantMoveSound();
            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        
        StartPosition = transform.position;
        // Reverses the forward table, e.g. Facing 2 moves -z by 6.
        if (Facing == 0)
        {
            EndPosition = transform.position -
            new Vector3(0f, 0f, -GridSize);
        }

        if (Facing == 1)
        {
            EndPosition = transform.position -
            new Vector3(-GridSize, 0f, 0f);
        }

        if (Facing == 2)
        {
            EndPosition = transform.position -
            new Vector3(0f, 0f, GridSize);
        }

        if (Facing == 3)
        {
            EndPosition = transform.position -
            new Vector3(GridSize, 0f, 0f);
        }
        // Vector3.Lerp clamps t, so the final frame lands exactly on EndPosition even when t
        // overshoots 1.
        t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * (WalkSpeed / GridSize);
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            // A zero-second wait resumes the coroutine on a later frame.
            yield return new WaitForSeconds(0);
        }
        IsMoving = false;
    }

    /// <summary>
    /// Returns false during a level change, or when anything tagged "enemy" lies within 4 units
    /// along direction. In the enemy case it also plays the bump.
    /// </summary>
    private bool CanMove(Vector3 direction)
    {
        if (gameManager.isLevelChangingInProgress)
            return false;

        // Takes no layer mask, so every collider on the ray is tested for the tag.
        foreach (RaycastHit hit in Physics.RaycastAll(transform.position, direction, 4f))
        {
            if (hit.collider.tag == "enemy")
            {
                StartCoroutine(CantMoveAnim(direction));
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Plays the animation that the player tried to go foward but couldn't and returns to starting position
    /// </summary>
    IEnumerator CantMoveAnim(Vector3 direction)
    {
        MakeMove = 0;
        IsMoving = true;

        StartPosition = transform.position;
        // Matches direction against the world axes and moves 0.3 toward it. For example,
        // Vector3.forward gives +z by 0.3.
        if (direction == Vector3.forward)
        {
            EndPosition = transform.position -
                new Vector3(0f, 0f, -MoveToWallSize);
        }
        if (direction == Vector3.right)
        {
            EndPosition = transform.position -
                new Vector3(-MoveToWallSize, 0f, 0f);
        }
        if (direction == Vector3.left)
        {
            EndPosition = transform.position -
                new Vector3(MoveToWallSize, 0f, 0f);
        }
        if (direction == Vector3.back)
        {
            EndPosition = transform.position -
                new Vector3(0f, 0f, MoveToWallSize);
        }
        t = 0f;
        while (t < 1f)
        {
            // 18 / 10 / 0.3 = 6 per second, so each half of the bump lasts about 1/6 second.
            t += Time.deltaTime * (WalkSpeed / 10f / MoveToWallSize);
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            yield return new WaitForSeconds(0);
        }
        // Second half: slides back from EndPosition to the starting point.
        t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * (WalkSpeed / 10f / MoveToWallSize);
            transform.position = Vector3.Lerp(EndPosition, StartPosition, t);
            yield return new WaitForSeconds(0);
        }
        IsMoving = false;
    }

    /// <summary>
    /// Enemy check, then wall check, then the step. A blocked step plays the bump and its sound.
    /// </summary>
    IEnumerator GoForward()
    {
        if (!CanMove(transform.forward))
        {
            yield break;
        }

        if (hitDetectForward && !gameManager.IsGodModeActive())
        {
            StartCoroutine(CantMoveAnim(transform.forward));
            gameManager.audioManager.CantMoveSound();
            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        
        StartPosition = transform.position;

        // Facing 2 gives pos - (0,0,-6), i.e. 6 units along +z.
        if (Facing == 0)
        {
            EndPosition = transform.position - new Vector3(0f, 0f, GridSize);
        }

        if (Facing == 1)
        {
            EndPosition = transform.position - new Vector3(GridSize, 0f, 0f);
        }

        if (Facing == 2)
        {
            EndPosition = transform.position - new Vector3(0f, 0f, -GridSize);
        }

        if (Facing == 3)
        {
            EndPosition = transform.position - new Vector3(-GridSize, 0f, 0f);
        }

        t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * (WalkSpeed / GridSize);
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            yield return new WaitForSeconds(0);
        }

        IsMoving = false;
    }

    /// <summary>
    /// Only the enemy raycast is checked here; no wall cast exists for sideways steps.
    /// </summary>
    IEnumerator StepRight()
    {
        if (!CanMove(transform.right))
        {
            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        StartPosition = transform.position;

        // Right of the heading: Facing 2 moves +x, Facing 3 moves -z.
        if (Facing == 0)
        {
            EndPosition = transform.position -
            new Vector3(GridSize, 0f, 0f);
        }

        if (Facing == 1)
        {
            EndPosition = transform.position -
            new Vector3(0f, 0f, -GridSize);
        }

        if (Facing == 2)
        {
            EndPosition = transform.position -
            new Vector3(-GridSize, 0f, 0f);
        }

        if (Facing == 3)
        {
            EndPosition = transform.position -
            new Vector3(0f, 0f, GridSize);
        }

        t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * (WalkSpeed / GridSize);
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            yield return new WaitForSeconds(0);
        }
        IsMoving = false;
    }

    /// <summary>
    /// Like StepRight with the opposite axis table and no wall check.
    /// </summary>
    IEnumerator StepLeft()
    {
        if (!CanMove(-transform.right))
        {
            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        StartPosition = transform.position;

        // Facing 0 moves +x; Facing 2 moves -x.
        if (Facing == 0)
        {
            EndPosition = transform.position -
                new Vector3(-GridSize, 0f, 0f);
        }

        if (Facing == 1)
        {
            EndPosition = transform.position -
            new Vector3(0f, 0f, GridSize);
        }

        if (Facing == 2)
        {
            EndPosition = transform.position -
            new Vector3(GridSize, 0f, 0f);
        }

        if (Facing == 3)
        {
            EndPosition = transform.position -
            new Vector3(0f, 0f, -GridSize);
        }
        t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * (WalkSpeed / GridSize);
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            yield return new WaitForSeconds(0);
        }
        IsMoving = false;
    }

    /// <summary>
    /// Plays the step sound and updates Facing before the rotation animates.
    /// </summary>
    IEnumerator TurnLeft()
    {
        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        Facing -= 1;
        if (Facing < 0)
        {
           Facing = 3;
        }
        Quaternion OldRotation = transform.rotation;
        // Rotate is used only to compute the target; the loop's first Slerp at t = 0 resets the
        // rotation to OldRotation.
        transform.Rotate(0f, -90f, 0f);
        Quaternion NewRotation = transform.rotation;
        t = 0f;
        while (t <= 1f)
        {
            transform.rotation = Quaternion.Slerp(OldRotation, NewRotation, t);
            yield return new WaitForSeconds(0);
            t += TurnSpeed * Time.deltaTime;
        }
        // The loop's last Slerp may stop short of t = 1, so the exact target is set here.
        transform.rotation = NewRotation;
        IsMoving = false;
    }

    /// <summary>
    /// Mirror of TurnLeft: Facing wraps from 3 to 0 and the rotation is +90 degrees about y.
    /// </summary>
    IEnumerator TurnRight()
    {
        gameManager.audioManager.StepSound();
   
        MakeMove = 0;
        IsMoving = true;
        Facing += 1;

        if (Facing > 3)
        {
            Facing = 0;
        }
        Quaternion OldRotation = transform.rotation;
        transform.Rotate(0f, 90f, 0f);
        Quaternion NewRotation = transform.rotation;
        t = 0f;
        while (t <= 1f)
        {
            transform.rotation = Quaternion.Slerp(OldRotation, NewRotation, t);
            yield return new WaitForSeconds(0);
            t += TurnSpeed * Time.deltaTime;
        }
        transform.rotation = NewRotation;
        IsMoving = false;
    }
}

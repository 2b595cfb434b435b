/*
 * Moves a first-person player around a square grid. Keyboard keys, on-screen buttons, LeanTouch
 * swipes and the MakeMove field all start coroutines that step one cell of GridSize units, turn 90
 * degrees, pitch the camera, or play a short bump when the way is blocked. Before each step,
 * CanMove raycasts in the move direction and sorts the hits by tag into blockers, ignored hits,
 * level exits and panel openers, and the enemiesIn*Collider counters can block a step a second
 * way. IsMoving and isLookRotationInChange act as locks so that one motion runs at a time, and
 * every coroutine uses the shared t field as its progress. After a full step, MoveCompleted
 * handles analytics, the hidden door hint, local teleports and rotate traps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class GridMovement : MonoBehaviour
{
    /// <summary>
    /// The four values run 0 to 3, like Facing, whose codes map a forward step to 0 = -z, 1 = -x, 2
    /// = +z and 3 = +x.
    /// </summary>
    public enum DirectionToFace { SOUTH, WEST, NORTH, EAST }

    /// <summary>
    /// Set by the first Awake; any later copy destroys its own object.
    /// </summary>
    static GridMovement instance;
    /// <summary>
    /// Heading code from 0 to 3, default 2, which matches yaw 0 (+z). Steps pick their world offset
    /// from this value while CanMove probes along the transform's vectors, so it must stay in step
    /// with the transform's yaw.
    /// </summary>
    [SerializeField] int Facing = 2;

    protected GameManager gameManager;

    /// <summary>
    /// These counts are written from outside. A nonzero value blocks a step in that direction and
    /// plays the bump instead. ClearColliders zeroes all four.
    /// </summary>
    public int enemiesInFrontCollider = 0;
    public int enemiesInBackCollider = 0;
    public int enemiesInLeftCollider = 0;
    public int enemiesInRightCollider = 0;
    public GameObject enemy;

    /// <summary>
    /// Request code polled by Update: 1 forward, -1 back, 2 turn left, -2 turn right. It is reset
    /// to 0 once a step, turn or bump starts.
    /// </summary>
    public int MakeMove = 0;
    /// <summary>
    /// Lock shared by steps, turns and the bump; new input and pitch changes are refused while it
    /// is true.
    /// </summary>
    public bool IsMoving;
    Vector3 StartPosition;
    Vector3 EndPosition;
    /// <summary>
    /// One progress value from 0 to 1 shared by every coroutine. Motions keep from overwriting each
    /// other only because the IsMoving and isLookRotationInChange locks allow one at a time.
    /// </summary>
    float t;
    float NormalWalkSpeed = 18f;
    float cinematicWalkSpeed = 3f;
    /// <summary>
    /// Steps advance t by WalkSpeed / GridSize per second: 18 / 6 = 3, so a 6-unit step takes about
    /// a third of a second.
    /// </summary>
    float WalkSpeed = 18f;
    /// <summary>
    /// Turns advance t by 3.5 per second, so a quarter turn takes about 0.29 s.
    /// </summary>
    float TurnSpeed = 3.5f;
    float GridSize = 6f;
    /// <summary>
    /// How far the bump moves toward a blocked cell before coming back.
    /// </summary>
    float MoveToWallSize = 0.3f;

    bool isLookingDown = false;
    bool isLookRotationInChange = false;
    /// <summary>
    /// Pitch changes advance t by 3 per second, so moving between 4 and 30 degrees takes about a
    /// third of a second.
    /// </summary>
    float lookSpeed = 3f;

    GameObject mainCamera;
    /// <summary>
    /// World position of the camera, taken in Awake; head bobbing uses its y as the resting height.
    /// </summary>
    Vector3 mainCameraDefaultPosition;
    Sequence bobSequence;


    //Invoke that method when player clicks on skill to interrup this skill.
    public void FinishMovingImmediately()
    {
        // A running step or bump loop exits at its next check of t < 1 without another lerp. A
        // turn loop runs once more at t = 1 and ends on its target. A step ended this way still
        // calls MoveCompleted.
        t = 1;
        IsMoving = false;
    }


    /// <summary>
    /// The handler is attached only while the component is enabled; OnDisable removes the same
    /// handler.
    /// </summary>
    protected virtual void OnEnable()
    {
        // Hook into the events we need
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    protected virtual void OnDisable()
    {
        // Unhook the events
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    public void OnFingerSwipe(LeanFinger finger)
    {
        // Ignore this finger?
        if (LeanTouch.GuiInUse == true) return;
        if (finger.StartedOverGui == true) return;

        var swipe = finger.SwipeDelta;

        // Each swipe is classed by its dominant axis: vertical when |y| > |x|, horizontal when |x|
        // > |y|. An exact diagonal does nothing. The look methods apply their own guards, so none
        // are checked here.
        if (swipe.y < -Mathf.Abs(swipe.x))
        {
            StartLookDown();
        }

        if (swipe.y > Mathf.Abs(swipe.x))
        {
            StartLookUp();
        }

        // A leftward swipe turns right by default, and turns left when isSwipeInverted is 1; the
        // rightward case below mirrors this.
        if (swipe.x < -Mathf.Abs(swipe.y))
        {
            if (IsMoving == false && isLookRotationInChange == false && !gameManager.isGameOver && !gameManager.isLevelChangingInProgress)
            {
                InterruptSkills();
                if (GameManager.instance.isSwipeInverted == 1)
                {
                    StartCoroutine(TurnLeft());
                }
                else
                {
                    StartCoroutine(TurnRight());
                }
            }
        }

        if (swipe.x > Mathf.Abs(swipe.y))
        {
            if (IsMoving == false && isLookRotationInChange == false && !gameManager.isGameOver && !gameManager.isLevelChangingInProgress)
            {
                InterruptSkills();
                if (GameManager.instance.isSwipeInverted == 1)
                {
                    StartCoroutine(TurnRight());
                }
                else
                {
                    StartCoroutine(TurnLeft());
                }
            }
        }
    }

    public void OnTriggerStay(Collider other)
    {
    }
    public void OnTriggerExit(Collider other)
    {
        if (other.tag == "enemy")
        {

        }
    }

    /// <summary>
    /// CanMove calls this before it hands off a level change.
    /// </summary>
    public void ClearColliders()
    {
        enemiesInFrontCollider = 0;
        enemiesInBackCollider = 0;
        enemiesInLeftCollider = 0;
        enemiesInRightCollider = 0;
    }

    public void OnTriggerEnter(Collider other)
    {
        
        // An active spike or rolling trap damages all players by the percentage the trap reports;
        // an inactive trap does nothing. DeathTrap is read without a null check, so every collider
        // with either tag needs that component.
        if(other.CompareTag("spikeTrap") || other.CompareTag("rollingTrap"))
        {
            if (other.GetComponent<DeathTrap>().deathTrapData.isActive)
            {
                gameManager.DamageAllPlayerForPercentage(other.GetComponent<DeathTrap>().GetDamagePercentage());
            }
        }
    }

    /// <summary>
    /// Only the code changes; the transform is not rotated, so the caller keeps the two in step.
    /// </summary>
    public void SetFacing(int Facing)
    {
        this.Facing = Facing;
    }
    public int GetFacing()
    {
        return Facing;
    }
    void Start()
    {

    }
    
    
    /// <summary>
    /// Singleton guard: a second instance destroys its object and returns before any lookups, while
    /// the survivor persists across scene loads. Awake then finds a child named "Main Camera" and
    /// an object named "GameManager", so both must exist when it runs.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(transform.gameObject);

        mainCamera = gameObject.transform.Find("Main Camera").gameObject;
        mainCameraDefaultPosition = mainCamera.transform.position;

        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }


    public void Update()
    {

        // All input is ignored after game over. GetKey is true every frame a key is held, so
        // holding a key repeats its action as soon as the last one finishes. A step, turn or bump
        // sets IsMoving before its first yield, so the later checks in the same frame skip, and
        // the order W, S, A, D, Q, E sets priority.
        if (!gameManager.isGameOver)
        {

            if (Input.GetKey(KeyCode.W) && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {
                InterruptSkills();
                StartCoroutine(GoForward());
            }

            if (Input.GetKey(KeyCode.S) && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {
                InterruptSkills();
                StartCoroutine(GoBack());
            }

            if (Input.GetKey(KeyCode.A) && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {
                InterruptSkills();
                StartCoroutine(StepLeft());
            }

            if (Input.GetKey(KeyCode.D) && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {
                InterruptSkills();
                StartCoroutine(StepRight());
            }

            if (Input.GetKey(KeyCode.Q) && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {
                InterruptSkills();
                StartCoroutine(TurnLeft());
            }

            if (Input.GetKey(KeyCode.E) && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {
                InterruptSkills();
                StartCoroutine(TurnRight());
            }

            // MakeMove requests do not call InterruptSkills, unlike keys, swipes and buttons.
            if (MakeMove == 1 && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {

                StartCoroutine(GoForward());
            }

            if (MakeMove == -1 && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {

                StartCoroutine(GoBack());
            }

            if (MakeMove == 2 && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {

                StartCoroutine(TurnLeft());
            }

            if (MakeMove == -2 && IsMoving == false && !isLookRotationInChange && !gameManager.isLevelChangingInProgress)
            {

                StartCoroutine(TurnRight());
            }

        }
    }

    /// <summary>
    /// Skills are interrupted before the game over and level change checks, so a press interrupts
    /// casting even when no turn follows. The other button methods follow the same pattern.
    /// </summary>
    public void ButtonLeft()
    {
        InterruptSkills();
        if (gameManager.isGameOver)
        {
            return;
        }

        if (gameManager.isLevelChangingInProgress)
        {
            return;
        }

        if (IsMoving == false && !isLookRotationInChange)
        {
            StartCoroutine(TurnLeft());
        }
    }
    public void ButtonRight()
    {
        InterruptSkills();
        if (gameManager.isGameOver)
        {
            return;
        }

        if (gameManager.isLevelChangingInProgress)
        {
            return;
        }

        if (IsMoving == false && !isLookRotationInChange)
        {
            StartCoroutine(TurnRight());
        }
    }

    //Interrupt them only if player is moving
    private void InterruptSkills()
    {

        // A side is interrupted only when it is casting and has a last used skill; its name is
        // passed as "left" or "right".
        if (gameManager.leftPlayerManager.isCasting &&  gameManager.leftPlayerManager.lastUsedSkill != null)
        {
            gameManager.leftPlayerManager.lastUsedSkill.InterruptedByMovement("left");
        }
        if (gameManager.rightPlayerManager.isCasting && gameManager.rightPlayerManager.lastUsedSkill != null)
        {
            gameManager.rightPlayerManager.lastUsedSkill.InterruptedByMovement("right");
        }
    }

    public void ButtonForward()
    {
        InterruptSkills();
        if (gameManager.isGameOver)
        {
            return;
        }

        if (gameManager.isLevelChangingInProgress)
        {
            return;
        }

        if (IsMoving == false && !isLookRotationInChange)
        {
            StartCoroutine(GoForward());
        }
    }
    public void ButtonBack()
    {
        InterruptSkills();
        if (gameManager.isGameOver)
        {
            return;
        }

        if (gameManager.isLevelChangingInProgress)
        {
            return;
        }

        if (IsMoving == false && !isLookRotationInChange)
        {
            StartCoroutine(GoBack());
        }
    }
    public void ButtonStepRight()
    {
        InterruptSkills();
        if (gameManager.isGameOver)
        {
            return;
        }

        if (gameManager.isLevelChangingInProgress)
        {
            return;
        }

        if (IsMoving == false && !isLookRotationInChange)
        {
            StartCoroutine(StepRight());
        }
    }
    public void ButtonStepLeft()
    {
        InterruptSkills();
        if (gameManager.isGameOver)
        {
            return;
        }

        if (gameManager.isLevelChangingInProgress)
        {
            return;
        }

        if (IsMoving == false && !isLookRotationInChange)
        {
            StartCoroutine(StepLeft());
        }
    }

    /// <summary>
    /// Refused after game over, when already looking down, or while a step, turn or pitch change
    /// runs. The lock is raised here, before the coroutine starts, so a second request in the same
    /// frame is refused.
    /// </summary>
    public void StartLookDown()
    {
        if (gameManager.isGameOver)
        {
            return;
        }
        if(isLookingDown)
        {
            return;
        }

        if (isLookRotationInChange == false && IsMoving == false)
        {
            isLookRotationInChange = true;
            StartCoroutine(LookDown());
        }
    }

    /// <summary>
    /// Mirror of StartLookDown; acts only while looking down.
    /// </summary>
    public void StartLookUp()
    {
        if (gameManager.isGameOver)
        {
            return;
        }

        if (!isLookingDown)
        {
            return;
        }
        if (isLookRotationInChange == false && IsMoving == false)
        {
            isLookRotationInChange = true;
            StartCoroutine(LookUp());
        }
    }

    /// <summary>
    /// Flips between the two pitches under the same locks, choosing the direction from
    /// isLookingDown.
    /// </summary>
    public void LookDownToggle()
    {
        if (gameManager.isGameOver)
        {
            return;
        }

        if (isLookRotationInChange == false && IsMoving == false)
        {
            isLookRotationInChange = true;
            if (isLookingDown)
            {
                StartCoroutine(LookUp());
            }
            else
            {
                StartCoroutine(LookDown());
            }
        }
    }

    /// <summary>
    /// Lerps the camera's local pitch from a fixed 4 degrees to 30, not from its current rotation.
    /// Quaternion.Lerp clamps t, so the last frame lands exactly on 30. The lock and isLookingDown
    /// change only after the loop ends.
    /// </summary>
    IEnumerator LookDown()
    {
        t = 0f;
        while (t < 1)
        {
            t += Time.deltaTime * lookSpeed;

            mainCamera.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(4f, 0f, 0f), Quaternion.Euler(30f, 0f, 0f), t);
            yield return new WaitForSeconds(0);
        }

        isLookRotationInChange = false;
        isLookingDown = true;
    }
    /// <summary>
    /// Reverse of LookDown, from 30 degrees back to 4.
    /// </summary>
    IEnumerator LookUp()
    {
        t = 0f;
        while (t < 1)
        {
            t += Time.deltaTime * lookSpeed;

            mainCamera.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(30f, 0f, 0f), Quaternion.Euler(4f, 0f, 0f), t);
            yield return new WaitForSeconds(0);
        }

        isLookRotationInChange = false;
        isLookingDown = false;
    }

    IEnumerator GoBack()
    {
        // CanMove already plays the sound and bump for the cases that have them, so this only
        // needs to stop.
        if (!CanMove(-transform.forward))
        {
            yield break;
        }

        // The back counter blocks even in god mode; only GoForward lets god mode pass its counter.
        if (enemiesInBackCollider != 0)
        {
            StartCoroutine(CantMoveAnim(-transform.forward));
            gameManager.audioManager.CantMoveSound();

            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        StartPosition = transform.position;
        // Back offsets are the negative of the forward ones. For example, Facing 2 (+z ahead) at z
        // = 12 ends at z = 6.
        if (Facing == 0)
        {
            EndPosition = transform.position - new Vector3(0, 0, -GridSize);
        }
        if (Facing == 1)
        {
            EndPosition = transform.position - new Vector3(-GridSize, 0, 0);
        }
        if (Facing == 2)
        {
            EndPosition = transform.position - new Vector3(0, 0, GridSize);
        }
        if (Facing == 3)
        {
            EndPosition = transform.position - new Vector3(GridSize, 0, 0);
        }
        // At default speeds the bob lasts 0.34 s and the step about 0.33 s.
        HeadBobbing();
        t = 0f;

        while (t < 1)
        {
            // A level change mid-step kills the bob and drops the lock. The player stays where
            // this frame left them, and MoveCompleted is skipped.
            if (gameManager.isLevelChangingInProgress)
            {
                ClearHeadBobbing();
                t = 1;
                IsMoving = false;
                yield break;
            }
            t += Time.deltaTime * (WalkSpeed / GridSize);
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            yield return new WaitForSeconds(0);
        }
        IsMoving = false;

        MoveCompleted();
    }
    /// <summary>
    /// Returns false during a level change. RaycastAll reaches 4 units, short of the 6-unit cell.
    /// Unity does not sort its hits by distance, so the first hit in the array with a deciding tag
    /// wins, not the nearest one.
    /// </summary>
    bool CanMove(Vector3 direction)
    {
        if (gameManager.isLevelChangingInProgress)
        {
            return false;
        }
        var hitInfos = Physics.RaycastAll(transform.position, direction, 4);

        foreach (var hit in hitInfos)
        {
            // Walls, doors and enemies block with sound and bump. In god mode they return true at
            // once, skipping any hits not yet checked.
            if (hit.collider.tag == "wall")
            {

                if (gameManager.IsGodModeActive())
                {
                    return true;
                }

                gameManager.audioManager.CantMoveSound();
                StartCoroutine(CantMoveAnim(direction));
                return false;
            }
            // A level exit clears the enemy counters and asks GameManager to change to the
            // trigger's level and starting point. It returns false, so no step runs.
            if(hit.collider.tag == "changeLevel")
            {
                ClearColliders();
                gameManager.LevelChangeFromPlayerMovement(hit.collider.GetComponent<ChangeLevelTrigger>().levelName, hit.collider.GetComponent<ChangeLevelTrigger>().startingPointName);

                return false;
            }
            // Spell particles, and below the Player tag, are skipped.
            if(hit.collider.tag == "spellParticle")
            {
                continue;
            }
            if (hit.collider.tag == "door")
            {

                if (gameManager.IsGodModeActive())
                {
                    return true;
                }

                gameManager.audioManager.CantMoveSound();
                StartCoroutine(CantMoveAnim(direction));
                return false;
            }
            // Unwalkable tiles block even in god mode.
            if (hit.collider.tag == "notWalkableTile")
            {
                gameManager.audioManager.CantMoveSound();
                StartCoroutine(CantMoveAnim(direction));
                return false;
            }
            // The blacksmith, and below the spike trap, block with no sound or bump. The calling
            // move exits before resetting MakeMove, so a pending request stays set and Update
            // tries again each frame.
            if(hit.collider.tag == "blacksmith")
            {
                return false;
            }
           
            // Teleports and daily dungeon exits open a panel but do not block. Scanning continues,
            // and the step can still run.
            if (hit.collider.tag == "teleport")
            {
                gameManager.OpenTeleportPanel();
            }
            else if(hit.collider.tag == "DailyDungeonCompletedTeleport")
            {
                DailyDungeonManagerUi.instance.OpenLevelCompletedPanel();
            }
            else if (hit.collider.tag == "Player")
            {
                continue;
            }
            else if (hit.collider.tag == "spikeTrap")
            {
                return false;
            }
            else if (hit.collider.tag == "enemy")
            {

                if (gameManager.IsGodModeActive())
                {
                    return true;
                }

                gameManager.audioManager.CantMoveSound();
                StartCoroutine(CantMoveAnim(direction));
                return false;
            }
        }

        // Reached when no deciding tag is hit, including when there are no hits at all.
        return true;
    }

    /// <summary>
    /// Moves 0.3 units toward the blocked side and back, holding the lock and resetting MakeMove.
    /// An endpoint is set only when the direction equals a world axis exactly: forward to +z, right
    /// to +x, left to -x, back to -z. Callers pass transform vectors, which match these only at
    /// exactly axis-aligned yaws.
    /// </summary>
    IEnumerator CantMoveAnim(Vector3 direction)
    {
        MakeMove = 0;
        IsMoving = true;
        StartPosition = transform.position;
        if (direction == Vector3.forward)
        {
            EndPosition = transform.position - new Vector3(0, 0, -MoveToWallSize);
        }
        if (direction == Vector3.right)
        {
            EndPosition = transform.position - new Vector3(-MoveToWallSize, 0, 0);
        }
        if (direction == Vector3.left)
        {
            EndPosition = transform.position - new Vector3(MoveToWallSize, 0, 0);
        }
        if (direction == Vector3.back)
        {
            EndPosition = transform.position - new Vector3(0, 0, MoveToWallSize);
        }

        t = 0f;
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                t = 1;
                IsMoving = false;
                yield break;
            }

            // WalkSpeed / 10 / MoveToWallSize = 18 / 10 / 0.3 = 6 per second, so each half takes
            // about 0.17 s.
            t += Time.deltaTime * ((WalkSpeed / 10 / MoveToWallSize));
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            yield return new WaitForSeconds(0);
        }
        // The second half runs the lerp in reverse, back onto StartPosition.
        t = 0;
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                t = 1;
                IsMoving = false;
                yield break;
            }

            t += Time.deltaTime * ((WalkSpeed / 10 / MoveToWallSize));

            transform.position = Vector3.Lerp(EndPosition, StartPosition, t);
            yield return new WaitForSeconds(0);
        }

        IsMoving = false;
        

    }

    /// <summary>
    /// Same flow as GoBack. Forward offsets per Facing: 0 to -z, 1 to -x, 2 to +z, 3 to +x.
    /// </summary>
    IEnumerator GoForward()
    {
        if (!CanMove(transform.forward))
        {
            yield break;
        }

        // Unlike the other three directions, god mode lets the player pass an occupied front
        // counter.
        if (enemiesInFrontCollider != 0 && !gameManager.IsGodModeActive())
        {
            StartCoroutine(CantMoveAnim(transform.forward));
            gameManager.audioManager.CantMoveSound();

            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        StartPosition = transform.position;
        if (Facing == 0)
        {
            EndPosition = transform.position - new Vector3(0, 0, GridSize);
        }
        if (Facing == 1)
        {
            EndPosition = transform.position - new Vector3(GridSize, 0, 0);
        }
        if (Facing == 2)
        {
            EndPosition = transform.position - new Vector3(0, 0, -GridSize);
        }
        if (Facing == 3)
        {
            EndPosition = transform.position - new Vector3(-GridSize, 0, 0);
        }
        t = 0f;
        HeadBobbing();
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                ClearHeadBobbing();
                t = 1;
                IsMoving = false;
                yield break;
            }

            t += Time.deltaTime * ((WalkSpeed / GridSize));
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            yield return new WaitForSeconds(0);
        }
        IsMoving = false;
        MoveCompleted();
    }
    /// <summary>
    /// A headMovement of 1 turns bobbing off. Otherwise the camera tweens once up and down on its
    /// world Y. The peak is a random 0.08 to 0.18 above the Awake height, and each half takes 0.17
    /// s.
    /// </summary>
    void HeadBobbing()
    {
        if(gameManager.headMovement == 1)
        {
            return;
        }


        bobSequence = DOTween.Sequence();
        var bobUp = mainCamera.transform.DOMoveY(mainCameraDefaultPosition.y + UnityEngine.Random.Range(0.08f, 0.18f), 0.17f).SetEase(Ease.InOutQuad);
        var bobDown = mainCamera.transform.DOMoveY(mainCameraDefaultPosition.y, 0.17f).SetEase(Ease.InOutQuad);
        bobSequence.Append(bobUp).Append(bobDown).SetLoops(1);
        bobSequence.Play();
    }
    /// <summary>
    /// Kill(true) completes the sequence before killing it, so the camera ends at rest height
    /// rather than mid-bob.
    /// </summary>
    void ClearHeadBobbing()
    {
        bobSequence.Kill(true);
    }

    /// <summary>
    /// Probes a 0.1-unit sphere at the player's position and returns the name of the first collider
    /// tagged Level2Funnel, or null if none is found.
    /// </summary>
    string GetLevel2Funnel()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 0.1f);
        foreach (Collider collider in colliders)
        {
            if (collider.CompareTag("Level2Funnel"))
            {
                return collider.gameObject.name;
            }
        }

        return null;
    }

    /// <summary>
    /// Runs only after a full step, not after turns, bumps or aborted steps. The teleport runs
    /// before the rotate trap check, so the trap check uses the teleport destination.
    /// </summary>
    void MoveCompleted()
    {

        // In the scene named level2, the funnel object's name under the player is sent as the
        // analytics step.
        if(SceneManager.GetActiveScene().name == "level2")
        {
            string funnelName = GetLevel2Funnel();

            if (funnelName != null)
            {
                Analytics.CustomEvent("Level2Funnel", new Dictionary<string, object>
                {
                    { "step", funnelName }
                });
            }
        }

        // With the detect hidden doors buff active, any unopened secret door within 3 units shows
        // a hint in chat and as floating text.
        if (gameManager.IsDetectHiddenDoorsBuffActive() && IsSecretNear())
        {
            gameManager.AddChatLine("You feel something...");
            FloatingTextManager.instance.ShowText("You feel something...", 1.5f);
        }

        // A teleport keeps the current height and copies the destination's x, z and rotation. It
        // then maps the destination's rounded yaw to Facing: 0 to 2, 90 to 3, 180 to 0, 270 to 1.
        // Any other yaw leaves Facing unchanged.
        LocalTeleport localTeleport = GetLocalTeleport();
        if (localTeleport != null && localTeleport.destination != null)
        {
            AudioManager.instance.PlayLocalTeleport();
            Vector3 destinationWithNoYChange = new Vector3(localTeleport.destination.transform.position.x, transform.position.y, localTeleport.destination.transform.position.z);
            transform.position = destinationWithNoYChange;

            transform.rotation = localTeleport.destination.transform.rotation;

            if (Math.Round(localTeleport.destination.transform.eulerAngles.y) == 0)
            {
                SetFacing(2);
            }
            if (Math.Round(localTeleport.destination.transform.eulerAngles.y) == 90)
            {
                SetFacing(3);
            }
            if (Math.Round(localTeleport.destination.transform.eulerAngles.y) == 180)
            {
                SetFacing(0);
            }
            if (Math.Round(localTeleport.destination.transform.eulerAngles.y) == 270)
            {
                SetFacing(1);
            }
        }

        // A rotate trap sets Facing to the opposite code, which is (Facing + 2) mod 4, so 1
        // becomes 3. It then turns the transform 180 degrees to match and refreshes the compass.
        RotateTrap rotateTrap = CheckRotateTrap();
        if (rotateTrap != null)
        {
            if(Facing == 0)
            {
                Facing = 2;
            }
            else if (Facing == 1)
            {
                Facing = 3;
            }
            else if (Facing == 2)
            {
                Facing = 0;
            }
            else if (Facing == 3)
            {
                Facing = 1;
            }
            transform.rotation *= Quaternion.Euler(0, 180, 0);

            FloatingTextManager.instance.ShowText("Something strange happened...", 2f);

            UpdateCompass();
        }

        GameManager.instance.SetCrashlyticsValues();
    }

    /// <summary>
    /// Uses the same 0.1-unit probe as GetLevel2Funnel, so only triggers that overlap the player's
    /// position are found.
    /// </summary>
    RotateTrap CheckRotateTrap()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 0.1f);
        foreach (Collider collider in colliders)
        {
            if (collider.CompareTag("rotateTrap"))
            {
                return collider.GetComponent<RotateTrap>();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the LocalTeleport of the first collider tagged localTeleport under the player, or
    /// null.
    /// </summary>
    LocalTeleport GetLocalTeleport()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 0.1f);
        foreach (Collider collider in colliders)
        {
            if (collider.CompareTag("localTeleport"))
            {
                return collider.GetComponent<LocalTeleport>();
            }
        }

        return null;
    }

    /// <summary>
    /// A wider 3-unit probe that checks every collider for an unopened SecretDoor component,
    /// whatever its tag.
    /// </summary>
    bool IsSecretNear()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, 3);
        foreach (Collider collider in colliders)
        {
            SecretDoor secretDoor = collider.gameObject.GetComponent<SecretDoor>();
            if (secretDoor != null && !secretDoor.secretDoorData.isOpened)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same flow as GoBack. Right offsets per Facing: 0 to -x, 1 to +z, 2 to +x, 3 to -z.
    /// </summary>
    IEnumerator StepRight()
    {
        if (!CanMove(transform.right))
        {
            yield break;
        }

        if (enemiesInRightCollider != 0)
        {
            StartCoroutine(CantMoveAnim(transform.right));
            gameManager.audioManager.CantMoveSound();

            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        StartPosition = transform.position;
        if (Facing == 0)
        {
            EndPosition = transform.position - new Vector3(GridSize, 0, 0);
        }
        if (Facing == 1)
        {
            EndPosition = transform.position - new Vector3(0, 0, -GridSize);
        }
        if (Facing == 2)
        {
            EndPosition = transform.position - new Vector3(-GridSize, 0, 0);
        }
        if (Facing == 3)
        {
            EndPosition = transform.position - new Vector3(0, 0, GridSize);
        }
        HeadBobbing();
        t = 0f;
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                ClearHeadBobbing();
                t = 1;
                IsMoving = false;
                yield break;
            }
            t += Time.deltaTime * ((WalkSpeed / GridSize ));
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            yield return new WaitForSeconds(0);
        }
        IsMoving = false;
        MoveCompleted();
    }
    /// <summary>
    /// Same flow as GoBack. Left offsets per Facing: 0 to +x, 1 to -z, 2 to -x, 3 to +z.
    /// </summary>
    IEnumerator StepLeft()
    {
        if (!CanMove(-transform.right))
        {
            yield break;
        }

        if (enemiesInLeftCollider != 0)
        {
            StartCoroutine(CantMoveAnim(-transform.right));
            gameManager.audioManager.CantMoveSound();

            yield break;
        }

        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        StartPosition = transform.position;
        if (Facing == 0)
        {
            EndPosition = transform.position - new Vector3(-GridSize, 0, 0);
        }
        if (Facing == 1)
        {
            EndPosition = transform.position - new Vector3(0, 0, GridSize);
        }
        if (Facing == 2)
        {
            EndPosition = transform.position - new Vector3(GridSize, 0, 0);
        }
        if (Facing == 3)
        {
            EndPosition = transform.position - new Vector3(0, 0, -GridSize);
        }
        HeadBobbing();
        t = 0f;
        while (t < 1)
        {
            if (gameManager.isLevelChangingInProgress)
            {
                ClearHeadBobbing();
                t = 1;
                IsMoving = false;
                yield break;
            }

            t += Time.deltaTime * ((WalkSpeed / GridSize));
            transform.position = Vector3.Lerp(StartPosition, EndPosition, t);
            yield return new WaitForSeconds(0);
        }
        IsMoving = false;
        MoveCompleted();
    }
    /// <summary>
    /// Turns skip CanMove and the enemy counters. Facing decreases and wraps from 0 to 3. The
    /// transform is rotated only to read the target; the first loop pass at t = 0 sets it back to
    /// the old rotation before the frame renders.
    /// </summary>
    IEnumerator TurnLeft()
    {
        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        Facing--;
        if (Facing < 0)
        {
            Facing = 3;
        }
        Quaternion OldRotation = transform.rotation;
        transform.Rotate(0, -90, 0);
        Quaternion NewRotation = transform.rotation;
        t = 0f;
        // The loop runs while t <= 1 and advances t after the yield. It then snaps to NewRotation
        // so no partial angle remains. The compass updates every frame of the turn.
        while (t <= 1)
        {
            transform.rotation = Quaternion.Slerp(OldRotation, NewRotation, t);
            UpdateCompass();

            yield return new WaitForSeconds(0);
            t = t + TurnSpeed * Time.deltaTime;
        }
        transform.rotation = NewRotation;
        IsMoving = false;
        UpdateCompass();
    }

    /// <summary>
    /// Mirror of TurnLeft: Facing increases and wraps from 3 to 0, and the yaw gains 90 degrees.
    /// </summary>
    IEnumerator TurnRight()
    {
        gameManager.audioManager.StepSound();

        MakeMove = 0;
        IsMoving = true;
        Facing++;
        if (Facing > 3)
        {
            Facing = 0;
        }
        Quaternion OldRotation = transform.rotation;
        transform.Rotate(0, 90, 0);
        Quaternion NewRotation = transform.rotation;
        t = 0f;
        while (t <= 1)
        {
            transform.rotation = Quaternion.Slerp(OldRotation, NewRotation, t);
            UpdateCompass();
            yield return new WaitForSeconds(0);
            t = t + TurnSpeed * Time.deltaTime;
        }
        transform.rotation = NewRotation;
        IsMoving = false;
        UpdateCompass();
    }

    /// <summary>
    /// Every heading change reaches the compass through this one GameManager call.
    /// </summary>
    void UpdateCompass()
    {
        gameManager.SetCompass();
    }
}

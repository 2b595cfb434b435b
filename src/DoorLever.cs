/*
 * Toggles a linked Door from a clickable lever. Each valid click sets doorLeverData.position,
 * animates the child named Lever, and calls Door.Close or Door.Open depending on the door's
 * isOpened flag. The first opening also spawns enemies at the listed points. Those enemies are
 * either set up with spawnedenemyData or, in daily dungeon mode, registered with a reward door
 * that opens after they die. Awake needs an object named GameManager, a child named Lever and a
 * Door on doorGameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using System.Linq;

public class DoorLever : MonoBehaviour
{
    public DoorLeverData doorLeverData;
    [System.Serializable]
    public struct DoorLeverData
    {
        /// <summary>
        /// 1 is the down pose, set when the lever opens the door, and 0 is the up pose, set when it
        /// closes it.
        /// </summary>
        public int position;
    }

    private GameManager gameManager;

    private GameObject lever;

    public GameObject doorGameObject;
    private Door door;

    public EnemyData spawnedenemyData;

    /// <summary>
    /// Limits SpawnEnemies to one run for each lever instance, even if the door is opened again.
    /// </summary>
    private bool isEnemiesSpawned;

    public bool showHearText = true;

    public List<Transform> spawnEnemyPoints = new List<Transform>();
    public List<GameObject> enemiesToSpawn = new List<GameObject>();
    /// <summary>
    /// Chooses between SetForDailyDungeon with reward-door registration and SetupAfterSpawn with
    /// spawnedenemyData.
    /// </summary>
    public bool isTheSpawnedEnemiesForDailyDungeon = true;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        lever = transform.Find("Lever").gameObject;
        door = doorGameObject.GetComponent<Door>();
    }

    /// <summary>
    /// Sets the pose instantly, without sound, without a tween and without touching the door.
    /// </summary>
    public void SetToDown()
    {
        doorLeverData.position = 1;
        lever.transform.localEulerAngles = new Vector3(-35, 0, 0);
    }

    public void SetToUp()
    {
        doorLeverData.position = 0;
        lever.transform.localEulerAngles = new Vector3(35, 0, 0);
    }

    void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject()) return;

        float distance = Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position);

        // The reach is 5 units, slightly shorter than the 5.5 units the door itself allows.
        if (distance > 5)
        {
            return;
        }

        // Clicks during the door's tween are ignored, so the lever and the door stay in step.
        if (door.doorData.isMoving)
        {
            return;
        }

        // The choice follows the door's isOpened flag rather than position, so the lever acts
        // correctly even if the door was opened some other way.
        if (door.doorData.isOpened)
        {
            doorLeverData.position = 0;
            transform.GetComponent<AudioSource>().Play();
            lever.transform.DOLocalRotate(new Vector3(35, 0, 0), 0.7f);
            door.Close();
            if (showHearText)
            {
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You hear the sound of a closing door."), 1.5f);
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You hear the sound of a closing door."));
            }
        }
        else
        {
            doorLeverData.position = 1;
            transform.GetComponent<AudioSource>().Play();
            lever.transform.DOLocalRotate(new Vector3(-35, 0, 0), 0.7f);
            door.Open();
            if (showHearText)
            {
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You hear the sound of an opening door."), 1.5f);
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You hear the sound of an opening door."));
            }
            // Only opening triggers spawning, and it runs after Open has started the tween.
            SpawnEnemies();
        }
    }

    private void SpawnEnemies()
    {
        if (isEnemiesSpawned)
        {
            return;
        }

        isEnemiesSpawned = true;

        // With no spawn points nothing spawns, but isEnemiesSpawned is already true, so later
        // openings will not try again.
        if (spawnEnemyPoints.Count != 0)
        {
            if(enemiesToSpawn.Count == 0)
            {
                // An empty prefab list is filled from the daily dungeon pool, and the filled list
                // is kept on this component.
                enemiesToSpawn.AddRange(GameManager.instance.enemiesForDailyDungeon);
            }

            Transform parent = GameObject.Find("Enemies").transform;

            List<BaseEnemy> enemies = new List<BaseEnemy>();

            foreach (Transform spawnPoint in spawnEnemyPoints)
            {
                // The integer Random.Range excludes its upper bound, so any index it returns is
                // valid; an empty list at this point makes the indexer throw.
                var enemy = Object.Instantiate(enemiesToSpawn[Random.Range(0,enemiesToSpawn.Count)], parent);
                // The agent is disabled while the enemy is moved so the new position is set
                // directly, and it is enabled again at the spawn point.
                enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                enemy.transform.position = spawnPoint.position;
                enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

                if (isTheSpawnedEnemiesForDailyDungeon)
                {
                    enemy.GetComponent<BaseEnemy>().SetForDailyDungeon();
                    enemies.Add(enemy.GetComponent<BaseEnemy>());
                }
                else
                {
                    enemy.GetComponent<BaseEnemy>().SetupAfterSpawn(spawnedenemyData);
                }
            }

            if(isTheSpawnedEnemiesForDailyDungeon)
            {
                // The reward door is found by name with the started route appended, for example
                // route 2 gives RewardDoorRoute2; it then waits for these enemies to die.
                GameObject.Find("RewardDoorRoute" + GameManager.instance.dailyDungeonManager.startedDungeonRoute).GetComponent<Door>().AddEnemies(enemies);
            }
        }
    }
}

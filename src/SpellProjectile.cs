using UnityEngine;

/*
 * Carries a spell's effect object: straight ahead in the party's facing (StartMove) or after a target
 * (StartMoveToGameObject). Each frame it checks the stretch it covers: an enemy it reaches is the target,
 * any other solid collider (wall, door, wooden wall) stops it as a wall. The skill is told what was reached.
 */
public class SpellProjectile : MonoBehaviour
{
    public string playerPosition;
    public Skill skill;
    public float speed = 10f;

    private bool isMoving;
    private GameObject target;
    private Vector3 direction;

    public void StartMove()
    {
        target = null;
        direction = GameManager.instance.playerPrefab.transform.forward;
        isMoving = true;
    }

    public void StartMoveToGameObject(GameObject target)
    {
        this.target = target;
        direction = GameManager.instance.playerPrefab.transform.forward;
        isMoving = true;
    }

    void Update()
    {
        if (!isMoving)
        {
            return;
        }

        float step = speed * Time.deltaTime;

        if (target != null)
        {
            // Aim at the enemy's body, not its feet
            Vector3 targetPosition = target.transform.position + new Vector3(0, 1f, 0);
            direction = (targetPosition - transform.position).normalized;

            if (Vector3.Distance(transform.position, targetPosition) <= step)
            {
                transform.position = targetPosition;
                ReachedTarget(target);
                return;
            }
        }

        RaycastHit[] hits = Physics.RaycastAll(transform.position, direction, step);
        Collider closestCollider = null;
        float closestDistance = step;

        foreach (RaycastHit hit in hits)
        {
            // The party's colliders, triggers that are not enemies and other spells are passed through
            if (hit.collider.transform.root == GameManager.instance.playerPrefab.transform.root)
            {
                continue;
            }
            if (!hit.collider.CompareTag("enemy") && (hit.collider.isTrigger || hit.collider.CompareTag("spellParticle")))
            {
                continue;
            }
            if (closestCollider == null || hit.distance < closestDistance)
            {
                closestCollider = hit.collider;
                closestDistance = hit.distance;
            }
        }

        if (closestCollider != null)
        {
            transform.position += direction * closestDistance;

            if (closestCollider.CompareTag("enemy"))
            {
                ReachedTarget(closestCollider.gameObject);
            }
            else
            {
                isMoving = false;
                skill.SpellReachedWall(closestCollider.gameObject, playerPosition);
            }
            return;
        }

        transform.position += direction * step;
    }

    private void ReachedTarget(GameObject impactObject)
    {
        isMoving = false;
        skill.SpellReachedTarget(impactObject, playerPosition);
    }
}

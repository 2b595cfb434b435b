using UnityEngine;

/// <summary>
/// EnemyCollisionCheck Script
/// </summary>
public class EnemyCollisionCheck : MonoBehaviour {

    private GridMovement gridMovement;

    public enum Direction
    {
        Front,
        Back,
        Left,
        Right
    }

    /// <summary>
    /// Which direction are we checking
    /// </summary>
    public Direction direction;

    /// <summary>
    /// Get the GridMovementScript on it's parent
    /// </summary>
	public void Awake () {
        gridMovement = transform.parent.GetComponent<GridMovement>();
    }

    public void OnTriggerStay(Collider other)
    {
        if(direction == Direction.Front)
        {
            
        }
    }

    /// <summary>
    /// Decrease the total number of enemies in the front, back, left, or right box collider
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerExit(Collider other)
    {
        if (other.tag == "enemy")
        {
            if (other.gameObject.GetComponent<BaseEnemy>().GetAttackType() ==  BaseEnemy.AttackType.TRAINING_DUMMY)
                return;

            if (direction == Direction.Front)
            {
                gridMovement.enemiesInFrontCollider--;
            }

            if (direction == Direction.Back)
            {
                gridMovement.enemiesInBackCollider--;
            }

            if (direction == Direction.Left)
            {
                gridMovement.enemiesInLeftCollider--;
            }

            if (direction == Direction.Right)
            {
                gridMovement.enemiesInRightCollider--;
            }            
        }
    }

    /// <summary>
    /// Increase the total number of enemies in the front, back, left, or right box collider
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "enemy")
        {
            if (other.gameObject.GetComponent<BaseEnemy>().GetAttackType() == BaseEnemy.AttackType.TRAINING_DUMMY)
                return;

            if (direction == Direction.Front)
            {
                gridMovement.enemiesInFrontCollider++;
            }

            if (direction == Direction.Back)
            {
                gridMovement.enemiesInBackCollider++;
            }

            if (direction == Direction.Left)
            {
                gridMovement.enemiesInLeftCollider++;
            }

            if (direction == Direction.Right)
            {
                gridMovement.enemiesInRightCollider++;
            }
        }
       
    }
}

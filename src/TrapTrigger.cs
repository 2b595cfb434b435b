/*
 * Fires its child projectile, hidden in Awake, when the player or an enemy enters this trigger.
 * Triggering again while the projectile flies replays the sound but leaves its position as it is.
 */
using UnityEngine;

public class TrapTrigger : MonoBehaviour
{
	private TrapProjectile projectile;

	public void Awake()
	{
		projectile = transform.Find("Projectile").gameObject.GetComponent<TrapProjectile>();
		projectile.gameObject.SetActive(false);
	}

	public void OnTriggerExit(Collider other)
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			projectile.StartMove();
		}

		if (other.tag == "enemy")
		{
			projectile.StartMove();
		}
	}
}

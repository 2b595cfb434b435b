/*
 * A trap projectile that flies straight along its forward axis once started. When it hits a wall
 * or the player, it resets to its starting position so the same object can be fired again. Enemies
 * it passes through take damage but do not stop it.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class TrapProjectile : MonoBehaviour
{
	public int baseDamage = 10;
	public float speed = 12f;
	public bool isHurtingEnemies = true;
	public bool isMoving;

	private Vector3 originalPosition;
	private GameObject hitParticle;
	private ParticleSystem hitParticleSystem;
	protected GameManager gameManager;
	private AudioSource audioSource;

	public void Awake()
	{
		originalPosition = transform.position;
		// Expects a sibling named ProjectileHit under the same parent, holding the ParticleSystem
		// used for the impact.
		hitParticle = transform.parent.Find("ProjectileHit").gameObject;
		hitParticleSystem = hitParticle.GetComponent<ParticleSystem>();
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		audioSource = transform.GetComponent<AudioSource>();
	}

	public void StartMove()
	{
		gameObject.SetActive(true);
		isMoving = true;
		audioSource.Play();
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (isMoving)
		{
			// Moves at speed units per second; at a speed of 12 and 60 frames per second, that is
			// 0.2 per frame.
			transform.position += transform.forward * Time.deltaTime * speed;
		}
	}

	private void Hit()
	{
		isMoving = false;
		hitParticle.transform.position = transform.position + transform.forward * 1;
		hitParticleSystem.Play();
		// Deactivating the object stops Update. The position reset that follows puts the
		// projectile back for the next StartMove.
		gameObject.SetActive(false);
		transform.position = originalPosition;
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "enemy" && isHurtingEnemies)
		{
			other.transform.GetComponent<BaseEnemy>().Hurt(
				baseDamage,
				null,
				true,
				false,
				true);
		}

		if (other.gameObject.tag == "wall")
		{
			Hit();
		}

		if (other.gameObject.tag == "Player")
		{
			Hit();

			gameManager.DamageAllPlayer(baseDamage);
		}
	}
}

/*
 * Runs a reusable enemy projectile. Awake records its resting local position and parent, finds the
 * sibling ProjectileHit effect and the GameManager, and then hides the projectile. StartMove
 * resets it and launches it in world space, and Update flies it forward while isMoving is set. A
 * wall or Player trigger calls Hit, which leaves the effect at the impact point and hides the
 * projectile again.
 */
using UnityEngine;

/// <summary>
/// For enemies that shoot projectiles
/// </summary>
public class EnemyProjectile : MonoBehaviour {

    public bool isMoving;

    private Vector3 originalPosition;
    private Transform originalParent;

    private GameObject hitParticle;
    private ParticleSystem hitParticleSystem;

    protected GameManager gameManager;
    private AudioSource audioSource;
    private AudioSource audioSourceOnHit;

    // Variable setters (Defined in the inspector)
    public float baseDamage = 10f;
    public float speed = 12f; // Projectile velocity
    public BaseEnemy enemy;

    /// <summary>
    /// Save the position of the projectile
    /// </summary>
	public void Awake () {

        originalPosition = transform.localPosition;
        originalParent = transform.parent;
        hitParticle = transform.parent.Find("ProjectileHit").gameObject;
        audioSourceOnHit = hitParticle.GetComponent<AudioSource>();
        hitParticleSystem = hitParticle.GetComponent<ParticleSystem>();

        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioSource = transform.GetComponent<AudioSource>();

        // The projectile starts hidden, and StartMove is the only method here that activates it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Detach the projectile gameObject from her parent so it can move solo
    /// </summary>
    public void StartMove()
    {
        gameObject.SetActive(false);
        // Reattaching first puts the projectile back on the launch point, because originalPosition
        // is local to that parent. After SetParent(null) it keeps its world pose and no longer
        // follows the enemy.
        transform.SetParent(originalParent);
        transform.localPosition = originalPosition;
        transform.eulerAngles = transform.parent.eulerAngles;        
        transform.SetParent(null);
        gameObject.SetActive(true);
        isMoving = true;
        audioSource.Play();
    }

    public void ParentDied()
    {
        hitParticleSystem.Stop();
        hitParticleSystem.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

	void Update ()
    {
        if (isMoving)
            transform.position += (transform.forward * Time.deltaTime * speed);
    }

    private void Hit()
    {
        isMoving = false;
        // The effect is placed one unit ahead along the flight direction and unparented, so it
        // stays at the impact point while the projectile is disabled.
        hitParticle.transform.position = transform.position + transform.forward * 1f;
        hitParticleSystem.Stop();
        hitParticle.transform.SetParent(null);
        hitParticle.SetActive(true);
        hitParticleSystem.Play();
        audioSourceOnHit.Play();
        gameObject.SetActive(false);
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "wall")
        {
            Hit();
        }

        if (other.gameObject.tag == "Player")
        {
            Hit();
            gameManager.DamageAllPlayer(baseDamage);

            if (enemy != null)
            {            
                // Random.Range(1, 101) returns 1 to 100. With a statusEffectChance of 40, the
                // rolls 1 to 39 call PerformSkill, which is 39 rolls out of 100.
                if (Random.Range(1, 101) < enemy.statusEffectChance && !enemy.IsSilenced())
                {
                    enemy.PerformSkill();
                }
            }
        }
    }
}

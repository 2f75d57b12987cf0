/*
 * Fires projectiles on a fixed schedule, checked once per physics step. Start sets the first shot
 * time from delay and caches the audio source, so it must run before FixedUpdate, which Unity
 * guarantees. When the current time passes nextShotTime, FixedUpdate spawns the prefab at the
 * spawn transform and gives it velocity along its up axis. It then flashes the muzzle, plays the
 * shot sound at a varied pitch, and schedules the next shot.
 */
using UnityEngine;

/// <summary>
/// Component for a cannon object.  Spawns given projectiles and gives them muzzle velocity.
/// </summary>
public class Cannon : MonoBehaviour
{
    [Tooltip("Projectile spawn position")]
	public Transform projectileSpawn;
	public GameObject projectilePrefab;
	public MuzzleFlash muzzleFlash;
    [Tooltip("Delay before shooting")]
    public float delay;

    public float timeBetweenShots = 0.5f;
    public float muzzleVelocity = 35f;

    private float nextShotTime;

    private AudioSource audioSource;

    // Use this for initialization
    void Start()
    {
        nextShotTime = Time.time + delay;
        audioSource = GetComponent<AudioSource>();
	}

    void FixedUpdate()
    {
        if (Time.time > nextShotTime)
        {
            GameObject projectile = Instantiate(projectilePrefab, projectileSpawn.position, projectileSpawn.rotation);

            // Projectiles fired while the first level pack in the list is loaded get the shared
            // ambient-imitation material and a white tint.
            if (GameController.instance.currentLevelPackId == GameController.instance.levelPacksList [0].id) {
				SpriteRenderer tempSpriteRenderer = projectile.GetComponent<SpriteRenderer> ();
				tempSpriteRenderer.material = GameController.instance.PlatformAmbientImitationMaterial;
				tempSpriteRenderer.color = Color.white;
			}

            // Parenting to the cannon means Unity destroys live projectiles together with the
            // cannon.
            projectile.transform.parent = transform;
            Rigidbody2D body = projectile.GetComponent<Rigidbody2D>();
            // With up (0,1) and muzzleVelocity 35, the velocity is (0,35) units per second.
            body.velocity = projectile.transform.up.normalized * muzzleVelocity;
            muzzleFlash.Activate();

            audioSource.pitch = Random.Range(0.9f, 1.1f);
            audioSource.Play();
            // The next shot is scheduled from the current time. Because the check only runs in
            // physics steps, the real gap rounds up to the next step.
            nextShotTime = Time.time + timeBetweenShots;
        }
    }
}

/*
 * Tracks the damage a barrel takes from ball hits and breaks it apart when its life runs out.
 * OnCollisionEnter sorts each ball hit into a fire hit, a light hit or a heavy hit, and sets the
 * sound's pitch and volume to match. The damage methods lower life and hand over to CheckState,
 * which either calls Explode or shakes the barrel, picks a hit clip and releases pallets at set
 * life thresholds, then plays the sound. Explode reads the collision stored by the last handled
 * hit, and the exploded flag makes every later hit do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioSource))]
public class Barrel : MonoBehaviour
{
    /*
     * Collisions
     */

    [Header("Children")] [SerializeField] private List<Rigidbody> children;
    [SerializeField] private Rigidbody palette1;
    [SerializeField] private Rigidbody palette2;

    [Header("Sound")] [SerializeField] private List<AudioClip> hitSounds;
    [SerializeField] private AudioClip explosionSound;

    [SerializeField] private GameObject beerPuddle;

    // Barrel can get hurt
    private int life = 9;
    /// <summary>
    /// Set when the barrel is created, so hits in its first 150 ms are ignored, the same as hits
    /// that come too soon after a counted one.
    /// </summary>
    private DateTime lastShot = DateTime.Now;
    
    // Child's layer
    private const int LAYER_DETRITUS = 15;
    
    // Get rekt
    private bool exploded = false;
    
    /// <summary>
    /// Kept so that Explode can push the ball that caused the final hit.
    /// </summary>
    private Collision collision;

    /*
     * Sound
     */

    private AudioSource player;
    /// <summary>
    /// Relative speed of the last non-fire ball hit, reused by CheckState to size the shake.
    /// </summary>
    private float magnitude;

    private void Start()
    {
        player = GetComponent<AudioSource>();
    }

    /*
     * On collision 
     */
    private void OnCollisionEnter(Collision collision)
    {
        // A barrel that has broken apart ignores every further collision.
        if (exploded) return;

        if (collision.rigidbody != null && collision.rigidbody.CompareTag("Ball"))
        {
            // A burning ball breaks the barrel at any speed, and loses its fire so that one fire
            // shot breaks only one barrel.
            if (collision.gameObject.GetComponent<Ball>().isOnFire)
            {
                Debug.Log("Fire in the hole");
                collision.gameObject.GetComponent<Ball>().isOnFire = false;
                this.collision = collision;
                life = 0;
                CheckState();
            }
            else if ((magnitude = collision.relativeVelocity.magnitude) > 5)
            {
                // Only hits faster than 5 reach this point, and a hit within 150 ms of the last
                // counted one is dropped, so one bounce that touches the barrel several times
                // costs life only once.
                if ((DateTime.Now - lastShot).TotalMilliseconds > 150)
                {
                    lastShot = DateTime.Now;
                    this.collision = collision;
                    player.pitch = UnityEngine.Random.Range(0.9f, 1.1f);

                    // Below 16, volume follows speed and pitch drops by 0.2; for example, speed 9
                    // gives volume 9/30 = 0.3 and pitch 0.7 to 0.9. At 16 or more the sound plays
                    // at full volume with pitch 1.1 to 1.3, and the hit costs 3 life instead of 1.
                    if (magnitude < 16)
                    {
                        player.volume = magnitude / 30;
                        player.pitch -= .2f;

                        InflictLowDamage();
                    }
                    else
                    {
                        player.pitch += .2f;
                        player.volume = 1;
                        InflictHighDamage();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Life starts at 9, so one heavy hit (9 to 6) frees the first pallet and two heavy hits (down
    /// to 3) free the second.
    /// </summary>
    private void CheckState()
    {
        if (exploded) return;
        
        if (life <= 0)
        {
            Explode();
            // The clip is set after Explode, so the explosion sound is the one the final Play
            // uses.
            player.clip = explosionSound;
            player.volume = 1;
        }
        else
        {
            // The shake angle is (0.045 × speed, clamped to 1..28) squared, so speed 10 gives
            // 0.45² ≈ 0.2 degrees and speed 28 gives 1.26² ≈ 1.59 degrees.
            LeanTween.rotateX(gameObject, Mathf.Pow(0.045f * Mathf.Clamp(magnitude, 1, 28), 2), 0.1f)
                .setEaseShake().setLoopPingPong(1);

            player.clip = hitSounds[UnityEngine.Random.Range(0, hitSounds.Count)];

            if (life <= 6)
            {
                palette1.gameObject.layer = LAYER_DETRITUS;
                palette1.isKinematic = false;
                palette1.GetComponent<MeshCollider>().enabled = true;
            }

            if (life <= 3)
            {
                palette2.gameObject.layer = LAYER_DETRITUS;
                palette2.isKinematic = false;
                palette2.GetComponent<MeshCollider>().enabled = true;
            }
        }

        player.Play();
    }

    public void InflictLowDamage()
    {
        life--;
        CheckState();
    }

    public void InflictHighDamage()
    {
        life -= 3;
        CheckState();
    }

    public void Explode()
    {
        life = 0;
        exploded = true;

        // Gives the hitting body the stored hit's relative velocity.
        collision.rigidbody.velocity = collision.relativeVelocity;
        
        // Turns off the barrel's own box so the freed pieces and the ball can move through its
        // space.
        GetComponent<BoxCollider>().enabled = false;

        // Each child piece becomes free physics debris on the detritus layer.
        foreach (var childRigidBody in children)
        {
            childRigidBody.gameObject.layer = LAYER_DETRITUS;
            childRigidBody.isKinematic = false;
            childRigidBody.GetComponent<MeshCollider>().enabled = true;
        }

        // The puddle is found by its child name, made visible, and grown to (0.2, 0.1, 0.2) over
        // one second.
        GameObject puddle = gameObject.transform.Find("Beer_Puddle").gameObject;
        puddle.GetComponent<MeshRenderer>().enabled = true;
        puddle.transform.LeanScale(new Vector3(.2f, .1f, .2f), 1f);

        // Listeners run only after the pieces have been released.
        onExploded.Invoke();
    }
    
    [Header("Events")]
    public UnityEvent onExploded = new UnityEvent();
}

/*
 * Grows a trigger sphere from radius 0.5 to 2.7 over two seconds, stunning each Player it touches,
 * then destroys itself.
 */
using UnityEngine;


public class BombExplosionBehavior : MonoBehaviour
{
    public float explosionStunTime;
    void Start()
    {
        // The two-second timer matches the tween, so the sphere is removed at full size.
        Invoke("ExplosionCoroutine", 2f);
        SphereCollider sphere = GetComponent<SphereCollider>();
        LeanTween.value(gameObject, 0.5f, 2.7f, 2).setOnUpdate((float val) => { sphere.radius = val; });
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            collider.gameObject.GetComponent<Player>().Stun(explosionStunTime);
        }
    }
    private void ExplosionCoroutine()
    {
        Destroy(gameObject);
    }
}

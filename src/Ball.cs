using UnityEngine;

/// <summary>
/// While a player carries it, the ball is kinematic and sits at the carrier's feet, facing the
/// carrier's way; the AI places players from that facing.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Ball : MonoBehaviour
{
    public bool isOnFire;
    public bool onPlayer;
    public GameObject player;

    [SerializeField] private float distanceToPlayer = 0.8f;
    [SerializeField] private float height = 0.25f;

    private void Update()
    {
        if (onPlayer && player != null)
        {
            FollowPlayer();
        }
    }

    public void FollowPlayer()
    {
        transform.SetPositionAndRotation(
            player.transform.position + player.transform.forward * distanceToPlayer + Vector3.up * height,
            player.transform.rotation);
    }

    public void Shoot(float norm, Vector3 direction)
    {
        onPlayer = false;
        player = null;
        GetComponent<Rigidbody>().velocity = direction * norm;
    }

    public void SetOnFire()
    {
        isOnFire = true;
    }

    public void ExtinguishFire()
    {
        isOnFire = false;
    }
}

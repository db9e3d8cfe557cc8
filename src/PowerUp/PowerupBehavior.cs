using UnityEngine;

namespace PowerUp
{
    /// <summary>
    /// Exemple d'implémentation de power up
    /// contient simplement récupération du power up avec délénclechement d'effet sur le joueur
    /// </summary>
    public class PowerupBehavior : MonoBehaviour
    {
        [SerializeField] public PowerUpType type;
        void Start()
        {
            LeanTween.rotateAround(this.gameObject, Vector3.up, 360, 2.5f).setLoopClamp();
        }
        
        private void OnTriggerEnter(Collider collider)
        {
            Player player = collider.gameObject.GetComponent<Player>();
            // The tag is tested before player is used. A pickup is only taken into an empty slot;
            // otherwise it stays in place.
            if (collider.gameObject.tag == "Player" && player.CurrentPowerUp == PowerUpType.Empty)
            {
                collider.GetComponent<audioPlayer>().playSound(5, false, 1f, 0f, 0f);

                player.TakePowerUp(type);
                // The spot is handed back to GameManager as a spawn point before the pickup is
                // destroyed.
                FindObjectOfType<GameManager>().AddSpawnPoint(gameObject.transform);
                Destroy(gameObject);
            }
        }
    }
}

using UnityEngine;

namespace Game
{
    /// <summary>
    /// A point of the tower where a respawning player comes back; the last one the player passed is current.
    /// </summary>
    public class PlayerRespawnPoint : MonoBehaviour
    {
        public static Vector3 CurrentRespawnPosition;

        protected void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                CurrentRespawnPosition = transform.position;
            }
        }
    }
}

/*
 * Owns the spawned character and trail instances and swaps them in place. A new character inherits
 * the old one's position and the current trail, and a new trail takes the old trail's parent.
 */
using UnityEngine;

namespace Game
{

	public class CharacterLoadout
    {
        public GameObject Character;
        public GameObject Trail;

        public CharacterLoadout()
        {
            
        }

        public void SwitchCharacter(GameObject character, Vector3? newPosition = null)
        {
            GameObject newCharacter = Object.Instantiate(character, (newPosition == null) ? Vector3.zero : newPosition.Value, Quaternion.identity);
            if (Character != null) {
                // Without an explicit position the new character takes over the old one's
                // position; with one, it stays where it was instantiated.
                if (newPosition == null) {
                    newCharacter.transform.position = Character.transform.position;
                }

                Object.Destroy(Character);
            }
            
            if (Trail != null) {
                // worldPositionStays false keeps the trail's local offset, now relative to the new
                // character.
                Trail.transform.SetParent(newCharacter.transform, false);
            }

            Character = newCharacter;
        }

        public void SwitchTrail(GameObject trail)
        {
            GameObject newTrail = Object.Instantiate(trail);
            if (Trail != null) {
                // The new trail takes the old trail's parent; with no old trail it is attached to
                // the character, and with neither it stays unparented.
                newTrail.transform.SetParent(Trail.transform.parent, false);
                Object.Destroy(Trail);
            } else if (Character != null) {
                newTrail.transform.SetParent(Character.transform, false);
            }

            Trail = newTrail;
        }

        public void Clear()
        {
            Object.Destroy(Character);
            Character = null;
            Object.Destroy(Trail);
            Trail = null;
        }
    }

}

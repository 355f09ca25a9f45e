/*
 * Builds a CharacterService, which spawns the equipped character and trail through a
 * CharacterLoadout. SpawnCharacter starts listening for equipment changes so that later swaps
 * replace the live objects. Stop detaches that listener and destroys both objects, so changes are
 * reflected only between a spawn and the next Stop.
 */
using System;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{

	public class CharacterSelectionServiceFactory : IServiceFactory<CharacterService>
    {
        public CharacterSelectionServiceFactory()
        {

        }

        public CharacterService Construct(IServiceLocator serviceLocator)
        {
            EquipmentService equipmentService = serviceLocator.Get<EquipmentService>();            
            return new CharacterService(equipmentService);
        }
    }

    public class CharacterService : IService
    {
        CharacterLoadout characterLoadout = new CharacterLoadout();

        EquipmentService equipmentService;
        
        public CharacterService(EquipmentService equipmentService)
        {
            this.equipmentService = equipmentService;            
        }

        public Player SpawnCharacter(Vector3 position)
        {
            // Listen for for any equipment switches
            equipmentService.EquipmentChangedEvent -= EquipmentChangedEvent;
            equipmentService.EquipmentChangedEvent += EquipmentChangedEvent;

            // Instantiate
            foreach (ItemConfig itemConfig in equipmentService.GetEquipment()) {                
                if (itemConfig.Category == CategoryType.CHARACTER) {                
                    characterLoadout.SwitchCharacter(itemConfig.ItemObject, position);
                } else if (itemConfig.Category == CategoryType.TRAIL) {
                    characterLoadout.SwitchTrail(itemConfig.ItemObject);
                }
            }
            // Returns the Player component of the last character placed by the loop.
            return characterLoadout.Character.GetComponent<Player>();
        }

        public void Stop()
        {
            equipmentService.EquipmentChangedEvent -= EquipmentChangedEvent;
            characterLoadout.Clear();
        }

        public void UnlockCharacter(string characterType)
        {
            // Unlock character
            PlayerPrefs.SetInt(characterType.Replace("car", string.Empty) + "buy", 1);
        }

        void EquipmentChangedEvent(InventoryItem itemData)
        {
            if (itemData.Config.Category == CategoryType.CHARACTER) {                
                // No position is passed, so the new character takes the current one's place.
                characterLoadout.SwitchCharacter(itemData.Config.ItemObject);                
            } else if (itemData.Config.Category == CategoryType.TRAIL) {
                characterLoadout.SwitchTrail(itemData.Config.ItemObject);
            }
        }

    }

}

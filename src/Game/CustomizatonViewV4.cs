/*
 * Builds a dressing screen with two scrollable lists, one for outfits and one for trails, and lets
 * the player preview and equip them on a shown Spine character. Awake pulls services from the
 * global service locator, spawns one entry per distinct item sprite, applies the equipped outfit
 * and trail without animation, and scrolls both lists to the equipped entries two frames later.
 * Clicking an entry equips the item through the equipment service, then swaps the character's
 * skeleton or the trail object and moves the highlight. The two lastEquippedOwned fields remember
 * the last owned picks, so the back button can restore them before it saves and sends a BackEvent.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;
using Logger = Sticky.Utils.Logger;

namespace Game{
	public class CustomizatonViewV4 : MonoBehaviour, ICommunicant {
		[SerializeField]
		UIElement facebookShareButtonElement;
		[SerializeField]
		Transform outfitsContentRoot;
		[SerializeField]
		Transform trailsContentRoot;
		[SerializeField]
		ScrollRect outfitsScrollRect;
		[SerializeField]
		ScrollRect trailsScrollRect;
		[SerializeField]
		GameObject itemPrefab;
		[SerializeField]
		GameObject lockSpriteGO;
		[SerializeField]
		Transform characterRoot;
		[SerializeField]
		SkeletonAnimation skeletonAnimation;
		[SerializeField]
		MeshRenderer skeletonMeshRenderer;
		[SerializeField]
		UIElement backButtonElement;
		[SerializeField]
		ParticleSystem poofFX;
		[SerializeField]
		float poofTimeSpan;
		
		ItemLibrary itemLibrary;
		InventoryService inventoryService;
		EquipmentService equipmentService;
        /// <summary>
        /// Instance of the current trail's customization-screen object parented under
        /// characterRoot; SetTrail destroys it and makes a new one each time.
        /// </summary>
        GameObject currentTrail;
		/// <summary>
		/// Set by RegisterCommunicationChannel, which must happen before the back button is
		/// pressed, because both back paths invoke it.
		/// </summary>
		IEventDispatcher communicationChannel;
		/// <summary>
		/// Revert target for the back button: SetOutfit updates it only when the inventory holds at
		/// least one of the item, so previewing an unowned outfit leaves it unchanged.
		/// </summary>
		ItemConfig lastEquippedOwnedOutfit;
		ItemConfig lastEquippedOwnedTrail;
        GlobalEvents globalEvents;
        /// <summary>
        /// Set while SetOutfit or SetTrail runs; OnItemClickedEvent ignores clicks while it is
        /// true, which matters for the outfit coroutine that spans several timed waits.
        /// </summary>
        bool isDressingUp;

		StickyButton facebookShareButton{get{
				return facebookShareButtonElement.Get<StickyButton>();}}
        StickyButton backButton{get{
				return backButtonElement.Get<StickyButton>();}}
        
		/// <summary>
		/// Entries in the order SpawnItems created them, one per sprite group; highlight and scroll
		/// lookups match them by ItemType.
		/// </summary>
		List<CustomizationViewItemEntryV4> outfits = new List<CustomizationViewItemEntryV4>();
		List<CustomizationViewItemEntryV4> trails = new List<CustomizationViewItemEntryV4>();
        
		#region MonoBehaviour
		protected void Awake()
		{
			itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
			inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
			equipmentService = GlobalServiceLocator.Instance.Get<EquipmentService>();
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
            
			SpawnItems(itemLibrary.GetCharacters(), outfits, outfitsContentRoot);
			SpawnItems(itemLibrary.GetTrails(), trails, trailsContentRoot);

			// Only the first equipped item of each category is used, here and everywhere else in
			// this view.
			var outfitItem = equipmentService.GetEquippedEquipment(CategoryType.CHARACTER)[0];
			// With isInit true, SetOutfit reaches no yield, so it finishes inside this call with
			// no animation, effect or sound.
			StartCoroutine(SetOutfit(outfitItem, true));
            
			var trail = equipmentService.GetEquippedEquipment(CategoryType.TRAIL)[0];
			SetTrail(trail);
            
			// Assigned after SetOutfit and SetTrail have run, overriding what they stored, so the
			// first baseline is whatever is equipped, owned or not.
			lastEquippedOwnedOutfit = outfitItem;
			lastEquippedOwnedTrail = trail;
            
			StartCoroutine(ScrollToSelection());

			backButton.onClick.AddListener(OnBackButtonClickedEvent);
			facebookShareButton.onClick.AddListener(OnFacebookShareButtonClickedEvent);

			facebookShareButton.gameObject.SetActive(false);
			
			lockSpriteGO.SetActive(false);
		}

		protected void Update(){}
		#endregion

		#region ICommunicant implementation
		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}
		#endregion

		#region UI Events
		void OnFacebookShareButtonClickedEvent()
		{
		}

		void OnBackButtonClickedEvent()
		{
			var currentEquippedCharacter = equipmentService.GetEquippedEquipment(CategoryType.CHARACTER)[0]; 
			var currentEquippedTrail = equipmentService.GetEquippedEquipment(CategoryType.TRAIL)[0];
			// Items are compared by ItemType. If either category differs from its remembered owned
			// item, both are passed to EquipItem, which returns early for the one already
			// equipped.
			if (lastEquippedOwnedOutfit.ItemType != currentEquippedCharacter.ItemType || lastEquippedOwnedTrail.ItemType != currentEquippedTrail.ItemType)
			{
				EquipItem(lastEquippedOwnedOutfit);
				EquipItem(lastEquippedOwnedTrail);
				equipmentService.Save();

				// Give it time to do the eject
				StartCoroutine(PerformDelayedBack());
			}
			else
			{
				equipmentService.Save();
				communicationChannel.Invoke(new BackEvent());	
			}
		}

		protected IEnumerator PerformDelayedBack(){
			// Fixed one-second delay before leaving; the coroutine runs on this MonoBehaviour, so
			// it does not fire if the object is disabled or destroyed first.
			yield return new WaitForSeconds(1f);
			communicationChannel.Invoke(new BackEvent());
		}
		#endregion

		/// <summary>
		/// Waits two frames before reading entry positions and content size, so the values read are
		/// those after the spawned entries have been laid out.
		/// </summary>
		protected IEnumerator ScrollToSelection()
		{
			yield return null;
			yield return null;

			ScrollToEquippedItem(equipmentService.GetEquippedEquipment(CategoryType.CHARACTER)[0], outfits, outfitsScrollRect);
			ScrollToEquippedItem(equipmentService.GetEquippedEquipment(CategoryType.TRAIL)[0], trails, trailsScrollRect);
		}

		void SpawnItems(ItemConfig[] itemConfigs, List<CustomizationViewItemEntryV4> itemList, Transform contentRoot)
		{
			//Make a dictionary that saves every item that has the same sprite under a list
			//Then we can check the logic: always show unlocked if there is one, show equipped, otherwise show first one in list
			var spriteItemDictionary = new Dictionary<Sprite, List<ItemConfig>>();
			foreach(var itemConfig in itemConfigs)
			{
				var sprite = itemConfig.ItemSprite;
				if(!spriteItemDictionary.ContainsKey(sprite))
				{
					 spriteItemDictionary.Add(sprite, new List<ItemConfig>{ itemConfig });
				}
				else
				{
					spriteItemDictionary[sprite].Add(itemConfig);
				}
			}

			// Entries come out in the dictionary's enumeration order, not strictly in itemConfigs
			// order. Example: three configs share one sprite, none is equipped, and only the
			// second is owned; the equipped loop finds nothing, the owned loop picks the second,
			// and that one entry is spawned.
			foreach(var itemConfigList in spriteItemDictionary)
			{
				//Is Equipped
				var isSpawned = false;
				foreach(var itemConfig in itemConfigList.Value)
				{
					if(equipmentService.IsEquipped(itemConfig.ItemType))
					{
						itemList.Add(SpawnItem(itemConfig, contentRoot));
						isSpawned = true;
						break;
					}
				}

				if(isSpawned){
					continue;
				}

				//Is Owned
				
				foreach(var itemConfig in itemConfigList.Value)
				{
					if(inventoryService.HasItemQuantity(itemConfig.ItemType, 1))
					{
						itemList.Add(SpawnItem(itemConfig, contentRoot));
						isSpawned = true;
						break;
					}
				}

				if(isSpawned){
					continue;
				}
				
				// Neither equipped nor owned: the first config added to the group, in itemConfigs
				// order, represents it.
				itemList.Add(SpawnItem(itemConfigList.Value[0],contentRoot));
				
			}
		}

		/// <summary>
		/// Owned and equipped flags are read once at spawn time, and the click event is routed back
		/// to OnItemClickedEvent.
		/// </summary>
		CustomizationViewItemEntryV4 SpawnItem(ItemConfig itemConfig, Transform contentRoot)
		{
			var go = Instantiate(itemPrefab, contentRoot);
			go.transform.Reset();
			var entry = go.GetComponent<CustomizationViewItemEntryV4>();

			var isOwned = inventoryService.HasItemQuantity(itemConfig.ItemType, 1);
			var isEquipped = equipmentService.IsEquipped(itemConfig.ItemType);
			entry.Initialize(itemConfig, isEquipped, isOwned);
			entry.ItemClickedEvent += OnItemClickedEvent;
            return entry;
		}

		void OnItemClickedEvent(CustomizationViewItemEntryV4 entry)
		{
            if (!isDressingUp)
            {
                // Looks the config up again from the entry's ItemType instead of keeping it on the
                // entry.
                EquipItem(itemLibrary.GetItemConfigByItemType(entry.ItemType));
            }
		}
		/// <summary>
		/// Exactly the entries whose ItemType matches are selected; every other entry in that
		/// category's list is deselected.
		/// </summary>
		void SetSelectedItemHighlight(CategoryType category, string itemType){
			var itemList = category == CategoryType.CHARACTER ? outfits : trails;
			foreach(var entry in itemList)
			{
				entry.SetSelected(entry.ItemType == itemType);
			}
		}
		void EquipItem(ItemConfig itemConfig)
		{
			// Equipping something already in the equipment does nothing, so clicking the current
			// item has no effect and no animation starts.
			if(equipmentService.GetEquipment().Any(x => x.ItemType == itemConfig.ItemType))
			{
				return;
			}

			// The equipment service is updated first; the visual swap and highlight follow.
			equipmentService.EquipItem(inventoryService.GetItemData(itemConfig.ItemType), false);

			// Any category other than CHARACTER is treated as a trail.
			if(itemConfig.Category == CategoryType.CHARACTER)
			{
				StartCoroutine(SetOutfit(itemConfig, false));
			}
			else
			{
				SetTrail(itemConfig);
			}
			SetSelectedItemHighlight(itemConfig.Category, itemConfig.ItemType);
		}
        /// <summary>
        /// When not initializing, the order is: DressUpIn and wait its length if that animation
        /// exists, start the poof effect, wait 0.15 s, swap the skeleton, play the cloth sound,
        /// wait poofTimeSpan, stop the poof, then DressUpOut and a looping Idle.
        /// </summary>
        IEnumerator SetOutfit(ItemConfig itemConfig, bool isInit)
        {
            isDressingUp = true;
            bool owned = inventoryService.GetItemQuantity(itemConfig.ItemType) > 0;
            // Only an owned outfit becomes the new revert target.
            lastEquippedOwnedOutfit = !owned ? lastEquippedOwnedOutfit : itemConfig;
            if (!isInit)
            {
                if (SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "DressUpIn"))
                {
                    yield return new WaitForSeconds(
                        SkeletonAnimationHelper.GetAnimationDuration(skeletonAnimation, "DressUpIn"));
                }
                poofFX.Play();
                yield return new WaitForSeconds(0.15f);
            }

            var targetAnimation = itemConfig.ItemCustomizationScreenObject.GetComponentInChildren<SkeletonAnimation>();
            var targetMeshRenderer = itemConfig.ItemCustomizationScreenObject.GetComponentInChildren<MeshRenderer>();

            // Copies the data asset and shared material from the item's prefab onto the single
            // shown skeleton rather than instantiating the prefab.
            skeletonAnimation.skeletonDataAsset = targetAnimation.skeletonDataAsset;
            skeletonMeshRenderer.material = targetMeshRenderer.sharedMaterial;

            // The atlases and data asset are reset so that Initialize(true) below rebuilds the
            // skeleton from the newly assigned asset. A missing asset is only logged; Initialize
            // still runs.
            if (skeletonAnimation.skeletonDataAsset != null)
            {
                foreach (var atlasAsset in skeletonAnimation.skeletonDataAsset.atlasAssets)
                {
                    if (atlasAsset != null)
                    {
                        atlasAsset.Reset();
                    }
                }
                skeletonAnimation.skeletonDataAsset.Reset();
            }
            else
            {
                Logger.LogError("[UI]", this, "Could not find skeletonDataAsset for skeleton animation " + itemConfig.ItemCustomizationScreenObject.name);
            }
            skeletonAnimation.Initialize(true);
            if (!isInit)
            {
                globalEvents.Invoke(new UIAudioEvent("CASANOVA_DRESSINGROOM_CLOTH"));
                
                yield return new WaitForSeconds(poofTimeSpan);
                poofFX.Stop();
                if (SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "DressUpOut"))
                {
                    yield return new WaitForSeconds(
                        SkeletonAnimationHelper.GetAnimationDuration(skeletonAnimation, "DressUpOut"));
                    // Idle and the room sound start only when DressUpOut exists.
                    SkeletonAnimationHelper.SetAnimation(skeletonAnimation, "Idle", true);
					globalEvents.Invoke(new UIAudioEvent("CASANOVA_DRESSINGROOM"));
                }

                
            }
            isDressingUp = false;
        }

        /// <summary>
        /// Runs synchronously, so isDressingUp is set and cleared within this call. The previous
        /// trail is destroyed, which Unity defers to the end of the frame, before the new one is
        /// created.
        /// </summary>
        void SetTrail(ItemConfig itemConfig)
		{
            isDressingUp = true;
            bool owned = inventoryService.GetItemQuantity(itemConfig.ItemType) > 0;
			lastEquippedOwnedTrail = !owned ? lastEquippedOwnedTrail : itemConfig;
			if(currentTrail != null)
			{
				Destroy(currentTrail);
			}
			currentTrail = Instantiate(itemConfig.ItemCustomizationScreenObject, characterRoot);
			currentTrail.transform.Reset();
            globalEvents.Invoke(new UIAudioEvent("CASANOVA_DRESSINGROOM"));
            globalEvents.Invoke(new UIAudioEvent("CASANOVA_DRESSINGROOM_CLOTH"));
            isDressingUp = false;
        }

		/// <summary>
		/// Example: content 1000, viewport 400, item at y -700 gives (700 - 200) / (1000 - 400) =
		/// 0.833, so the position is 0.167. An item at y -100 gives -0.167, which is clamped to 0,
		/// so the position is 1, the top.
		/// </summary>
		void ScrollToEquippedItem(ItemConfig equippedItem, List<CustomizationViewItemEntryV4> items, ScrollRect scrollRect)
		{
			CustomizationViewItemEntryV4 itemToScrollTo = null;
			foreach(var item in items)
			{
				if(item.ItemType == equippedItem.ItemType)
				{
					itemToScrollTo = item;
					break;
				}
			}

			if(itemToScrollTo == null)
			{
				Logger.LogError("[UI]", this, "Could not find equipped item! " + equippedItem.ItemType);
				return;
			}

			var contentHeight = scrollRect.content.sizeDelta.y;
			var scrollRectViewportHeight = GetRectTransformSize(scrollRect.transform as RectTransform).y;
			var itemYPosition = Mathf.Abs(itemToScrollTo.transform.localPosition.y);

			//Try to center in the middle of the items. Subtract viewport height so that it doesn't get out of bounds
			var normalizedY = Mathf.Clamp((itemYPosition - scrollRectViewportHeight * 0.5f) / (contentHeight - scrollRectViewportHeight), 0f, 1f);
			// Inverted because a ScrollRect's verticalNormalizedPosition of 1 is the top of the
			// content.
			scrollRect.verticalNormalizedPosition = 1f - normalizedY;

		}

		Vector2 GetRectTransformSize(RectTransform rt)
		{
			var corners = new Vector3[4];
			// GetLocalCorners fills bottom-left, top-left, top-right and bottom-right, so indices
			// 0 and 2 are opposite corners and their differences give the width and height.
			rt.GetLocalCorners(corners);

			return new Vector2()
			{
				x = Mathf.Abs(corners[0].x - corners[2].x),
				y = Mathf.Abs(corners[0].y - corners[2].y)
			};
		}
	}
	
}

/*
 * Base for reward claim dialogs. Awake first lets the subclass fill the image and amount through
 * SetItems, then hooks the OK button and the optional close-layer button to send a CloseEvent,
 * then plays one of three claim jingles chosen in the inspector. The glow transform spins every
 * frame.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public abstract class GameClaimDialog : MonoBehaviour, ICommunicant
	{
		[SerializeField]
		Transform glowTransform;
		[SerializeField]
		protected Image itemImage;
		[SerializeField]
		protected UIElement amountTextElement;
		[SerializeField]
		protected StickyButton closeLayerButton;
		[SerializeField]
		protected UIElement okButtonElement;
		[SerializeField]
		Music rewardMusic;

		/// <summary>
		/// Must be registered before OK or close is pressed, since Close invokes it.
		/// </summary>
		IEventDispatcher communicationChannel;

		public enum Music
		{
			Normal,
			Clap,
			Gachapon
		}

		[SerializeField]
		protected UIElementTextSetting amountText{get{
				return amountTextElement.Get<UIElementTextSetting>();}}
		
		StickyButton okButton{get{
				return okButtonElement.Get<StickyButton>();}}

		#region ICommunicant implementation
		public void RegisterCommunicationChannel (IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}
		#endregion

		#region MonoBehaviour
		protected void Awake ()
		{
			// Runs before the listeners are added and the music starts, so subclasses can prepare
			// their services here.
			SetItems ();
			if (closeLayerButton != null) {
				closeLayerButton.onClick.AddListener (Close);
			}
			okButton.onClick.AddListener (OnOKButtonClickedEvent);
			switch (rewardMusic) {
			case Music.Normal:
				GlobalServiceLocator.Instance.Get<MusicService>().PlayGiftClaimed();
				break;
			case Music.Clap:
				GlobalServiceLocator.Instance.Get<MusicService>().PlayGiftClaimedClap();
				break;
			case Music.Gachapon:
				GlobalServiceLocator.Instance.Get<MusicService>().PlayGiftClaimedGachapon();
				break;
			}
		}

		protected void Update ()
		{
			// 10 degrees per second using unscaled time, so the glow keeps turning while the game
			// is paused.
			glowTransform.Rotate (new Vector3 (0, 0, 10 * Time.unscaledDeltaTime));
		}
		#endregion

		#region UI Events
		protected void OnOKButtonClickedEvent ()
		{
			Close ();
		}
		#endregion

		protected void Close ()
		{
			communicationChannel.Invoke (new CloseEvent ());
		}

		protected abstract void SetItems ();
	}
}

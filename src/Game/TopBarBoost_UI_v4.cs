/*
 * Controls the boost top bar. Awake builds one row per boost available for the level and hooks the
 * toggle and events. Opening the bar through the toggle, a boost activation or refresh, or an
 * OpenBoostBarEvent shows it for showTime seconds, and a player jump hides it. Each show restarts
 * the pending hide, and the animator bool and toggle are kept in step.
 */
namespace Game
{
	using Sticky.Utils;
	using Sticky.Utils.Services;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// An empty marker event; publishing it through GlobalEvents opens the bar for showTime.
	/// </summary>
	public class OpenBoostBarEvent :IEvent {}

	public class TopBarBoostUIV4 : MonoBehaviour
	{

		private StickyToggle boostToggle { get { return boostToggleElement.Get<StickyToggle>(); } }

		[SerializeField]
		private bool showAtStart;

		[SerializeField]
		private float showTime = 2f;

		[SerializeField] 
		private UIElement boostToggleElement;

		[SerializeField] 
		private GameObject boostItemPrefab;

		[SerializeField]
		private RectTransform listRoot;

		[SerializeField]
		private Animator transition;

		private GlobalEvents globalEvents;

		private BoostService boostService;

		private Coroutine coroutine;
		private bool currentToggleState;

		private int showBoostHash = Animator.StringToHash("showBoost");

		private Player player;

		// MonoBehaviour
		protected void Awake()
		{
			globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
			globalEvents.Subscribe<OpenBoostBarEvent>(OnOpenBoostBarEvent);

			boostService = GlobalServiceLocator.Instance.Get<BoostService>();
			boostService.BoostActivatedEvent += OnBoostActivatedEvent;
			boostService.BoostRefreshedEvent += OnBoostActivatedEvent;
			// The rows are built once here and are not rebuilt if the available boosts change
			// later.
			foreach(BoostItemData boostItemData in boostService.GetAvailableBoostsForLevelFromInventory()) {
				GameObject boostItemView = Instantiate(boostItemPrefab, listRoot);
				boostItemView.transform.Reset();
				boostItemView.GetComponent<BoostItemViewUIV4>().Initialize(boostItemData);
			}

			boostToggle.onValueChanged.AddListener(OnBoostToggled);
			// Records the initial toggle value so OnBoostToggled can ignore calls that do not
			// change it.
			currentToggleState = boostToggle.isOn;
		}

		protected void Start()
		{
			if (showAtStart) {
				ShowBoostTopBar(showTime);
			}
		}

		protected void Update()
		{
			// The player can appear after this UI, so it is picked up on the first frame it
			// exists. Removing the handler before adding it avoids a double subscription.
			if (Player.PlayerInstance != null && player == null) {
				player = Player.PlayerInstance;
				player.PlayerJumpedEvent -= OnPlayerJumpedEvent;
				player.PlayerJumpedEvent += OnPlayerJumpedEvent;
			}
		}

		protected void OnDestroy()
		{
			if (player != null) {
				player.PlayerJumpedEvent -= OnPlayerJumpedEvent;
			}

			boostService.BoostRefreshedEvent -= OnBoostActivatedEvent;
			boostService.BoostActivatedEvent -= OnBoostActivatedEvent;

			globalEvents.Unsubscribe<OpenBoostBarEvent>(OnOpenBoostBarEvent);
			StopTopBarCoroutine();
		}

		private void OnOpenBoostBarEvent(OpenBoostBarEvent openBoostBarEvent)
		{
			ShowBoostTopBar(showTime);
		}

		private void OnBoostToggled(bool isOn)
		{
			if (currentToggleState == isOn) {
				return;
			}
			currentToggleState = isOn;
			if (currentToggleState) {
				ShowBoostTopBar(showTime);
			} else {
				HideBoostTopBar();
			}
		}

		private void OnPlayerJumpedEvent()
		{
			HideBoostTopBar();
		}

		private void OnBoostActivatedEvent(BoostType type, float duration)
		{
			ShowBoostTopBar(showTime);
		}

		private void ShowBoostTopBar(float duration)
		{
			// The plain overload stops any pending hide before a new one starts. For example, with
			// showTime 2, a second activation 1.5 s after the first keeps the bar open until 3.5
			// s.
			ShowBoostTopBar();
			coroutine = StartCoroutine(ImplShowBoostTopBar(duration));
		} 

		private IEnumerator ImplShowBoostTopBar(float duration) 
		{
			yield return new WaitForSeconds(duration);
			HideBoostTopBar();
		}

		private void ShowBoostTopBar()
		{
			StopTopBarCoroutine ();
			transition.SetBool(showBoostHash, true);
			boostToggle.isOn = true;
		}

		private void HideBoostTopBar()
		{
			transition.SetBool(showBoostHash, false);
			boostToggle.isOn = false;
			// When this is reached from ImplShowBoostTopBar, it stops the coroutine that is
			// already finishing.
			StopTopBarCoroutine();
		}

		private void StopTopBarCoroutine()
		{
			if (coroutine != null) {
				StopCoroutine(coroutine);
			}
		}

	}
}

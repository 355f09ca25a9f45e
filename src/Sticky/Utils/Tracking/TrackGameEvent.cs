using Sticky.Utils;

namespace Sticky.Utils.Tracking
{
	/// <summary>
	/// The base of a tracker: while listening, each event of type T raised through GlobalEvents goes
	/// to ProcessEvent, which logs it to the StatLogger.
	/// </summary>
	public abstract class TrackGameEvent<T> : ITrackGameEvent where T : IEvent
	{
		protected readonly GlobalEvents globalEvents;
		protected readonly StatLogger statLogger;

		public bool isListening { get; private set; }

		protected TrackGameEvent(GlobalEvents globalEvents, StatLogger statLogger)
		{
			this.globalEvents = globalEvents;
			this.statLogger = statLogger;
		}

		/// <summary>
		/// Listening twice still handles each event once.
		/// </summary>
		public virtual void StartListening()
		{
			if (!isListening)
			{
				globalEvents.Subscribe<T>(ProcessEvent);
				isListening = true;
			}
		}

		public virtual void StopListening()
		{
			globalEvents.Unsubscribe<T>(ProcessEvent);
			isListening = false;
		}

		public void Destroy()
		{
			StopListening();
		}

		protected abstract void ProcessEvent(T trackedEvent);
	}
}

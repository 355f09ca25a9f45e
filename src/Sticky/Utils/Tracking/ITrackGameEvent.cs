namespace Sticky.Utils.Tracking {
	/// <summary>
	/// An event tracker that starts and stops listening, reports its listening state and can be
	/// destroyed.
	/// </summary>
	public interface ITrackGameEvent {
		bool isListening { get; }

		void StartListening();

		void StopListening();

		void Destroy();
	}
}

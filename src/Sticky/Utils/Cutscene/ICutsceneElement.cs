using System;
using Sticky.Utils;
using UnityEngine;

namespace Sticky.Utils.Cutscene {
	/// <summary>
	/// A disposable element with an end time; Update receives an event channel, a holder transform
	/// and the time.
	/// </summary>
	public interface ICutsceneElement : IDisposable {
		float EndTime { get; }

		void Start ();

		void Update (IEventDispatcher eventChannel, Transform cutsceneHolder, float time);
	}
}

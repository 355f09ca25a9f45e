using System;
using UnityEngine;

namespace Sticky.Utils.Injection
{
	/// <summary>
	/// A named transition handle. End, Skip and AllowSwitch sit beside matching flags and events,
	/// and the handle also says whether interactivity is blocked.
	/// </summary>
	public interface ITransitionHandle
	{
		event Action OnTransitionEnded;
		event Action OnTransitionSkipped;
		event Action OnAllowedToSwitch;

		bool IsEnded{ get; }
		bool IsSkipped{ get; }

		bool IsSwitchAllowed{ get; }

		bool BlockInteractivity{ get;  }

		string Name { get; }

		void End();

		void AllowSwitch();
		void Skip();

	}

}

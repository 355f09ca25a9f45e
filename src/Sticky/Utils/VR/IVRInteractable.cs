/*
 * Declares an object that reacts to over, out, swipe, tap and touch-down input. Each On method has
 * a matching event, and the last three receive a SwipeManager handle.
 */
using System;

namespace Sticky.Utils.VR
{
	public interface IVRInteractable
	{
		event Action OnOverEvent;
		event Action OnOutEvent;
		event Action<SwipeManager.SwipeHandle> OnSwipeEvent;
		event Action<SwipeManager.SwipeHandle> OnTapEvent;
		event Action<SwipeManager.SwipeHandle> OnTouchDownEvent;

		void OnOver();
		void OnOut();
		void OnSwipe(SwipeManager.SwipeHandle handle);
		void OnTap(SwipeManager.SwipeHandle handle);
		void OnTouchDown(SwipeManager.SwipeHandle handle);
	}
}

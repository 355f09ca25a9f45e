using System;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Follows the touch (mouse button 0): each press starts a swipe that onSwipeDetected hands to its
	/// listeners, and that follows the touch until it is let go or a listener finishes it.
	/// </summary>
	public class SwipeManager : MonoBehaviour, IService
	{
		public event Action<SwipeHandle> onSwipeDetected;

		private SwipeHandle current;

		private void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				current = new SwipeHandle(Input.mousePosition);
				if (onSwipeDetected != null)
				{
					onSwipeDetected(current);
				}
			}
			else if (current != null)
			{
				current.end = Input.mousePosition;
				if (!Input.GetMouseButton(0))
				{
					current.HasBeenCompleted = true;
				}
				if (current.HasBeenCompleted || current.finished)
				{
					current = null;
				}
			}
		}

		/// <summary>
		/// One swipe, from where the touch went down to where it is, in screen pixels.
		/// </summary>
		public class SwipeHandle
		{
			private readonly Vector2 start;
			internal Vector2 end;
			internal bool finished;
			private bool consumed;

			internal SwipeHandle(Vector2 start)
			{
				this.start = start;
				end = start;
			}

			/// <summary>
			/// The touch has been let go.
			/// </summary>
			public bool HasBeenCompleted { get; internal set; }

			/// <summary>
			/// No listener has consumed or finished it yet.
			/// </summary>
			public bool IsValid
			{
				get { return !consumed && !finished; }
			}

			public float Length
			{
				get { return (end - start).magnitude; }
			}

			/// <summary>
			/// The axis it goes most along, as a unit vector: right (1, 0), left (-1, 0), up (0, 1) or down
			/// (0, -1); zero before it moves.
			/// </summary>
			public Vector2 GeneralDirection
			{
				get
				{
					Vector2 delta = end - start;
					if (delta == Vector2.zero)
					{
						return Vector2.zero;
					}
					return Mathf.Abs(delta.x) >= Mathf.Abs(delta.y) ? new Vector2(Mathf.Sign(delta.x), 0f) : new Vector2(0f, Mathf.Sign(delta.y));
				}
			}

			/// <summary>
			/// Marks it handled, so that other listeners leave it alone.
			/// </summary>
			public void Consume()
			{
				consumed = true;
			}

			/// <summary>
			/// Stops following the touch.
			/// </summary>
			public void Finish()
			{
				finished = true;
			}
		}
	}
}

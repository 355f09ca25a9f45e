/*
 * Maps a time value to a 2D offset and to a distance.
 */
using UnityEngine;

namespace Sticky.Utils.WorldBending
{
	public interface IWorldBendingAnimation
	{
		Vector2 GetOffset (float time);
		float GetDistance (float time);
	}
}

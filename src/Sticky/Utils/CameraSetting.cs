/*
 * A serializable bundle of camera values: lead, field of view, movement offset, target distance,
 * target offset and time, each field marked for serialization.
 */
using System;
using UnityEngine;

namespace Sticky.Utils
{
	[System.Serializable]
	public struct CameraSetting
	{
		[SerializeField]
		public float curveLead;
		[SerializeField]
		public float FOV;
		[SerializeField]
		public float movementOffset;
		[SerializeField]
		public float maxTargetDistance;
		[SerializeField]
		public Vector3 targetOffsetVector;
		[SerializeField]
		public float time;
	}
}

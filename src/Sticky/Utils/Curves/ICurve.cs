/*
 * A 3D curve with an origin, a destination and a length. It evaluates points and derivatives,
 * searches for the closest point to a point or a line, and computes bounds and gizmos, each query
 * taking an iteration count.
 */
using UnityEngine;

namespace Sticky.Utils.Curves
{
	public interface ICurve {
		Vector3 origin { get; }

		Vector3 destination { get; }

		float length { get; }

		Vector3 Evaluate (float time);

		Vector3 Derivative (float time);

		float Reparameterize (float time, int iterations);

		CurveSearchDataset ClosestPointOnCurve (Vector3 point, int iterations);
		CurveSearchDataset ClosestPointOnCurve (LineUtils.Line line, int iterations);

		Bounds Boundingbox (int iterations);

		void DrawGizmos (int density, Color? color = null);
	}
}

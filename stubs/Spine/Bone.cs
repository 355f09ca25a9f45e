// Part of the stand-in for the Spine runtime: a bone of a skeleton; holds its place, moves nothing.
namespace Spine {
	public class Bone {
		public float X { get; set; }
		public float Y { get; set; }
		public float Rotation { get; set; }
	}
}

// Part of the stand-in for the Spine runtime: a skeleton's bones and slots. With no skeleton data to
// list them, a bone is made the first time it is asked for by name, and there are no slots.
using System.Collections.Generic;

namespace Spine {
	public class Skeleton {
		private readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

		public ExposedList<Slot> Slots { get; private set; }

		public Skeleton () {
			Slots = new ExposedList<Slot>();
		}

		public Bone FindBone (string boneName) {
			Bone bone;
			if (!bones.TryGetValue(boneName, out bone)) {
				bone = new Bone();
				bones[boneName] = bone;
			}
			return bone;
		}
	}
}

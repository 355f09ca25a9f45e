// Part of the stand-in for the Spine runtime: Spine's list type.
using System.Collections.Generic;

namespace Spine {
	public class ExposedList<T> : List<T> {
	}
}

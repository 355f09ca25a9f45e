using UnityEngine;

namespace Sticky.Utils.Entities
{
	/// <summary>
	/// A named object that exposes its position and its forward, right and up vectors.
	/// </summary>
	public interface IPositioned
	{
		string Name {get;}

		Vector3 Position {get;}

		Vector3 Forward {get;}
		Vector3 Right {get;}
		Vector3 Up {get;}
	}
}

using UnityEngine;

namespace Sticky.Utils.Entities
{
	/// <summary>
	/// Decides whether entities with two given tags are hostile.
	/// </summary>
	public interface IHostilityTable {
		bool AreHostile(string entityTagA, string entityTagB);
	}
}

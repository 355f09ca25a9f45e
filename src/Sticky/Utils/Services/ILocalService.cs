using UnityEngine;

namespace Sticky.Utils.Services {
	/// <summary>
	/// A service that is notified when it is activated and when it is deactivated.
	/// </summary>
	public interface ILocalService : IService
	{
		void OnActivate();
		void OnDeactivate();
	}

}

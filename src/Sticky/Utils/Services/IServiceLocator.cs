using System;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;

namespace Sticky.Utils.Services
{
	/// <summary>
	/// A disposable service registry. It fetches services by generic type, Type or type string,
	/// tries to add instances, registers factories, tries removal (disposing by default) and
	/// enumerates the current services.
	/// </summary>
	public interface IServiceLocator : IDisposable
	{
		T Get<T>() where T : IService;

		IService Get(Type type);

		IService Get(string typeString);

		bool TrySet(IService instance);

		void SetFactory(IServiceFactory factory);

		bool TryRemove( IService instance , bool dispose = true);

		IEnumerable<IService> CurrentServices{get;}
	}
}

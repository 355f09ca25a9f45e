/*
 * A disposable service that pings a server. PingCompletedEvent reports success and the server
 * time, and ConnectionStatusChangedEvent reports connectivity. Its properties expose the busy
 * state, the server time, TimeNow, the connection state and whether the server time was retrieved.
 */
using System;
using UnityEngine;
using Sticky.Utils.Services;

namespace Sticky.Utils.Server
{
	public delegate void ConnectionStatusChangedHandler(IPingServer instance, bool hasConnection);
	public delegate void PingCompletedHandler (IPingServer instance, bool success, double serverTime );

	public interface IPingServer : IService, IDisposable {
	
		event ConnectionStatusChangedHandler ConnectionStatusChangedEvent;
		event PingCompletedHandler PingCompletedEvent;

		bool IsBusy {get;}

		double ServerTime {get;}
		double TimeNow {get;}
		bool HasConnection {get;}
		bool HasRetrievedServerTime {get;}

		void Ping();
	}

}

using System;
using System.Collections;
using Sticky.Utils.Data;
using Sticky.Utils.Server;
using UnityEngine;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// Pings the Weave server (its "ping" endpoint, which answers the server's time) to tell whether
	/// it can be reached. It sends its own request rather than going through the WeaveRequestService,
	/// whose connection checks ask this server.
	/// </summary>
	public class WeavePingServer : IPingServer
	{
		public event ConnectionStatusChangedHandler ConnectionStatusChangedEvent;
		public event PingCompletedHandler PingCompletedEvent;

		private readonly CoroutineService coroutineService;
		private readonly string pingURL;
		private double serverTimeAtPing;
		private float pingedAt;

		public bool IsBusy { get; private set; }
		public bool HasConnection { get; private set; }
		public bool HasRetrievedServerTime { get; private set; }

		public double ServerTime
		{
			get { return serverTimeAtPing; }
		}

		/// <summary>
		/// The server's time now: its time at the last ping plus the time since.
		/// </summary>
		public double TimeNow
		{
			get { return HasRetrievedServerTime ? serverTimeAtPing + (Time.realtimeSinceStartup - pingedAt) : DateTime.UtcNow.DateTimeToUnixTimeStamp(); }
		}

		public WeavePingServer(CoroutineService coroutineService, string serverURL)
		{
			this.coroutineService = coroutineService;
			pingURL = serverURL + "/ping";
		}

		public void Ping()
		{
			if (!IsBusy)
			{
				IsBusy = true;
				coroutineService.StartCoroutine(PerformPing(), this, "WeavePingServer.Ping");
			}
		}

		private IEnumerator PerformPing()
		{
			var www = new WWW(pingURL, null, null);
			yield return www;
			bool success = www.error == null;
			if (success)
			{
				serverTimeAtPing = DataContainerJSONSerializer.Deserialize(www.text).GetDataContainer("data", new DataContainer()).GetDouble("time");
				pingedAt = Time.realtimeSinceStartup;
				HasRetrievedServerTime = true;
			}
			www.Dispose();
			IsBusy = false;
			if (HasConnection != success)
			{
				HasConnection = success;
				ConnectionStatusChangedEvent?.Invoke(this, success);
			}
			PingCompletedEvent?.Invoke(this, success, serverTimeAtPing);
		}

		public void Dispose()
		{
			coroutineService.StopContext(this);
		}
	}
}

using System.Collections.Generic;
using System.IO;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Data
{
	/// <summary>
	/// Keeps the game's data packets, each saved as a JSON file under
	/// Application.persistentDataPath/LocalData/&lt;DataID&gt;/, so every user has his own set. The data ID
	/// starts as "guestData" and is remembered in PlayerPrefs, so a restart reads the same user's data.
	/// </summary>
	public class LocalDataManager : IService
	{
		private const string DATA_ID_KEY = "LocalDataManager.DataID";

		private readonly Dictionary<string, DataPacket> packets = new Dictionary<string, DataPacket>();
		private string dataID;

		public LocalDataManager()
		{
			dataID = PlayerPrefs.GetString(DATA_ID_KEY, "guestData");
		}

		public string DataID
		{
			get { return dataID; }
		}

		/// <summary>
		/// The same packet object for a name until the data ID changes, read from its file the first
		/// time. A packet with no file is new and empty, or null when createIfMissing is false.
		/// </summary>
		public DataPacket GetDataPacket(string name, bool createIfMissing = true)
		{
			DataPacket packet;
			if (!packets.TryGetValue(name, out packet))
			{
				string path = GetPath(name);
				if (!File.Exists(path) && !createIfMissing)
				{
					return null;
				}
				packet = new DataPacket(name);
				if (File.Exists(path))
				{
					DataContainerJSONSerializer.Deserialize(File.ReadAllText(path), packet);
				}
				packets[name] = packet;
			}
			return packet;
		}

		public void Save(DataPacket packet)
		{
			Directory.CreateDirectory(GetFolder(dataID));
			File.WriteAllText(GetPath(packet.Name), DataContainerJSONSerializer.Serialize(packet));
		}

		/// <summary>
		/// Saves the given packets, or every packet in use when that is null.
		/// </summary>
		public void Save(List<DataPacket> packetsToSave)
		{
			foreach (DataPacket packet in packetsToSave ?? new List<DataPacket>(packets.Values))
			{
				Save(packet);
			}
		}

		/// <summary>
		/// Makes newDataID the current data. With keepCurrentData and nothing saved under it yet, the
		/// packets in use become its data (isNewData). Otherwise packets are read afresh from the new
		/// ID's files (none for a new user, who starts empty), and the services holding the old ones
		/// are to be built again: isNewData is false, so WeaveUserDataSwitcher restarts the app.
		/// </summary>
		public void SwitchDataID(string newDataID, bool keepCurrentData, out bool isNewData)
		{
			isNewData = keepCurrentData && !Directory.Exists(GetFolder(newDataID));
			dataID = newDataID;
			PlayerPrefs.SetString(DATA_ID_KEY, dataID);
			if (isNewData)
			{
				Save((List<DataPacket>)null);
			}
			else
			{
				packets.Clear();
			}
		}

		private string GetPath(string name)
		{
			return Path.Combine(GetFolder(dataID), name + ".json");
		}

		private static string GetFolder(string id)
		{
			return Path.Combine(Application.persistentDataPath, "LocalData", id);
		}
	}
}

/*
 * Exercises the local data layer. Packets saved by one LocalDataManager are read back by a new
 * one, and SwitchDataID keeps each data ID's packets apart. Server JSON becomes nested
 * DataContainers that the typed getters read, and an encrypted value is written so that its plain
 * text does not appear in the file. A per-run suffix on packet names and data IDs keeps this run's
 * files distinct.
 */
using System;
using System.IO;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DataTests : EngineTest
    {
        /// <summary>
        /// A single GUID per test run, formatted with "N" as 32 hex digits with no dashes, and
        /// appended to every packet name and data ID here.
        /// </summary>
        private static readonly string Run = Guid.NewGuid().ToString("N");

        [Fact]
        public void APacketSavedIsReadBackByANewManager()
        {
            LocalDataManager manager = GlobalServiceLocator.Instance.Get<LocalDataManager>();
            // The true argument asks for the packet to be created. The last assertion in this test
            // shows that passing false for an unknown name returns null.
            DataPacket packet = manager.GetDataPacket("progress" + Run, true);
            packet.Set("level", 3);
            packet.Set("unseen", new[] { "a", "b" });
            packet.GetDataContainer("equipment", null, true).Set("hat", "red");
            manager.Save(packet);

            // A second manager is used, so the values can only come back through what Save stored
            // and not from the first manager's packet object.
            DataPacket read = new LocalDataManager().GetDataPacket("progress" + Run);

            Assert.Equal(3, read.GetInt("level", -1));
            Assert.Equal(new[] { "a", "b" }, read.GetStringArray("unseen"));
            Assert.Equal("red", read.GetDataContainer("equipment").GetString("hat"));
            Assert.Null(new LocalDataManager().GetDataPacket("missing" + Run, false));
        }

        [Fact]
        public void SwitchDataIDKeepsEachUsersDataApart()
        {
            var manager = new LocalDataManager();
            bool isNew;
            manager.SwitchDataID("guest" + Run, false, out isNew);
            manager.GetDataPacket("coins").Set("amount", 5);

            // A new user keeps the guest's data when asked to; another new user starts empty, read afresh (not new data to keep).
            manager.SwitchDataID("ann" + Run, true, out isNew);
            Assert.True(isNew);
            // Switching to ann with true carries the guest's 5 coins over, and isNew reports a new
            // ID.
            Assert.Equal(5, manager.GetDataPacket("coins").GetInt("amount"));
            manager.SwitchDataID("bob" + Run, false, out isNew);
            Assert.False(isNew);
            // Switching to bob with false gives an empty coins packet, and isNew is false.
            Assert.False(manager.GetDataPacket("coins").ContainsKey("amount"));
            manager.GetDataPacket("coins").Set("amount", 9);
            // The null is cast so the list overload of Save is chosen. The later reads expect
            // bob's 9 and ann's 5 to survive switching away and back.
            manager.Save((System.Collections.Generic.List<DataPacket>)null);

            manager.SwitchDataID("ann" + Run, false, out isNew);
            Assert.False(isNew);
            Assert.Equal(5, manager.GetDataPacket("coins").GetInt("amount"));
            // A newly built manager reports ann's ID, so the current data ID itself outlives the
            // manager that set it.
            Assert.Equal("ann" + Run, new LocalDataManager().DataID);
            manager.SwitchDataID("bob" + Run, false, out isNew);
            Assert.Equal(9, manager.GetDataPacket("coins").GetInt("amount"));
            manager.SwitchDataID("guestData", false, out isNew);
        }

        [Fact]
        public void ServerJSONBecomesContainersThatTheGettersRead()
        {
            DataContainer response = DataContainerJSONSerializer.Deserialize(
                "{\"data\":{\"session_id\":\"s1\",\"user\":{\"id\":7,\"username\":\"ann\"}," +
                "\"rewards\":[{\"id\":1,\"item\":\"coin\",\"quantity\":5},{\"id\":2}],\"tags\":[\"x\"],\"none\":[]}}");

            DataContainer data = response.GetDataContainer("data");
            Assert.Equal(7, data.GetDataContainer("user").GetInt("id", -1));
            // The same numeric id reads as 7 through GetInt and as "7" through GetString.
            Assert.Equal("7", data.GetDataContainer("user").GetString("id"));
            Assert.Equal("ann", data.GetDataContainer("user").GetString("username", string.Empty));
            DataContainer[] rewards = data.GetDataContainerArray("rewards", null, false);
            Assert.Equal(2, rewards.Length);
            Assert.Equal("coin", rewards[0].GetString("item", string.Empty));
            // The second reward has no quantity key, so GetInt returns the given default of -1.
            Assert.Equal(-1, rewards[1].GetInt("quantity", -1));
            Assert.Equal(new[] { "x" }, data.GetStringArray("tags"));
            // An empty JSON array gives an empty container array, not null.
            Assert.Empty(data.GetDataContainerArray("none", null, false));
            // With the last argument false, a missing key gives null. With true, it gives an empty
            // array and, as ContainsKey then shows, adds the key to the container.
            Assert.Null(data.GetDataContainerArray("missing", null, false));
            Assert.Empty(data.GetDataContainerArray("missing", null, true));
            Assert.True(data.ContainsKey("missing"));
        }

        [Fact]
        public void CredentialsAreStoredUnreadableAndDecryptToTheOriginal()
        {
            const string salt = "YOUR_SALT_HERE";
            const string key = "YOUR_ENCRYPTION_KEY_HERE";
            var manager = new LocalDataManager();
            DataPacket login = manager.GetDataPacket("login" + Run);
            login.Set("password", RijndaelManagedEncryption.EncryptRijndael("s3cret pass", salt, key));
            manager.Save(login);

            // Reads the raw file from its on-disk layout: LocalData, then the data ID, then the
            // packet name plus ".json", under the persistent data path.
            string stored = File.ReadAllText(Path.Combine(Application.persistentDataPath, "LocalData", manager.DataID, "login" + Run + ".json"));
            Assert.DoesNotContain("s3cret", stored);
            string encrypted = new LocalDataManager().GetDataPacket("login" + Run).GetString("password");
            // The file holds only the encrypted form, so the plain text is absent. Decrypting with
            // the same salt and key restores the original string.
            Assert.Equal("s3cret pass", RijndaelManagedEncryption.DecryptRijndael(encrypted, salt, key));
        }
    }
}

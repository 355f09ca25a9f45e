using System;
using System.Collections.Generic;
using System.Net.Http;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using WeaveServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The base of tests whose Weave client talks to their own stand-in server, started on a free port.
    /// </summary>
    public abstract class WeaveServerTest : EngineTest, IDisposable
    {
        protected readonly StandInServer server = new StandInServer(0);

        protected WeaveServerTest()
        {
            JsonUtility.FromJsonOverwrite("{\"weaveDebugURL\":\"" + server.URL + "\"}", Get<WeaveConfigurationData>());
        }

        void IDisposable.Dispose()
        {
            server.Dispose();
            Dispose();
        }

        protected void Register(string username, string password)
        {
            using (var client = new HttpClient())
            {
                client.PostAsync(server.URL + "/register", new FormUrlEncodedContent(new Dictionary<string, string> { { "username", username }, { "password", password } })).Wait();
            }
        }

        /// <summary>Runs frames until the condition holds (the server answers on other threads), for at most 10 seconds.</summary>
        protected static void RunUntil(Func<bool> condition)
        {
            DateTime giveUp = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < giveUp)
            {
                PlayerLoop.RunFrame();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(condition());
        }
    }
}

using System;
using System.IO;
using System.Text.RegularExpressions;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : EngineTest
    {
        /// <summary>Runs the program's start on these input lines and returns what it printed.</summary>
        public static string RunStart(string input)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            try
            {
                Start.Program.Run(new StringReader(input), output);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void RunsCommandsAtFrameUpdatesUntilToldToStop()
        {
            string output = RunStart("wait 1\nservices\nquit\nservices\n");

            int waited = int.Parse(Regex.Match(output, @"\[frame (\d+)\] > wait 1").Groups[1].Value);
            Assert.Contains("[frame " + (waited + 61) + "] > services", output);
            Assert.Contains("Sticky.Utils.Services.MainThreadService", output);
            Assert.EndsWith("[frame " + (waited + 62) + "] > quit" + Environment.NewLine + "stopped at frame " + (waited + 62) + Environment.NewLine, output);
        }

        [Fact]
        public void TheSettingsPopupsSoundChoiceIsSavedAndShownAgainAfterARestart()
        {
            PlayerPrefs.DeleteAll();
            string first = RunStart("wait 0.1\nclick skipButton\nclick settingsButton\nstate\nclick soundButton\ntexts\nclick closeButton\nstate\nquit\n").Replace("\r", "");
            GlobalServiceLocator.Instance.Dispose();
            PlayerLoop.Reset();
            string second = RunStart("wait 0.1\nclick settingsButton\ntexts\nquit\n");

            Assert.Contains("Settings: Settings\n", first);
            Assert.Contains("title: Settings\nsoundText: Sound only\n", first);
            Assert.Contains("> state\nStartup: MainMenu\nshowing: MainMenu(Clone)\n", first);
            Assert.Contains("soundText: Sound only", second);
        }
    }
}

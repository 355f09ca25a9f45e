/*
 * Runs the program's text-driven start in-process and checks its printed output. RunStart feeds a
 * script of commands to Start.Program.Run and collects what it writes. The test runs the start
 * twice, tearing down the global services and the player loop in between, to check that a settings
 * choice made in the first run shows again in the second.
 */
using System;
using System.IO;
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
                // Each line of the input is one command for the program, such as wait, click,
                // state, texts or quit.
                Start.Program.Run(new StringReader(input), output);
            }
            finally
            {
                // Restoring the console in finally means a failing run cannot leave later tests
                // writing to the wrong writer.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void TheSettingsPopupsSoundChoiceIsSavedAndShownAgainAfterARestart()
        {
            // Clearing saved preferences first makes the first run start from defaults. The second
            // run relies on what the first run saved.
            PlayerPrefs.DeleteAll();
            // Removing carriage returns makes the "\n"-separated expectations below match on any
            // platform's line endings.
            string first = RunStart("wait 0.1\nclick skipButton\nclick settingsButton\nstate\nclick soundButton\ntexts\nclick closeButton\nstate\nquit\n").Replace("\r", "");
            // Disposing the locator and resetting the loop stands in for a restart. PlayerPrefs
            // are not cleared, so the saved sound choice survives.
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

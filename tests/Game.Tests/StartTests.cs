using System;
using System.IO;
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

            Assert.Contains("[frame 1] > wait 1", output);
            Assert.Contains("[frame 62] > services", output);
            Assert.Contains("Sticky.Utils.Services.MainThreadService", output);
            Assert.EndsWith("[frame 63] > quit" + Environment.NewLine + "stopped at frame 63" + Environment.NewLine, output);
        }
    }
}

/*
 * Drives a whole start of the game through a command script for StartTests.RunStart and checks the
 * printed transcript: the shop and customization screens from the menu, then a run ended into its
 * result screen. Carriage returns are removed so the asserts can match lines joined with newlines.
 */
using System.Text.RegularExpressions;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ScreenTests : EngineTest
    {
        [Fact]
        public void TheMenuOpensTheShopAndTheCustomizationAndARunEndsInTheResultWithItsNumbers()
        {
            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nclick storeButton\ntexts\nclick backButton\nclick customizationButton\nstate\ntexts\nclick backButton\n"
                + "item coin\nclick playButton\ntap 540 900\nwait 4\nplay canvas IdleInScreen\nwait 2\ntexts\nquit\n").Replace("\r", "");

            Assert.Contains("shopText: Shop\n", output);
            Assert.Contains("amount: 500\n", output);
            Assert.Contains("amount: 3,000\n", output);
            Assert.Contains("> state\nStartup: Customization\nshowing: Customization(Clone)\n", output);
            Assert.Contains("title: Customize\n", output);
            // The coin count printed by the item command before the run is the base for the coin
            // total on the result screen.
            int before = int.Parse(Regex.Match(output, @"coin: (\d+)").Groups[1].Value);
            Assert.Contains("objectiveText: Free play\ntimeText: \nscoreTitle: Height\nscoreAmount: 1\ncoins: " + (before + 1) + "\ncoinsAdded: +1\nkissesCollected: +0\n", output);
            Assert.Contains("level: Level 1\nbottomKisses: 0/10\n", output);
        }
    }
}

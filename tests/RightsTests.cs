/*
 * Tests that a regional settings page enforces write rights, the factory view level and the
 * presence of the zone table, driving the page through helpers inherited from Pendant. Each test
 * sets its conditions, either environment variables or the zone table file, before calling Open,
 * then checks the messages taken and the state of the page's controls.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RegionalSettings.Tests
{
    public class RightsTests : Pendant
    {
        /// <summary>
        /// The ten plus/minus buttons for each date and time part. The first test taps all of them,
        /// and the second expects all of them hidden.
        /// </summary>
        private static readonly string[] PlusMinus =
        {
            "_btYearPlus", "_btYearMinus", "_btMonthPlus", "_btMonthMinus", "_btDayPlus",
            "_btDayMinus", "_btHourPlus", "_btHourMinus", "_btMinutePlus", "_btMinuteMinus",
        };

        [Fact]
        public void WithoutWriteRightsChangesAreDenied()
        {
            Environment.SetEnvironmentVariable("UAS_DENIED_GRANTS", "UAS_CONTROLLER_PROPERTIES_WRITE");
            var page = Open();
            string shown = Shown(page);
            foreach (string button in PlusMinus)
            {
                Tap(page, button);
            }
            Find(page, "OK").PerformClick();
            string denied = Message("VIEWUAS_TXT_ACCDENIED", "VIEWUAS_TXT_ACCDENIEDMSG");
            // Ten taps plus the OK click give 11 actions, and each must produce the same
            // access-denied message.
            Assert.Equal(Enumerable.Repeat(denied, PlusMinus.Length + 1), TakeMessages());
            // The value shown must be unchanged after every denied attempt.
            Assert.Equal(shown, Shown(page));

            Pick(page, "_cbCountry", "Portugal");
            page.Dispose();
            // Picking a country and disposing the page must still leave Sent empty.
            Assert.Equal(string.Empty, Sent.ToString());
        }

        [Fact]
        public void FactoryViewHidesPlusMinusAndDisablesOk()
        {
            Environment.SetEnvironmentVariable("UAS_DENIED_GRANTS", "UAS_CONTROLLER_PROPERTIES_WRITE");
            Environment.SetEnvironmentVariable("UASViewLevel_level", "UASEFactoryProductionView");
            var page = Open();
            Assert.All(PlusMinus, button => Assert.False(Field<Control>(page, button).Visible));
            Assert.False(Find(page, "OK").Enabled);
        }

        [Fact]
        public void WithoutTheZoneTableOnlyManualTimeIsOffered()
        {
            const string table = "/windows/zone1970.tab";
            // The finally block moves the table back even if an assertion fails, so the check on a
            // fresh page below runs with the file present.
            File.Move(table, table + ".away");
            try
            {
                var page = Open();
                Assert.Equal(new[] { Message("VIEWRDA_TXT_WARNING", "VIEWCPDT_TXT_FILESNOTFOUND") }, TakeMessages());
                Assert.True(Field<RadioButton>(page, "_rbManualSetting").Checked);
                Assert.False(Field<Control>(page, "_rbNetworkSetting").Enabled || Field<Control>(page, "_cbCountry").Enabled || Field<Control>(page, "_cbTimeZones").Enabled);
            }
            finally
            {
                File.Move(table + ".away", table);
            }
            // A fresh page opened with the table present raises no message and enables the network
            // and country choices again.
            var next = Open();
            Assert.Empty(TakeMessages());
            Assert.True(Field<Control>(next, "_rbNetworkSetting").Enabled && Field<Control>(next, "_cbCountry").Enabled);
        }
    }
}

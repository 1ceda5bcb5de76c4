using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RegionalSettings.Tests
{
    public class ManualTests : Pendant
    {
        private static string[] Zones(object page)
        {
            return Field<ComboBox>(page, "_cbTimeZones").Items.Cast<string>().ToArray();
        }

        [Fact]
        public void ManualModeReloadsTheControllersTime()
        {
            // The server is set before Open and the clock after it, so the date only matches if
            // choosing manual mode reads the controller's clock again.
            Controller.SetTimeServer("pool.example");
            var page = Open();
            Controller.SetTime(new DateTime(2030, 3, 4, 5, 6, 0), true);
            Field<RadioButton>(page, "_rbManualSetting").PerformClick();
            Assert.Equal("2030-3-4 5:6", Shown(page));
            Assert.Equal(Placeholder, Text(page, "_tbTimeServer"));
            Assert.False(Field<Control>(page, "_tbTimeServer").Enabled || Field<Control>(page, "_btnIpAddress").Enabled || Find(page, Texts.GetString("VIEWTIMESERVER_TXT_TESTCON")).Enabled);
            Assert.True(Field<Control>(page, "_gbDate").Enabled && Field<Control>(page, "_gbTime").Enabled);
        }

        [Fact]
        public void PlusAndMinusStepOnTapAndRepeatWhileHeld()
        {
            Controller.SetTime(new DateTime(2030, 3, 4, 5, 6, 0), true);
            var page = Open();
            // A tap steps once (day 4 to 5). Holding starts the timer at 1000 ms and the first
            // tick shortens it to 500 ms; day 5 ends at 2, one step for the press and release and
            // one per tick.
            Tap(page, "_btDayPlus");
            Assert.Equal("5", Text(page, "_lbDay"));

            Timer timer = Field<Timer>(page, "_timer1");
            Press(page, "_btDayMinus");
            Assert.True(timer.Enabled);
            Assert.Equal(1000, timer.Interval);
            Tick(page);
            Assert.Equal(500, timer.Interval);
            Tick(page);
            Release(page, "_btDayMinus");
            Assert.False(timer.Enabled);
            Assert.Equal("2030-3-2 5:6", Shown(page));

            // A new press starts again at 1000 ms.
            Press(page, "_btYearPlus");
            Assert.Equal(1000, timer.Interval);
            Release(page, "_btYearPlus");
        }

        [Fact]
        public void HourAndMinuteWrapAndMonthClampsTheDay()
        {
            Controller.SetTime(new DateTime(2030, 1, 31, 23, 59, 0), true);
            var page = Open();
            // Hour and minute wrap with no carry: 23 + 1 gives 0 on the same day, and 59 + 1 gives
            // 0 in the same hour.
            Tap(page, "_btHourPlus");
            Assert.Equal("2030-1-31 0:59", Shown(page));
            Tap(page, "_btMinutePlus");
            Assert.Equal("2030-1-31 0:0", Shown(page));
            Tap(page, "_btMinuteMinus");
            Assert.Equal("2030-1-31 0:59", Shown(page));
            Tap(page, "_btHourMinus");
            Assert.Equal("2030-1-31 23:59", Shown(page));
            // Day 31 of January plus a month is clamped to 28, as February 2030 has 28 days.
            Tap(page, "_btMonthPlus");
            Assert.Equal("2030-2-28 23:59", Shown(page));
        }

        [Fact]
        public void CountryListsItsZonesAndAZoneIsSaved()
        {
            var page = Open();
            // The picked zone reaches the controller only on Uninstall.
            Pick(page, "_cbCountry", "Portugal");
            Assert.Equal(new[] { "Europe/Lisbon", "Atlantic/Madeira", "Atlantic/Azores" }, Zones(page));
            Pick(page, "_cbTimeZones", "Atlantic/Madeira");
            page.Uninstall();
            Assert.Equal("Atlantic/Madeira", Controller.GetTimeZone());
        }

        [Fact]
        public void PlaceholderClearsAndCountryWithoutZonesWarns()
        {
            var page = Open();
            Pick(page, "_cbCountry", "Portugal");
            // Back on the <Country> entry the list empties without a message; a country with no
            // zones empties it and raises one warning naming it.
            Pick(page, "_cbCountry", "<" + Texts.GetString("VIEWTIMESERVER_TXT_COUNTRY") + ">");
            Assert.Empty(Zones(page));
            Pick(page, "_cbCountry", "Bouvet Island");
            Assert.Empty(Zones(page));
            Assert.Equal(new[] { Message("VIEWRDA_TXT_WARNING", "VIEWTIMESERVER_TXT_TIMEZONE_STRINGEMPTY_MSG", "Bouvet Island") }, TakeMessages());
        }

        [Fact]
        public void ManualSaveClearsTheServerSetsTheClockAndSavesOnce()
        {
            Controller.SetTimeServer("pool.example");
            Controller.SetTimeZone("Europe/Lisbon");
            Controller.SetTime(new DateTime(2030, 3, 4, 5, 6, 0), true);
            var page = Open();
            // After Dispose and then Uninstall exactly two commands were sent, so the settings go
            // out once: the server cleared (a bare command), then the clock a year ahead; the
            // unchanged zone is not sent again.
            Field<RadioButton>(page, "_rbManualSetting").PerformClick();
            Tap(page, "_btYearPlus");
            page.Dispose();
            page.Uninstall();
            Assert.Equal(string.Empty, Controller.GetTimeServer());
            Assert.Equal("2031-03-04 05:06", Controller.Time.ToString("yyyy-MM-dd HH:mm"));
            string[] sent = Sent.ToString().Trim().Split('\n');
            Assert.Equal(2, sent.Length);
            Assert.Equal("SetTimeServer", sent[0].Trim());
            Assert.StartsWith("SetTime 2031-03-04 05:06", sent[1]);
        }

        [Fact]
        public void AZoneWithSpacesIsSentQuotedAndKeptWithout()
        {
            var page = Open();
            Pick(page, "_cbCountry", "United States");
            Pick(page, "_cbTimeZones", "Eastern (most areas)");
            page.Uninstall();
            Assert.Equal("Eastern (most areas)", Controller.GetTimeZone());
            Assert.StartsWith("SetTimeZone \"Eastern (most areas)\"", Sent.ToString());
        }

        [Fact]
        public void OkOnThisMachineShowsTheVirtualControllerNotice()
        {
            var page = Open();
            // On this machine OK only shows the virtual-controller notice: the page stays open and
            // sends nothing.
            Tap(page, "_btYearPlus");
            Find(page, "OK").PerformClick();
            Assert.Equal(new[] { Message("VIEWCPD_TXT_CONTROL", "COMMON_TXT_VIRTUALCONTROLLER") }, TakeMessages());
            Assert.True(page.Visible);
            Assert.Equal(string.Empty, Sent.ToString());
        }

        [Fact]
        public void CancelDropsTheChangesAndCloses()
        {
            // Cancel closes the page, which runs Uninstall through Open's handler, yet nothing is
            // sent: the changes are dropped.
            var page = Open();
            Tap(page, "_btYearPlus");
            Pick(page, "_cbCountry", "Portugal");
            Find(page, "Cancel").PerformClick();
            Assert.False(page.Visible);
            Assert.Equal(string.Empty, Sent.ToString());
        }
    }
}

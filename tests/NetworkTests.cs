/*
 * Checks the page's network-time mode: showing the controller's server, entering one on the
 * keyboard pad, testing it over SNTP and saving it on Uninstall. For the test that expects an
 * answer, SntpResponder answers one request on the loopback's port 123 from its own thread, so the
 * answer can arrive while the click that sent the request is still running.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Controls;
using Xunit;

namespace RegionalSettings.Tests
{
    public class NetworkTests : Pendant
    {
        private static Button TestItem(Form page)
        {
            // The test item is a MenuItem, which derives from Button, so Find sees it in the
            // command bar by its resource text.
            return Find(page, Texts.GetString("VIEWTIMESERVER_TXT_TESTCON"));
        }

        /// <summary>Enters a server on the keyboard pad and confirms it with OK or Cancel.</summary>
        private static AlphaPad Enter(Form page, string text, string button)
        {
            Find(page, "ABC...").PerformClick();
            // Single needs exactly one open pad, so any earlier pad must be closed by then.
            AlphaPad pad = Application.OpenForms.OfType<AlphaPad>().Single();
            pad.SelectedText = text;
            Find(pad, button).PerformClick();
            return pad;
        }

        [Fact]
        public void NetworkModeShowsTheControllersServer()
        {
            // The server is set after Open, so choosing network mode reads it from the controller
            // again; that mode enables the server controls and disables the date and time groups.
            var page = Open();
            Controller.SetTimeServer("pool.example");
            Field<RadioButton>(page, "_rbNetworkSetting").PerformClick();
            Assert.Equal("pool.example", Text(page, "_tbTimeServer"));
            Assert.True(Field<Control>(page, "_tbTimeServer").Enabled && Field<Control>(page, "_btnIpAddress").Enabled && TestItem(page).Enabled);
            Assert.False(Field<Control>(page, "_gbDate").Enabled || Field<Control>(page, "_gbTime").Enabled);
        }

        [Fact]
        public void KeyboardPadEntersTheTrimmedServer()
        {
            Controller.SetTimeServer("pool.example");
            var page = Open();
            AlphaPad pad = Enter(page, "  ntp.local ", "OK");
            Assert.Equal("ntp.local", Text(page, "_tbTimeServer"));
            Assert.False(pad.Visible);

            // A blank entry warns and leaves this pad open; after Cancel the box shows the
            // placeholder, not ntp.local, and the text typed before Cancel is not taken.
            pad = Enter(page, "   ", "OK");
            Assert.Equal(new[] { Message("VIEWRDA_TXT_WARNING", "VIEWTIMESERVER_TEXT_EMPTYADDRESS") }, TakeMessages());
            Assert.True(pad.Visible);
            pad.SelectedText = "other.local";
            Find(pad, "Cancel").PerformClick();
            Assert.False(pad.Visible);
            Assert.Equal(Placeholder, Text(page, "_tbTimeServer"));
        }

        [Fact]
        public void TestingTheServerShowsAndTakesItsTime()
        {
            DateTime serverTime = new DateTime(2031, 7, 8, 9, 10, 11, DateTimeKind.Utc);
            Controller.SetTimeServer("localhost");
            Controller.SetTimeZone("Europe/Lisbon");
            var page = Open();
            using (SntpResponder responder = new SntpResponder(serverTime))
            {
                TestItem(page).PerformClick();
            }
            // The message gives the server, the controller's zone and the answer as local time,
            // the date in the culture's short format; the date and time fields take that time too.
            DateTime local = serverTime.ToLocalTime();
            Assert.Equal(new[] { Message("COMMON_TXT_SUCCESS", "VIEWTIMESERVER_TXT_TEST_SUCCESS_MSG", "localhost", "Europe/Lisbon", local.ToString("d"), local.TimeOfDay) }, TakeMessages());
            Assert.Equal(string.Format("{0}-{1}-{2} {3}:{4}", local.Year, local.Month, local.Day, local.Hour, local.Minute), Shown(page));
        }

        [Fact]
        public void TestingWithoutAnswerOrServerWarns()
        {
            Controller.SetTimeServer("localhost");
            var page = Open();
            // No responder runs, so the request to localhost gets no answer and an error is shown.
            TestItem(page).PerformClick();
            Assert.Equal(new[] { Message("VIEWCAL_TXT_GTPUERROR", "VIEWTIMESERVER_TXT_TEST_FAILED_MSG", "localhost") }, TakeMessages());

            // With the server cleared, network mode reads it again as empty, and testing then
            // warns that no server is entered.
            Controller.SetTimeServer(string.Empty);
            Field<RadioButton>(page, "_rbNetworkSetting").PerformClick();
            TestItem(page).PerformClick();
            Assert.Equal(new[] { Message("VIEWRDA_TXT_WARNING", "VIEWTIMESERVER_TXT_EMPTYSTRING") }, TakeMessages());
        }

        [Fact]
        public void UninstallSavesTheEnteredServer()
        {
            var page = Open();
            Field<RadioButton>(page, "_rbNetworkSetting").PerformClick();
            Enter(page, "time-a.example", "OK");
            page.Uninstall();
            Assert.Equal("time-a.example", Controller.GetTimeServer());
        }

        [Fact]
        public void UninstallKeepsTheSameServerAndWarnsWithoutOne()
        {
            Controller.SetTimeServer("time-a.example");
            var page = Open();
            // Entered in upper case, the same server leaves the stored lower-case name as it was,
            // so the comparison ignores case.
            Enter(page, "TIME-A.EXAMPLE", "OK");
            page.Uninstall();
            Assert.Equal("time-a.example", Controller.GetTimeServer());
            // Close also runs Uninstall, through Open's handler.
            page.Close();

            Controller.SetTimeServer(string.Empty);
            page = Open();
            Field<RadioButton>(page, "_rbNetworkSetting").PerformClick();
            // Uninstall in network mode with no server warns and leaves the server empty.
            page.Uninstall();
            Assert.Equal(new[] { Message("VIEWRDA_TXT_WARNING", "VIEWTIMESERVER_TXT_EMPTYSTRING") }, TakeMessages());
            Assert.Equal(string.Empty, Controller.GetTimeServer());
        }

        /// <summary>Answers SNTP requests on the loopback's port 123 with a fixed time.</summary>
        private sealed class SntpResponder : IDisposable
        {
            private readonly UdpClient _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123));
            private readonly Thread _thread;

            public SntpResponder(DateTime utc)
            {
                // Seconds since the start of 1900 UTC, the SNTP era; the fraction bytes stay zero,
                // so the time is in whole seconds. Any time more than 2^31 seconds (about 68
                // years) into the era exceeds int.MaxValue, so the int cast below goes negative
                // but keeps its 32 bits, which the client's uint cast restores.
                uint seconds = (uint)(utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                // The thread answers one request and ends; Receive blocks until it arrives.
                _thread = new Thread(() =>
                {
                    IPEndPoint client = null;
                    byte[] request = _udp.Receive(ref client);
                    byte[] answer = new byte[48];
                    answer[0] = 0x1C; // version 3, mode 4 (server)
                    BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)seconds)).CopyTo(answer, 40);
                    _udp.Send(answer, answer.Length, client);
                });
                _thread.Start();
            }

            public void Dispose()
            {
                // Waits up to 5 seconds for the answer to go out before the socket is closed.
                _thread.Join(5000);
                _udp.Close();
            }
        }
    }
}

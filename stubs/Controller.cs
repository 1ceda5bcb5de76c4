// Stand-in for the robot controller (Dcl). It keeps the controller's state in this process:
// its clock runs as the machine's clock plus an offset, and the machine's clock is never set.
// Every Set* prints the command it would send, so a run shows what the page sent.
using System;
using System.Net;
using System.Net.Sockets;

namespace DRAVEVIO.Robotics.Dcl
{
    public class Controller : IDisposable
    {
        /// <summary>A right the signed-in user holds.</summary>
        public class Grant
        {
        }

        // One controller: every Controller object of the process shares its state.
        private static TimeSpan _clockOffset;
        private static string _timeZone = string.Empty;
        private static string _timeServer = string.Empty;

        public DateTime Time
        {
            get { return DateTime.Now + _clockOffset; }
        }

        public void SetTime(DateTime time, bool localTime)
        {
            _clockOffset = time - DateTime.Now;
            Console.WriteLine("SetTime {0:yyyy-MM-dd HH:mm:ss}", time);
        }

        public string GetTimeZone()
        {
            return _timeZone;
        }

        public void SetTimeZone(string zone)
        {
            _timeZone = Unquote(zone);
            Console.WriteLine("SetTimeZone {0}", zone);
        }

        public string GetTimeServer()
        {
            return _timeServer;
        }

        public void SetTimeServer(string server)
        {
            _timeServer = Unquote(server);
            Console.WriteLine("SetTimeServer {0}", server);
        }

        /// <summary>The grant of a right, or null when UAS_DENIED_GRANTS (comma-separated) lists it.</summary>
        public Grant CheckUASRights(string name)
        {
            string denied = Environment.GetEnvironmentVariable("UAS_DENIED_GRANTS") ?? string.Empty;
            return Array.IndexOf(denied.Split(','), name) >= 0 ? null : new Grant();
        }

        /// <summary>
        /// Asks the server for its time over SNTP (RFC 4330): a 48-byte client request to UDP port
        /// 123; the answer's transmit timestamp is the server's time. Null on no answer or any error.
        /// </summary>
        public DateTime? TestTimeServer(string server)
        {
            try
            {
                using (UdpClient udp = new UdpClient())
                {
                    udp.Client.ReceiveTimeout = 3000;
                    udp.Connect(Unquote(server), 123);
                    byte[] request = new byte[48];
                    request[0] = 0x1B; // leap indicator 0, version 3, mode 3 (client)
                    udp.Send(request, request.Length);
                    IPEndPoint from = null;
                    byte[] answer = udp.Receive(ref from);
                    if (answer.Length < 48)
                    {
                        return null;
                    }
                    uint seconds = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(answer, 40));
                    uint fraction = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(answer, 44));
                    DateTime utc = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                        .AddSeconds(seconds).AddTicks((long)(fraction * (double)TimeSpan.TicksPerSecond / 4294967296.0));
                    return utc.ToLocalTime();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Dispose()
        {
        }

        // The page quotes names as a command line would; the controller keeps them unquoted.
        private static string Unquote(string value)
        {
            return value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"' ? value.Substring(1, value.Length - 2) : value;
        }
    }
}

// Stand-in for the pendant's resource manager and fonts: plain English texts for the keys the
// Regional Settings page asks for, blank images and plain fonts.
using System.Collections.Generic;
using System.Drawing;

namespace DRAVEVIO.Robotics.Tps.Resources
{
    public class TpsResourceManager
    {
        private static readonly Dictionary<string, string> _texts = new Dictionary<string, string>
        {
            { "COMMON_TXT_YEAR", "Year" },
            { "COMMON_TXT_MONTH", "Month" },
            { "COMMON_TXT_DAY", "Day" },
            { "COMMON_TXT_HOUR", "Hour" },
            { "COMMON_TXT_MINUTE", "Minute" },
            { "COMMON_TXT_DATE", "Date" },
            { "COMMON_TXT_TIME", "Time" },
            { "COMMON_TXT_SUCCESS", "Success" },
            { "COMMON_TXT_VIRTUALCONTROLLER", "This is a virtual controller: the settings are not saved." },
            { "VIEWCPD_TXT_CONTROL", "Date and Time" },
            { "VIEWCPDT_TXT_FILESNOTFOUND", "The time zone tables were not found. Only manual time can be set." },
            { "VIEWCAL_TXT_GTPUERROR", "Error" },
            { "VIEWIO_TXT_FLTPNL_SETTINGS", "Settings" },
            { "VIEWRCO_TXT_CMDCLOSE", "Close" },
            { "VIEWRDA_TXT_WARNING", "Warning" },
            { "VIEWUAS_TXT_ACCDENIED", "Access Denied" },
            { "VIEWUAS_TXT_ACCDENIEDMSG", "You have no right to change the controller's properties." },
            { "VIEWTIMESERVER_TXT_COUNTRY", "Country" },
            { "VIEWTIMESERVER_TXT_LISTOFCOUNTRY", "List of countries" },
            { "VIEWTIMESERVER_TXT_TIMEZONE", "Time Zone" },
            { "VIEWTIMESERVER_TXT_NETWORKTIME", "Network Time" },
            { "VIEWTIMESERVER_TXT_MANUALTIME", "Manual Time" },
            { "VIEWTIMESERVER_TXT_NAME", "Time Server URL or IP Address" },
            { "VIEWTIMESERVER_TXT_STRING", "Enter URL or IP address of time server" },
            { "VIEWTIMESERVER_TXT_TESTCON", "Test Time Server" },
            { "VIEWTIMESERVER_TXT_TEST_SUCCESS_MSG", "Time server {0} answered.\nTime zone: {1}\nDate: {2}\nTime: {3}" },
            { "VIEWTIMESERVER_TXT_TEST_FAILED_MSG", "Time server {0} did not answer." },
            { "VIEWTIMESERVER_TXT_EMPTYSTRING", "No time server is entered." },
            { "VIEWTIMESERVER_TEXT_EMPTYADDRESS", "Enter the URL or IP address of a time server." },
            { "VIEWTIMESERVER_TXT_TIMEZONE_STRINGEMPTY_MSG", "There are no time zones for {0}." },
        };

        /// <summary>The text of a key; an unknown key gives itself.</summary>
        public string GetString(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : key;
        }

        public Image GetImage(string name)
        {
            return new Bitmap(32, 32);
        }
    }

    public static class TpsFont
    {
        public static readonly Font Font12 = new Font(FontFamily.GenericSansSerif, 12, GraphicsUnit.Pixel);
        public static readonly Font Font12b = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold, GraphicsUnit.Pixel);
    }
}

// Test helpers: open the page as the example host does, and read what it shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Controls;
using DRAVEVIO.Robotics.Tps.ControlPanel;
using DRAVEVIO.Robotics.Tps.Resources;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RegionalSettings.Tests
{
    /// <summary>Each test starts with a controller that has no zone and no server, and all rights.</summary>
    public abstract class Pendant : IDisposable
    {
        protected static readonly TpsResourceManager Texts = new TpsResourceManager();
        protected readonly Controller Controller = new Controller();
        /// <summary>What reached the controller since the page opened: the commands it printed.</summary>
        protected readonly StringWriter Sent = new StringWriter();
        private readonly TextWriter _out = Console.Out;

        protected Pendant()
        {
            Environment.SetEnvironmentVariable("UAS_DENIED_GRANTS", null);
            Environment.SetEnvironmentVariable("UASViewLevel_level", null);
            Controller.SetTimeZone(string.Empty);
            Controller.SetTimeServer(string.Empty);
            Controller.SetTime(DateTime.Now, true);
            Console.SetOut(Sent);
        }

        public void Dispose()
        {
            // A page that is closed may show a message box in turn.
            while (Application.OpenForms.Count > 0)
            {
                Application.OpenForms[0].Dispose();
            }
            Console.SetOut(_out);
        }

        protected static string Placeholder
        {
            get { return "<" + Texts.GetString("VIEWTIMESERVER_TXT_STRING") + ">"; }
        }

        /// <summary>Creates, installs and shows the page, and uninstalls it when it closes.</summary>
        protected TpsControlPanelRegionalSettings Open()
        {
            TpsControlPanelRegionalSettings page = new TpsControlPanelRegionalSettings();
            page.Install(null, null);
            page.FormClosed += delegate { page.Uninstall(); };
            page.Show();
            Sent.GetStringBuilder().Clear();
            return page;
        }

        protected static T Field<T>(object page, string name)
        {
            return (T)page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
        }

        protected static string Text(object page, string name)
        {
            return Field<Control>(page, name).Text;
        }

        /// <summary>The date and time fields: year-month-day hour:minute.</summary>
        protected static string Shown(object page)
        {
            return string.Format("{0}-{1}-{2} {3}:{4}", Text(page, "_lbYear"), Text(page, "_lbMonth"), Text(page, "_lbDay"), Text(page, "_lbHour"), Text(page, "_lbMinute"));
        }

        /// <summary>The open message boxes, as "caption: text", and closes them.</summary>
        protected static List<string> TakeMessages()
        {
            List<string> messages = new List<string>();
            foreach (GTPUMessageBox box in Application.OpenForms.OfType<GTPUMessageBox>().ToList())
            {
                messages.Add(box.Text + ": " + box.Controls.OfType<Label>().Single().Text);
                box.Close();
            }
            return messages;
        }

        protected static string Message(string captionKey, string textKey, params object[] args)
        {
            return Texts.GetString(captionKey) + ": " + string.Format(Texts.GetString(textKey), args);
        }

        /// <summary>Selects the entry with this text in one of the page's combo boxes.</summary>
        protected static void Pick(object page, string combo, string text)
        {
            ComboBox box = Field<ComboBox>(page, combo);
            box.SelectedIndex = box.FindStringExact(text);
        }

        private static void Raise(object target, string method, EventArgs e)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { e });
        }

        protected static void Press(object page, string button)
        {
            Raise(Field<Control>(page, button), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        protected static void Release(object page, string button)
        {
            Raise(Field<Control>(page, button), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        protected static void Tap(object page, string button)
        {
            Press(page, button);
            Release(page, button);
        }

        /// <summary>One tick of the page's repeat timer.</summary>
        protected static void Tick(object page)
        {
            Raise(Field<Timer>(page, "_timer1"), "OnTick", EventArgs.Empty);
        }

        /// <summary>The visible button of a window with this text.</summary>
        protected static Button Find(Control root, string text)
        {
            foreach (Control child in root.Controls)
            {
                Button found = child.Text == text && child is Button ? (Button)child : Find(child, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

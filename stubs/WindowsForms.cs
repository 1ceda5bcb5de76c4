// Stand-in for the pendant's own Windows Forms controls: plain System.Windows.Forms controls
// with the few members the pages use.
using System.Collections.Generic;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    public enum LineStyle
    {
        Single
    }

    public enum HorAlign
    {
        Left
    }

    public class GroupBox : System.Windows.Forms.GroupBox
    {
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public LineStyle LineStyle { get; set; }

        public HorAlign HorizontalAlign { get; set; }
    }

    public class Button : System.Windows.Forms.Button
    {
    }

    public class RadioButton : System.Windows.Forms.RadioButton
    {
    }

    /// <summary>The commands of a view; the view frame shows them in its command bar.</summary>
    public class MainMenu
    {
        public List<MenuItem> MenuItems { get; } = new List<MenuItem>();
    }

    /// <summary>A command of the command bar.</summary>
    public class MenuItem : System.Windows.Forms.Button
    {
        public MenuItem(string text)
        {
            Text = text;
        }
    }
}

// Stand-in for the pendant's view frame, message box and keyboard pad: plain Windows Forms
// windows that let a page run on a desktop. Not the real pendant framework.
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Controls
{
    /// <summary>
    /// The view frame of a page: the page's area (MainPanel) above a command bar holding the
    /// page's menu items and the OK (action) and Cancel items.
    /// </summary>
    public class GTPUMasterDialog : Form
    {
        private readonly FlowLayoutPanel _commandBar = NewButtonBar();
        private readonly System.Windows.Forms.Button _actionItem = new System.Windows.Forms.Button();
        private readonly System.Windows.Forms.Button _cancelItem = new System.Windows.Forms.Button();

        public GTPUMasterDialog()
        {
            ClientSize = new Size(640, 390);
            MainPanel = new Panel { Dock = DockStyle.Fill };
            _cancelItem.Text = "Cancel";
            _cancelItem.Click += (sender, e) => CancelItem_Click(sender, e);
            _actionItem.Text = "OK";
            _actionItem.Click += (sender, e) => ActionItem_Click(sender, e);
            _commandBar.Controls.Add(_cancelItem);
            _commandBar.Controls.Add(_actionItem);
            Controls.Add(MainPanel);
            Controls.Add(_commandBar);
        }

        public Panel MainPanel { get; }

        public new DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu Menu { get; set; }

        public new Image Icon { get; set; }

        public bool ActionItemEnabled
        {
            get { return _actionItem.Enabled; }
            set { _actionItem.Enabled = value; }
        }

        public bool CancelItemEnabled
        {
            get { return _cancelItem.Enabled; }
            set { _cancelItem.Enabled = value; }
        }

        protected virtual void ActionItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected virtual void CancelItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>A bar of buttons along the bottom of a window, the first added on the right.</summary>
        internal static FlowLayoutPanel NewButtonBar()
        {
            return new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
        }

        protected override void OnLoad(EventArgs e)
        {
            if (Menu != null)
            {
                foreach (DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem item in Menu.MenuItems)
                {
                    _commandBar.Controls.Add(item);
                }
            }
            base.OnLoad(e);
        }
    }

    /// <summary>
    /// A message box that does not block: it closes on any of its buttons. The pages here pass
    /// no callback (the second argument), so none is called.
    /// </summary>
    public class GTPUMessageBox : Form
    {
        private GTPUMessageBox(string text, string caption, string[] buttonTexts)
        {
            Text = caption;
            ClientSize = new Size(400, 160);
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            FlowLayoutPanel buttons = GTPUMasterDialog.NewButtonBar();
            foreach (string buttonText in buttonTexts)
            {
                System.Windows.Forms.Button button = new System.Windows.Forms.Button { Text = buttonText };
                button.Click += delegate { Close(); };
                buttons.Controls.Add(button);
            }
            Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, Padding = new Padding(10) });
            Controls.Add(buttons);
        }

        public static void Show(Control parent, EventHandler closed, string text, string caption, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            // The buttons' texts are the words of the enum's name: OKCancel gives OK and Cancel.
            string[] buttonTexts = Regex.Matches(buttons.ToString(), "OK|[A-Z][a-z]+").Cast<Match>().Select(word => word.Value).ToArray();
            ShowOver(parent, new GTPUMessageBox(text, caption, buttonTexts));
        }

        public static void Show(Control parent, EventHandler closed, string text, string caption, MessageBoxIcon icon, string[] buttonTexts, object tag)
        {
            ShowOver(parent, new GTPUMessageBox(text, caption, buttonTexts));
        }

        // A box raised while its page is still being built is shown with the page, in front of it.
        private static void ShowOver(Control parent, GTPUMessageBox box)
        {
            Form page = parent.FindForm();
            if (page == null || page.Visible)
            {
                box.Show();
                return;
            }
            EventHandler shown = null;
            shown = delegate
            {
                page.VisibleChanged -= shown;
                box.Show();
            };
            page.VisibleChanged += shown;
        }
    }

    /// <summary>The keyboard pad: a text box with OK and Cancel, shown without blocking.</summary>
    public class AlphaPad : Form
    {
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Top };

        public AlphaPad()
        {
            ClientSize = new Size(400, 80);
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            FlowLayoutPanel buttons = GTPUMasterDialog.NewButtonBar();
            AddButton(buttons, "Cancel", DialogResult.Cancel);
            AddButton(buttons, "OK", DialogResult.OK);
            Controls.Add(_textBox);
            Controls.Add(buttons);
        }

        public string SelectedText
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        public void ShowMe(Control owner)
        {
            Show();
        }

        private void AddButton(FlowLayoutPanel buttons, string text, DialogResult result)
        {
            System.Windows.Forms.Button button = new System.Windows.Forms.Button { Text = text };
            button.Click += delegate
            {
                DialogResult = result;
                Close();
            };
            buttons.Controls.Add(button);
        }
    }
}

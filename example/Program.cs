// The host's part, as the pendant's control panel does it: create the page, install it, show it,
// and uninstall it when it is closed.
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.ControlPanel;

static class Program
{
    static void Main()
    {
        TpsControlPanelRegionalSettings page = new TpsControlPanelRegionalSettings();
        page.Install(null, null);
        page.FormClosed += delegate { page.Uninstall(); };
        Application.Run(page);
    }
}

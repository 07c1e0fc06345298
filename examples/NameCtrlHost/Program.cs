// Example: Office's part for the person-name control (012). It creates the name control, asks
// for the status of a name in the address book (stubs/Redemption/addressbook.xml) and shows the
// control's icon at the mouse; then it clicks the icon and the Mobile number with xdotool, the way
// a user's clicks reach the form under Xvfb. The call reaches the tray program through the COM API.
//   mono bin/NameCtrlHost.exe ["Ann Lee"]      (needs DISPLAY and xdotool)
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PersonNameDisplay;

class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        string name = args.Length > 0 ? args[0] : "Ann Lee";
        var control = new CalranexNameCtrl();
        Console.WriteLine("GetStatus: " + control.GetStatus(name, ""));
        var steps = new Timer { Interval = 1000 };
        int step = 0;
        steps.Tick += delegate
        {
            CallMenu menu = Application.OpenForms.OfType<CallMenu>().FirstOrDefault();
            switch (step++)
            {
                case 0:
                    XDoTool("mousemove 300 300");
                    control.ShowOOUI(name, 0, 0, 0);
                    Console.WriteLine("icon shown at " + Application.OpenForms.OfType<CallMenu>().First().Location);
                    break;
                case 1:
                    XDoTool("click 1");
                    break;
                case 2:
                    var numbers = menu.CallMenuStrip.Items.OfType<ToolStripMenuItem>().Where(i => i.Available).ToList();
                    Console.WriteLine("menu: " + string.Join(" | ", numbers.Select(i => i.Text)));
                    ToolStripMenuItem mobile = numbers.FirstOrDefault(i => i.Text.StartsWith("Call Mobile"));
                    if (mobile == null)
                    {
                        Console.WriteLine(name + " has no mobile number in the address book.");
                        Application.Exit();
                        break;
                    }
                    Rectangle bounds = mobile.Bounds;
                    Point point = menu.CallMenuStrip.PointToScreen(new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
                    XDoTool("mousemove " + point.X + " " + point.Y + " click 1");
                    Console.WriteLine("clicked " + mobile.Text);
                    break;
                default:
                    Application.Exit();
                    break;
            }
        };
        steps.Start();
        Application.Run();
    }

    static void XDoTool(string arguments)
    {
        Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }).WaitForExit();
    }
}

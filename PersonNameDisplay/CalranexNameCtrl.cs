/*
 * Supplies a NAMELib name control that reports presence as enabled and pops up a call menu for a
 * name. GetStatus has the shared NameServer instance build a menu for the name, and ShowOOUI later
 * fetches that menu from the same instance and opens it at the cursor.
 */
using NAMELib;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PersonNameDisplay
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class CalranexNameCtrl : NameCtrlClass
    {
        /// <summary>
        /// Reported through PresenceEnabled; nothing here changes it, so it stays 1.
        /// </summary>
        int PresenceIsEnabled = 1;

        public CalranexNameCtrl()
            : base()
        {
        }

        public override object OnStatusChange
        {
            set
            {
                base.OnStatusChange = value;
            }
        }

        public override int PresenceEnabled
        {
            get
            {
                return PresenceIsEnabled;
            }
        }

        public override void DoAccelerator()
        {
        }

        /// <summary>
        /// Returns 1 for every name, and bstrId is not used.
        /// </summary>
        public override int GetStatus(string bstrName, string bstrId)
        {
            NameServer ns = NameServer.Instance();

            ns.addMenuFor(bstrName);
            
            return 1;
        }

        public override void HideOOUI()
        {
        }

        public override void ShowOOUI(string bstrName, int iInputType, int xLeft, int yTop)
        {
            // Offsets the cursor by 8 pixels so the menu opens under the pointer; a cursor at
            // (300, 200) places it at (292, 192), and xLeft and yTop are not used.
            int left       = Form.MousePosition.X - 8;
            int top        = Form.MousePosition.Y - 8;
            NameServer ns  = NameServer.Instance();
            CallMenu menu  = ns.getMenuFor(bstrName);

            if (menu != null)
            {
                menu.SetDesktopLocation(left, top);
                menu.Show();
            }
            else
                MessageBox.Show("Menu null!");
        }


    }
}

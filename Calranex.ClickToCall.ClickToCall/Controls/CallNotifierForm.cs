/*
 * A topmost tool window that shows a placed call: the contact, the number with its type, and the
 * phone used, plus an End Call button. Set fills the labels, keeps the dialer and starts a timer
 * that closes the window after 15 seconds. The End Call button asks that dialer to end the call
 * and closes the window at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Calranex.ClickToCall.ClickToCall;

namespace Calranex.ClickToCall.Controls.NotifyWindow
{
    /// <summary>
    /// A small window per call: who is called, on which number, from which phone, with a button
    /// that ends the call through the dialer that placed it. It closes itself after a while.
    /// </summary>
    public class CallNotifierForm : Form
    {
        private const int DisplayMilliseconds = 15000;
        private readonly Label labelContact = new Label();
        private readonly Label labelNumber = new Label();
        private readonly Label labelPhone = new Label();
        private readonly Button buttonEndCall = new Button();
        private readonly Timer closeTimer = new Timer();
        /// <summary>
        /// Null until Set runs, which is why the End Call handler checks it.
        /// </summary>
        private ClickToCallDialer dialer;

        public CallNotifierForm()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(260, 96);
            Text = "Click to Call";
            // The three labels are stacked 20 pixels apart starting at y=6, so their tops are 6,
            // 26 and 46, which leaves the button row at y=66 clear.
            int top = 6;
            foreach (Label label in new[] { labelContact, labelNumber, labelPhone })
            {
                label.SetBounds(8, top, 244, 18);
                Controls.Add(label);
                top += 20;
            }
            labelContact.Font = new Font(Font, FontStyle.Bold);
            buttonEndCall.Text = "End Call";
            buttonEndCall.SetBounds(176, 66, 76, 24);
            buttonEndCall.Click += new EventHandler(buttonEndCall_Click);
            Controls.Add(buttonEndCall);
            closeTimer.Interval = DisplayMilliseconds;
            // Closing on the first tick ends the display.
            closeTimer.Tick += delegate { Close(); };
        }

        public void Set(string contactName, string phoneNumberType, string phoneNumber, string phoneLabel, ClickToCallDialer dialer)
        {
            this.dialer = dialer;
            labelContact.Text = contactName;
            // An empty type drops the prefix: type "Mobile" with number "555" shows "Mobile: 555",
            // while an empty type shows just "555".
            labelNumber.Text = (phoneNumberType.Length > 0 ? phoneNumberType + ": " : "") + phoneNumber;
            labelPhone.Text = phoneLabel;
            closeTimer.Start();
        }

        private void buttonEndCall_Click(object sender, EventArgs e)
        {
            // The window closes even when no dialer was given.
            if (dialer != null)
                dialer.EndCall();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is not in a container or in Controls, so it is disposed here explicitly.
            if (disposing)
                closeTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}

/*
 * A borderless, topmost splash window showing the program's title, run on its own background STA
 * thread with its own message loop. ShowSplashScreen starts that thread unless a splash already
 * exists. CloseForm waits for the window to appear, then queues Close onto the splash thread. The
 * shown event links the two: the form sets it on Shown and CloseForm waits on it.
 */
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Calranex.ClickToCall.Common.i18n;

namespace Calranex.ClickToCall.ClickToCall
{
    /// <summary>
    /// The start-up splash window. ShowSplashScreen returns at once: the window runs on a thread
    /// of its own until CloseForm.
    /// </summary>
    public class SplashScreen : Form
    {
        private static SplashScreen splashForm;
        /// <summary>
        /// Reset by each ShowSplashScreen call and set once the window is first shown.
        /// </summary>
        private static readonly ManualResetEvent shown = new ManualResetEvent(false);

        private SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(360, 120);
            BackColor = Color.White;
            Label title = new Label();
            title.Text = new ResourceManager("Calranex.ClickToCall.ClickToCall.ClickToCallForm", typeof(SplashScreen).Assembly)
                .GetString(ClickToCallFormResourceKeys.CLICK_CALL_TITLE, Locale.Instance.CurrentCulture);
            title.Font = new Font(Font.FontFamily, 16, FontStyle.Bold);
            title.TextAlign = ContentAlignment.MiddleCenter;
            title.Dock = DockStyle.Fill;
            Controls.Add(title);
            Shown += delegate { shown.Set(); };
        }

        public static void ShowSplashScreen()
        {
            // A second call while a splash exists does nothing.
            if (splashForm != null)
                return;
            shown.Reset();
            Thread thread = new Thread(delegate ()
            {
                splashForm = new SplashScreen();
                // Application.Run gives this thread its own message loop, which ends when the form
                // closes.
                Application.Run(splashForm);
            });
            thread.IsBackground = true;
            // Windows Forms windows need an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void CloseForm()
        {
            // Waits at most 5 seconds for Shown, so closing cannot block start-up indefinitely if
            // the window never appears.
            shown.WaitOne(5000);
            SplashScreen form = splashForm;
            splashForm = null;
            // The form belongs to the splash thread, so Close is queued there with BeginInvoke;
            // without a handle there is no window to close yet.
            if (form != null && form.IsHandleCreated)
                form.BeginInvoke(new MethodInvoker(form.Close));
        }
    }
}

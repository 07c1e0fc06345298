/*
 * Keeps one shared list of open notifier windows. AddNotifier records a window, drops it from the
 * list when it closes, and shows it at the bottom right of the primary screen's working area,
 * raised by one window height for each notifier already open. closeLastNotifier closes the most
 * recently added window that is still open.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Calranex.ClickToCall.Controls.NotifyWindow
{
    /// <summary>
    /// Keeps the call notifiers that are open, stacked upwards from the bottom right of the screen.
    /// </summary>
    public class NotifyManager
    {
        private static readonly NotifyManager instance = new NotifyManager();
        private readonly List<Form> notifiers = new List<Form>();

        public static NotifyManager Instance
        {
            get { return instance; }
        }

        public void AddNotifier(Form notifier)
        {
            notifiers.Add(notifier);
            // Removing a window on FormClosed keeps the count, and so the next window's offset,
            // limited to windows that are still open.
            notifier.FormClosed += delegate { notifiers.Remove(notifier); };
            var area = Screen.PrimaryScreen.WorkingArea;
            notifier.StartPosition = FormStartPosition.Manual;
            // The offset uses the count after the add, so a third open notifier of height 96 sits
            // 288 pixels above the working-area bottom.
            notifier.Location = new System.Drawing.Point(area.Right - notifier.Width,
                area.Bottom - notifier.Height * notifiers.Count);
            notifier.Show();
        }

        public void closeLastNotifier()
        {
            if (notifiers.Count > 0)
                notifiers[notifiers.Count - 1].Close();
        }
    }
}

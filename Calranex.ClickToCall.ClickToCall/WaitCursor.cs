using System;
using System.Windows.Forms;

namespace Calranex.ClickToCall.ClickToCall
{   /// <summary>
    /// Represents a disposable mouse cursor.  When Dispose is called, the mouse
    /// cursor reverts back to it's previous appearance.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private Cursor saved = null;

        /// <summary>
        /// Constructor.  Creates a new instance of the WaitCursor class.
        /// </summary>
        /// <param name="newCursor">new Cursor to use</param>
        public WaitCursor(Cursor newCursor)
        {
            // Saved before the swap so Dispose can restore it; nested instances restore correctly
            // only when disposed in reverse order, as using blocks do.
            saved = Cursor.Current;
            Cursor.Current = newCursor;
        }

        #region IDisposable Members

        /// <summary>
        /// Restores the current mouse cursor to it's previous value.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls just reapply the same saved cursor.
            Cursor.Current = saved;
        }

        #endregion
    }
}

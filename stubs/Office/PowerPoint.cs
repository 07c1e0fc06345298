// Stand-in of PowerPoint's application object (Microsoft.Office.Interop.PowerPoint), with only what
// the add-in calls: the active window's text or slide selection, the command bars and the two events.
namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void SelectionChangeEventHandler(Selection Sel);

    public delegate void BeforeRightClickEventHandler(Selection Sel, ref bool Cancel);

    public class TextRange
    {
        public string Text { get; set; } = "";
    }

    public class Selection
    {
        private readonly TextRange textRange = new TextRange();

        internal bool HasText { get; set; } = true;

        /// <summary>As in PowerPoint, a selected slide has no text range: reading it throws.</summary>
        public TextRange TextRange
        {
            get
            {
                if (!HasText)
                    throw new System.Runtime.InteropServices.COMException("Nothing appropriate is currently selected.");
                return textRange;
            }
        }
    }

    public class DocumentWindow
    {
        public Selection Selection { get; } = new Selection();
    }

    public class Application
    {
        public event SelectionChangeEventHandler WindowSelectionChange;
        public event BeforeRightClickEventHandler WindowBeforeRightClick;

        public string Name { get { return "Microsoft PowerPoint"; } }
        public DocumentWindow ActiveWindow { get; } = new DocumentWindow();
        public Microsoft.Office.Core.CommandBars CommandBars { get; } = new Microsoft.Office.Core.CommandBars();

        /// <summary>The user selects text on a slide.</summary>
        public void Select(string text)
        {
            ActiveWindow.Selection.HasText = true;
            ActiveWindow.Selection.TextRange.Text = text;
            if (WindowSelectionChange != null)
                WindowSelectionChange(ActiveWindow.Selection);
        }

        /// <summary>The user selects a whole slide.</summary>
        public void SelectSlide()
        {
            ActiveWindow.Selection.HasText = false;
            if (WindowSelectionChange != null)
                WindowSelectionChange(ActiveWindow.Selection);
        }

        /// <summary>The user right-clicks the selection; the host then shows the "Text" menu.</summary>
        public void RightClick()
        {
            bool cancel = false;
            if (WindowBeforeRightClick != null)
                WindowBeforeRightClick(ActiveWindow.Selection, ref cancel);
        }
    }
}

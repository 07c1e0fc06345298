// Stand-in of Word's application object (Microsoft.Office.Interop.Word), with only what the add-in
// calls: the active window's selection, the command bars and the two selection events.
namespace Microsoft.Office.Interop.Word
{
    public delegate void SelectionChangeEventHandler(Selection Sel);

    public delegate void BeforeRightClickEventHandler(Selection Sel, ref bool Cancel);

    public class Selection
    {
        public string Text { get; set; } = "";
    }

    public class Window
    {
        public Selection Selection { get; } = new Selection();
    }

    public class Application
    {
        public event SelectionChangeEventHandler WindowSelectionChange;
        public event BeforeRightClickEventHandler WindowBeforeRightClick;

        public string Name { get { return "Microsoft Word"; } }
        public Window ActiveWindow { get; } = new Window();
        public Microsoft.Office.Core.CommandBars CommandBars { get; } = new Microsoft.Office.Core.CommandBars();

        /// <summary>The user selects text.</summary>
        public void Select(string text)
        {
            ActiveWindow.Selection.Text = text;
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

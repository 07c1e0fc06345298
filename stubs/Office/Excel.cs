// Stand-in of Excel's application object (Microsoft.Office.Interop.Excel), with only what the add-in
// calls: the active worksheet with its selection events, and the command bars.
namespace Microsoft.Office.Interop.Excel
{
    public delegate void SelectionChangeEventHandler(Range Target);

    public delegate void BeforeRightClickEventHandler(Range Target, ref bool Cancel);

    public class Range
    {
        public object Text { get; set; } = "";
    }

    public class Worksheet
    {
        public event SelectionChangeEventHandler SelectionChange;
        public event BeforeRightClickEventHandler BeforeRightClick;

        /// <summary>The user selects a cell holding text.</summary>
        public void Select(string text)
        {
            if (SelectionChange != null)
                SelectionChange(new Range { Text = text });
        }

        /// <summary>The user right-clicks a cell; the host then shows the "Cell" menu.</summary>
        public void RightClick(string text)
        {
            bool cancel = false;
            if (BeforeRightClick != null)
                BeforeRightClick(new Range { Text = text }, ref cancel);
        }
    }

    public class Application
    {
        public string Name { get { return "Microsoft Excel"; } }
        public object ActiveSheet { get; } = new Worksheet();
        public Microsoft.Office.Core.CommandBars CommandBars { get; } = new Microsoft.Office.Core.CommandBars();
    }
}

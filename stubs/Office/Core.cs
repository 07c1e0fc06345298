// Stand-in of Office's shared command-bar types (Microsoft.Office.Core): plain classes that behave
// as a menu does. Add appends a control, Delete removes it, Execute on a button raises Click.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Core
{
    public enum MsoControlType { msoControlButton = 1, msoControlPopup = 10 }

    public enum MsoButtonStyle { msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }

    public enum MsoBarProtection { msoBarNoProtection = 0, msoBarNoCustomize = 1 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public delegate void _CommandBarsEvents_OnUpdateEventHandler();

    /// <summary>The host's handle on a loaded add-in.</summary>
    public class COMAddIn
    {
        public string ProgId { get; set; }
        public object Object { get; set; }
    }

    public class CommandBars : IEnumerable
    {
        private readonly Dictionary<string, CommandBar> bars = new Dictionary<string, CommandBar>();

        public event _CommandBarsEvents_OnUpdateEventHandler OnUpdate;

        /// <summary>The named bar; a name not seen before gets a new, empty bar.</summary>
        public CommandBar this[object index]
        {
            // Office itself raises an error for a bar name it does not know, rather than creating
            // a bar.
            get
            {
                CommandBar bar;
                if (!bars.TryGetValue((string)index, out bar))
                    bars[(string)index] = bar = new CommandBar((string)index);
                return bar;
            }
        }

        /// <summary>What the host does when its bars change state, e.g. when a menu opens.</summary>
        public void Update()
        {
            if (OnUpdate != null)
                OnUpdate();
        }

        public IEnumerator GetEnumerator()
        {
            return bars.Values.GetEnumerator();
        }
    }

    public class CommandBar
    {
        public CommandBar(string name)
        {
            Name = name;
            Controls = new CommandBarControls();
        }

        public string Name { get; set; }
        public CommandBarControls Controls { get; private set; }
        public MsoBarProtection Protection { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; }
    }

    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        public int Count
        {
            get { return controls.Count; }
        }

        public CommandBarControl this[object index]
        {
            get { return controls[Convert.ToInt32(index) - 1]; }
        }

        /// <summary>
        /// This stub ignores Id, Parameter and Temporary, and any type other than msoControlPopup
        /// yields a button. In Office, an Id adds that built-in control, and a Temporary control is
        /// removed when the application closes.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl control = Type is MsoControlType && (MsoControlType)Type == MsoControlType.msoControlPopup
                ? (CommandBarControl)new CommandBarPopup() : new CommandBarButton();
            control.Parent = this;
            if (Before is int && (int)Before >= 1 && (int)Before <= controls.Count)
                controls.Insert((int)Before - 1, control);
            else
                controls.Add(control);
            return control;
        }

        internal void Remove(CommandBarControl control)
        {
            controls.Remove(control);
        }

        public IEnumerator GetEnumerator()
        {
            return controls.ToList().GetEnumerator();
        }
    }

    public class CommandBarControl
    {
        public string Tag { get; set; } = "";
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        internal CommandBarControls Parent { get; set; }

        public void Delete(object Temporary)
        {
            if (Parent != null)
                Parent.Remove(this);
            Parent = null;
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        public MsoButtonStyle Style { get; set; }
        public stdole.IPictureDisp Picture { get; set; }
        public stdole.IPictureDisp Mask { get; set; }

        /// <summary>A user's click on the button.</summary>
        public void Execute()
        {
            bool cancel = false;
            if (Click != null)
                Click(this, ref cancel);
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        public CommandBarPopup()
        {
            CommandBar = new CommandBar("");
        }

        /// <summary>The popup's own bar, which holds its controls.</summary>
        public CommandBar CommandBar { get; private set; }

        public CommandBarControls Controls
        {
            get { return CommandBar.Controls; }
        }
    }
}

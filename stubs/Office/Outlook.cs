// Stand-in of Outlook's application object (Microsoft.Office.Interop.Outlook), with only what the
// contacts add-in calls: explorers with their command bars, selection, current folder and Activate
// and Close events; the MAPI namespace's default folders; contact items.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderOutbox = 4, olFolderInbox = 6, olFolderContacts = 10 }

    public delegate void ExplorerEvents_ActivateEventHandler();

    public delegate void ExplorerEvents_CloseEventHandler();

    public class MAPIFolder
    {
        public string FolderPath { get; set; }
    }

    public class NameSpace
    {
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> folders = new Dictionary<OlDefaultFolders, MAPIFolder>();

        /// <summary>The store's folder of that kind, e.g. \\Personal Folders\Outbox.</summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            MAPIFolder folder;
            if (!folders.TryGetValue(FolderType, out folder))
                folders[FolderType] = folder = new MAPIFolder { FolderPath = @"\\Personal Folders\" + FolderType.ToString().Substring("olFolder".Length) };
            return folder;
        }
    }

    /// <summary>The selected items; indexes start at 1, as in Outlook.</summary>
    public class Selection
    {
        internal readonly List<object> Items = new List<object>();

        public object this[object Index]
        {
            get { return Items[(int)Index - 1]; }
        }
    }

    public interface Explorer
    {
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        Selection Selection { get; }
        MAPIFolder CurrentFolder { get; set; }
    }

    public class ExplorerClass : Explorer
    {
        private readonly Application application;

        public event ExplorerEvents_ActivateEventHandler ExplorerEvents_Event_Activate;
        public event ExplorerEvents_CloseEventHandler ExplorerEvents_Event_Close;

        internal ExplorerClass(Application application, MAPIFolder folder)
        {
            this.application = application;
            CurrentFolder = folder;
        }

        public Microsoft.Office.Core.CommandBars CommandBars { get; } = new Microsoft.Office.Core.CommandBars();
        public Selection Selection { get; } = new Selection();
        public MAPIFolder CurrentFolder { get; set; }

        public void AddToSelection(object Item)
        {
            Selection.Items.Add(Item);
        }

        public void ClearSelection()
        {
            Selection.Items.Clear();
        }

        /// <summary>The window comes to the front and becomes the active explorer.</summary>
        public void Activate()
        {
            application.Explorers.Remove(this);
            application.Explorers.Add(this);
            if (ExplorerEvents_Event_Activate != null)
                ExplorerEvents_Event_Activate();
        }

        /// <summary>The window closes; the explorer opened before it becomes the active one.</summary>
        public void Close()
        {
            application.Explorers.Remove(this);
            if (ExplorerEvents_Event_Close != null)
                ExplorerEvents_Event_Close();
        }
    }

    public class ContactItem
    {
        public string LastNameAndFirstName { get; set; }
        public string FileAs { get; set; }
        public string CompanyName { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
    }

    public class Application
    {
        private readonly NameSpace mapi = new NameSpace();

        /// <summary>Starts with one explorer on the Inbox.</summary>
        public Application()
        {
            OpenExplorer(mapi.GetDefaultFolder(OlDefaultFolders.olFolderInbox));
        }

        /// <summary>The open explorers; the last one is the active one.</summary>
        public List<ExplorerClass> Explorers { get; } = new List<ExplorerClass>();

        public Explorer ActiveExplorer()
        {
            return Explorers.Count > 0 ? Explorers[Explorers.Count - 1] : null;
        }

        public NameSpace GetNamespace(string Type)
        {
            return mapi;
        }

        /// <summary>The user opens a new Outlook window on a folder; it becomes the active explorer.</summary>
        public ExplorerClass OpenExplorer(MAPIFolder folder)
        {
            var explorer = new ExplorerClass(this, folder);
            Explorers.Add(explorer);
            return explorer;
        }
    }
}

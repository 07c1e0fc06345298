// Example: Outlook's part for the contacts add-in (004 + 011) on the Office stand-in. It loads the
// add-in into an Outlook application whose active explorer has a contact selected, lets the
// command bars update as when the context menu opens, prints the menu it finds and clicks the
// first number, which reaches the tray program through the COM API.
//   mono bin/OutlookHost.exe
using System;
using System.Linq;
using Calranex.ClickToCall.Addins.Contacts;
using Extensibility;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

class Program
{
    static void Main()
    {
        var outlook = new Outlook.Application();
        var explorer = outlook.Explorers.Last();
        explorer.CurrentFolder = outlook.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
        explorer.AddToSelection(new Outlook.ContactItem
        {
            LastNameAndFirstName = "Lee, Ann",
            BusinessTelephoneNumber = "555 0101",
            HomeTelephoneNumber = "",
            MobileTelephoneNumber = "555 0100",
        });

        Array custom = new object[0];
        var addin = new Connect();
        addin.OnConnection(outlook, ext_ConnectMode.ext_cm_Startup, new COMAddIn(), ref custom);
        addin.OnStartupComplete(ref custom);
        explorer.CommandBars.Update();

        CommandBar menu = explorer.CommandBars["Context Menu"];
        CommandBarButton first = null;
        foreach (CommandBarPopup popup in menu.Controls.OfType<CommandBarPopup>())
        {
            var buttons = popup.Controls.Cast<CommandBarButton>().ToList();
            Console.WriteLine("Context Menu: " + popup.Caption + " > " + (buttons.Count == 0 ? "(no buttons)" : string.Join(" | ", buttons.Select(b => b.Caption))));
            first = first ?? buttons.FirstOrDefault();
        }
        if (first != null && first.Tag != "")
        {
            first.Execute();
            Console.WriteLine("clicked " + first.Caption);
        }
    }
}

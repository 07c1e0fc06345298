/*
 * Loads the Outlook contacts add-in and checks when it adds its "Call" popup to an explorer's
 * context menu. The popup appears for a contact selected in the Contacts folder, but not in the
 * Outbox or for a non-contact item, and it moves to the next explorer once the first closes. A
 * separate test builds the edit form on the tray program's UI thread and reads its prefilled
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Calranex.ClickToCall.Addins.Contacts;
using Extensibility;
using Microsoft.Office.Core;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ClickToCall.Tests
{
    /// <summary>
    /// The Outlook contacts add-in (004 + 011) on the Office stand-in. Under Mono the number buttons
    /// stop at ConvertImage (AxHost.GetIPictureFromPicture is not implemented), so these tests look
    /// for the Call popup that comes before them.
    /// </summary>
    [Collection("Services")]
    public class OutlookAddinTests
    {
        private readonly CallManagerFixture services;

        public OutlookAddinTests(CallManagerFixture services)
        {
            this.services = services;
        }

        /// <summary>
        /// Connects as at startup; OnConnection must run before OnStartupComplete.
        /// </summary>
        private static Connect Load(Outlook.Application outlook)
        {
            var addin = new Connect();
            Array custom = new object[0];
            addin.OnConnection(outlook, ext_ConnectMode.ext_cm_Startup, new COMAddIn(), ref custom);
            addin.OnStartupComplete(ref custom);
            return addin;
        }

        private static Outlook.MAPIFolder Folder(Outlook.Application outlook, Outlook.OlDefaultFolders folder)
        {
            return outlook.GetNamespace("MAPI").GetDefaultFolder(folder);
        }

        /// <summary>
        /// Points the explorer at Contacts and selects one contact with a mobile number and an
        /// empty home number, then hands the same explorer back.
        /// </summary>
        private static Outlook.ExplorerClass ExplorerOnAContact(Outlook.Application outlook, Outlook.ExplorerClass explorer)
        {
            explorer.CurrentFolder = Folder(outlook, Outlook.OlDefaultFolders.olFolderContacts);
            explorer.AddToSelection(new Outlook.ContactItem { LastNameAndFirstName = "Lee, Ann", MobileTelephoneNumber = "555 0100", HomeTelephoneNumber = "" });
            return explorer;
        }

        private static string[] Popups(Outlook.ExplorerClass explorer)
        {
            // Only CommandBarPopup controls on "Context Menu" are listed, by caption, so plain
            // buttons there are ignored.
            return explorer.CommandBars["Context Menu"].Controls.OfType<CommandBarPopup>().Select(p => p.Caption).ToArray();
        }

        [Fact]
        public void CommandBarUpdateAddsTheCallMenuForTheSelectedContact()
        {
            var outlook = new Outlook.Application();
            Outlook.ExplorerClass explorer = ExplorerOnAContact(outlook, outlook.Explorers.Last());
            Load(outlook);
            explorer.CommandBars.Update();
            Assert.Equal(new[] { "Call" }, Popups(explorer));
        }

        [Fact]
        public void AfterTheExplorerClosesTheMenuFollowsTheNextOne()
        {
            var outlook = new Outlook.Application();
            Outlook.ExplorerClass first = outlook.Explorers.Last();
            Load(outlook);
            // The add-in loads while only the first explorer exists. The second is opened
            // afterwards on the contacts folder, so the menu has to reach an explorer created
            // after loading.
            Outlook.ExplorerClass second = ExplorerOnAContact(outlook, outlook.OpenExplorer(Folder(outlook, Outlook.OlDefaultFolders.olFolderContacts)));
            first.Close();
            first.CommandBars.Update();
            // The closed explorer gets no popup even when its command bars are updated.
            Assert.Empty(Popups(first));
            Assert.Equal(new[] { "Call" }, Popups(second));
        }

        [Fact]
        public void NoMenuInTheOutboxOrForANonContact()
        {
            var outlook = new Outlook.Application();
            Outlook.ExplorerClass explorer = ExplorerOnAContact(outlook, outlook.Explorers.Last());
            Load(outlook);
            explorer.CurrentFolder = Folder(outlook, Outlook.OlDefaultFolders.olFolderOutbox);
            explorer.CommandBars.Update();
            Assert.Empty(Popups(explorer));

            explorer.CurrentFolder = Folder(outlook, Outlook.OlDefaultFolders.olFolderContacts);
            explorer.ClearSelection();
            // A plain string in the selection is not a ContactItem and gets no menu.
            explorer.AddToSelection("a mail item");
            explorer.CommandBars.Update();
            Assert.Empty(Popups(explorer));
        }

        [Fact]
        public void EditFormPrefilledWithTheFirstNumberReturnsItsTypeAndName()
        {
            string[] answer = null;
            services.Tray.Invoke(new Action(() =>
            {
                var numbers = new List<ContactNumberDetails> { new ContactNumberDetails("Ann Lee", "555 0100", "Mobile"), new ContactNumberDetails("Ann Lee", "555 0101", "Home") };
                // The form is built and disposed without being shown, and its properties already
                // hold the first entry of the list.
                using (var form = new EditNumberForm(new CultureInfo(1033), numbers))
                    answer = new[] { form.PhoneNumber, form.PhoneType, form.ContactName };
            }));
            Assert.Equal(new[] { "555 0100", "Mobile", "Ann Lee" }, answer);
        }
    }
}

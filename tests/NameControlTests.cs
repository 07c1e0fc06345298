/*
 * Drives the person-name control on the tray program's UI thread: it looks up a contact, opens its
 * call menu, clicks the icon and then a number item. It then checks that the call the tray
 * receives carries the cleaned number, its type and the contact name. The menu is closed in a
 * finally block, so a failed assert leaves no form open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Calranex.ClickToCall.ClickToCall;
using PersonNameDisplay;
using Xunit;

namespace ClickToCall.Tests
{
    /// <summary>The person-name control (012) on the address book of stubs/Redemption.</summary>
    [Collection("Services")]
    public class NameControlTests
    {
        private readonly CallManagerFixture services;

        public NameControlTests(CallManagerFixture services)
        {
            this.services = services;
        }

        [Fact]
        public void IconMenuListsTheNumbersFoundAndANumberCalls()
        {
            // The control runs on a UI thread, as in Office: here the tray program's (Mono's forms
            // keep to one UI thread).
            Form host = services.Tray;
            CallMenu menu = null;
            List<ToolStripMenuItem> shown = null;
            try
            {
                host.Invoke(new Action(() =>
                {
                    var control = new CalranexNameCtrl();
                    Assert.Equal(1, control.GetStatus("Bob Stone", "bob@example.com"));
                    control.ShowOOUI("Bob Stone", 0, 0, 0);
                    // Last() takes the newest CallMenu, the one ShowOOUI has just opened.
                    menu = Application.OpenForms.OfType<CallMenu>().Last();
                    // A click on the icon: the form's Click event.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
                    // Only Available items count, so number slots left hidden are not in the list.
                    shown = menu.CallMenuStrip.Items.OfType<ToolStripMenuItem>().Where(item => item.Available).ToList();
                }));
                Assert.Equal(new[] { "Call Assistant (555 0111)", "Call Business (555 0110)", "Edit and Call..." }, shown.Select(item => item.Text));

                // BeginInvoke queues the click on the UI thread without waiting for it. shown[1]
                // is "Call Business", whose "555 0110" reaches the tray with the space removed.
                IpcCommandInfo call = services.CallReachingTray(() => host.BeginInvoke(new Action(shown[1].PerformClick)));
                Assert.Equal("5550110", call.PhoneNumber);
                Assert.Equal("Call Business", call.PhoneNumberType);
                Assert.Equal("Bob Stone", call.ContactName);
            }
            finally
            {
                host.Invoke(new Action(() => menu?.Close()));
            }
        }
    }
}

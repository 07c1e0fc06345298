/*
 * Loads the Office add-in into Word, Excel and PowerPoint objects and checks the Call items it
 * puts on their right-click menus. The caption follows the current selection or the right-clicked
 * cell, and an empty selection disables the item. Executing the item sends the cleaned number to
 * the tray and on to the call log.
 */
using System;
using System.Linq;
using Calranex.ClickToCall.Addins.MicrosoftOffice;
using Extensibility;
using Microsoft.Office.Core;
using Xunit;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace ClickToCall.Tests
{
    /// <summary>The Office add-in (003) hosted by the Office stand-in, calling the tray program.</summary>
    [Collection("Services")]
    public class OfficeAddinTests
    {
        private readonly CallManagerFixture services;

        public OfficeAddinTests(CallManagerFixture services)
        {
            this.services = services;
        }

        /// <summary>
        /// Connects the add-in as at startup with an empty custom array. OnStartupComplete comes
        /// after OnConnection, which is the order the extensibility interface uses.
        /// </summary>
        private static Connect Load(object application)
        {
            var addin = new Connect();
            Array custom = new object[0];
            addin.OnConnection(application, ext_ConnectMode.ext_cm_Startup, new COMAddIn(), ref custom);
            addin.OnStartupComplete(ref custom);
            return addin;
        }

        private static CommandBarButton Item(CommandBar menu, string kind)
        {
            // Items are found by the Tag "Calranex.<menu name>.<kind>". Single fails the test if
            // the add-in added none or more than one such item, and Cast fails if the menu holds a
            // control that is not a button.
            return menu.Controls.Cast<CommandBarButton>().Single(c => c.Tag == "Calranex." + menu.Name + "." + kind);
        }

        [Fact]
        public void WordSelectionBecomesTheCallItemAndCalls()
        {
            var word = new Word.Application();
            Load(word);
            CommandBar menu = word.CommandBars["Text"];
            word.Select("555 0105");
            word.Select("555 0105");
            word.RightClick();
            Assert.Equal("Call - 555 0105", Item(menu, "Call").Caption);
            Assert.Equal("Call with Edit - 555 0105...", Item(menu, "EditAndCall").Caption);

            var call = services.CallReachingTray(() => Item(menu, "Call").Execute());
            Assert.Equal("5550105", call.PhoneNumber);
            // Polls the call log up to 50 times at 200 ms, about ten seconds, before the final
            // assert.
            for (int i = 0; i < 50 && !services.CallLog.Contains("dest=5550105"); i++)
                System.Threading.Thread.Sleep(200);
            Assert.Contains("dest=5550105", services.CallLog);

            word.Select("");
            Assert.False(Item(menu, "Call").Enabled);
            Assert.Equal("Call", Item(menu, "Call").Caption);
        }

        [Fact]
        public void ExcelAndPowerPointGetTheItemsOnTheirMenus()
        {
            var excel = new Excel.Application();
            Load(excel);
            var sheet = (Excel.Worksheet)excel.ActiveSheet;
            sheet.Select("5550101");
            // The right-clicked cell, not the selected one, sets the caption.
            sheet.RightClick("5550102");
            Assert.Equal("Call - 5550102", Item(excel.CommandBars["Cell"], "Call").Caption);

            var powerPoint = new PPT.Application();
            Load(powerPoint);
            powerPoint.Select("5550103");
            powerPoint.Select("5550104");
            Assert.Equal("Call - 5550104", Item(powerPoint.CommandBars["Text"], "Call").Caption);
            // A slide selection holds no text, so the Call item ends up disabled.
            powerPoint.SelectSlide();
            powerPoint.RightClick();
            Assert.False(Item(powerPoint.CommandBars["Text"], "Call").Enabled);
        }
    }
}

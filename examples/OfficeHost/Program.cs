// Example: Office's part for the Office add-in (003) on the Office stand-in. It loads the add-in
// into a Word, an Excel and a PowerPoint application, selects a number, right-clicks, prints the
// context menu and clicks Call, which reaches the tray program through the COM API.
//   mono bin/OfficeHost.exe [number]
using System;
using System.Linq;
using Calranex.ClickToCall.Addins.MicrosoftOffice;
using Extensibility;
using Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PPT = Microsoft.Office.Interop.PowerPoint;

class Program
{
    static void Main(string[] args)
    {
        string number = args.Length > 0 ? args[0] : "555 0100";

        var word = new Word.Application();
        Load(word);
        word.Select(number);
        word.RightClick();
        Click(word.Name, word.CommandBars["Text"]);

        var excel = new Excel.Application();
        Load(excel);
        ((Excel.Worksheet)excel.ActiveSheet).RightClick(number);
        Click(excel.Name, excel.CommandBars["Cell"]);

        var powerPoint = new PPT.Application();
        Load(powerPoint);
        powerPoint.Select(number);
        powerPoint.RightClick();
        Click(powerPoint.Name, powerPoint.CommandBars["Text"]);
    }

    static void Load(object application)
    {
        Array custom = new object[0];
        var addin = new Connect();
        addin.OnConnection(application, ext_ConnectMode.ext_cm_Startup, new COMAddIn(), ref custom);
        addin.OnStartupComplete(ref custom);
    }

    static void Click(string host, CommandBar menu)
    {
        var items = menu.Controls.Cast<CommandBarButton>().ToList();
        Console.WriteLine(host + " menu: " + string.Join(" | ", items.Select(i => i.Caption + (i.Enabled ? "" : " (disabled)"))));
        items.First(i => i.Tag.EndsWith(".Call")).Execute();
        Console.WriteLine(host + ": Call clicked");
    }
}

/*
 * Hooks the add-in into whichever Office host loaded it and puts two items on that host's text
 * context menu. OnConnection casts the application object to Word, Excel or PowerPoint and records
 * the host in whichApp. It then hooks that host's selection-change and right-click events and
 * builds the click delegates that both menu items share. updateMenuList must fill menuList before
 * AddMenuItems walks it. AddMenuItems puts a Call button at position 1 and a Call with Edit button
 * at position 2 of each menu, keeping the buttons in callMenuItemList and editAndCallMenuItemList.
 */
using System;
using Extensibility;
using Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Calranex.ClickToCall.Addins.MicrosoftOffice
{
  /// <summary>
  /// The host's side of the add-in: which Office application loaded it, its events and the
  /// context menus that get the Call and Call with Edit items.
  /// </summary>
  public partial class Connect
  {
    public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering OnConnection");
      addInInstance = addInInst as COMAddIn;
      // The handlers are created once and kept in fields, so the same delegate instances are
      // attached to every button AddMenuButton makes.
      callHandler = new _CommandBarButtonEvents_ClickEventHandler(callMenuItem_Click);
      editAndCallHandler = new _CommandBarButtonEvents_ClickEventHandler(editAndCallMenuItem_Click);

      // A cast that doesn't match yields null, and the first non-null result in the order Word,
      // Excel, PowerPoint decides whichApp below.
      wordApp = application as Word.Application;
      excelApp = application as Excel.Application;
      pptApp = application as PPT.Application;
      if (wordApp != null)
      {
        whichApp = "word";
        wordApp.WindowSelectionChange += new Word.SelectionChangeEventHandler(wordApp_WindowSelectionChange);
        wordApp.WindowBeforeRightClick += new Word.BeforeRightClickEventHandler(wordApp_WindowBeforeRightClick);
      }
      else if (excelApp != null)
      {
        whichApp = "excel";
        // The events are hooked on the worksheet that is active at connection time, held in
        // currentWorksheet.
        currentWorksheet = excelApp.ActiveSheet as Excel.Worksheet;
        currentWorksheet.SelectionChange += new Excel.SelectionChangeEventHandler(currentWorksheet_SelectionChange);
        currentWorksheet.BeforeRightClick += new Excel.BeforeRightClickEventHandler(currentWorksheet_BeforeRightClick);
      }
      else if (pptApp != null)
      {
        whichApp = "powerpoint";
        pptApp.WindowSelectionChange += new PPT.SelectionChangeEventHandler(pptApp_WindowSelectionChange);
        pptApp.WindowBeforeRightClick += new PPT.BeforeRightClickEventHandler(currentApplication_BeforeRightClick);
      }

      // Word's menus are added once its start-up is complete (OnStartupComplete); the others now.
      updateMenuList();
      if (whichApp != "word")
      {
        RemoveStaleMenuItems();
        AddMenuItems();
      }
      // This is reached for any host; if none of the three matched, menuList stays empty and
      // AddMenuItems adds nothing.
      Initialized = true;
      if(log.IsDebugEnabled) log.DebugFormat("Exiting OnConnection");
    }

    /// <summary>The host's text context menus: "Text" in Word and PowerPoint, "Cell" in Excel.</summary>
    private void updateMenuList()
    {
      // Clearing first keeps repeated calls from listing the same menu twice.
      menuList.Clear();
      if (wordApp != null)
        menuList.Add(new OfficeCommandBar(wordApp.CommandBars["Text"]));
      else if (excelApp != null)
        menuList.Add(new OfficeCommandBar(excelApp.CommandBars["Cell"]));
      else if (pptApp != null)
        menuList.Add(new OfficeCommandBar(pptApp.CommandBars["Text"]));
    }

    private void AddMenuItems()
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering AddMenuItems");
      foreach (OfficeCommandBar commandBar in menuList)
      {
        // The trimmed menu name goes into each tag, so a menu named "Cell" gives the tags
        // "Calranex.Cell.Call" and "Calranex.Cell.EditAndCall", and the buttons of different menus
        // stay distinct.
        string tag = commandBar.Menu.Name.Trim();
        callMenuItemList.Add(AddMenuButton(commandBar.Menu, 1, "Calranex." + tag + ".Call", callString, callHandler));
        editAndCallMenuItemList.Add(AddMenuButton(commandBar.Menu, 2, "Calranex." + tag + ".EditAndCall", callWithEditStringWithDots, editAndCallHandler));
      }
      if(log.IsDebugEnabled) log.DebugFormat("Exiting AddMenuItems");
    }

    private CommandBarButton AddMenuButton(CommandBar menu, int position, string tag, string caption, _CommandBarButtonEvents_ClickEventHandler handler)
    {
      // The final true makes the control temporary, and positions 1 and 2 put the two items at the
      // top of the menu; the cast relies on msoControlButton creating a CommandBarButton.
      CommandBarButton button = (CommandBarButton)menu.Controls.Add(MsoControlType.msoControlButton, missing, missing, position, true);
      button.Tag = tag;
      button.Caption = caption;
      button.Style = MsoButtonStyle.msoButtonCaption;
      button.Click += handler;
      return button;
    }
  }

  /// <summary>One host context menu that carries the add-in's items.</summary>
  internal class OfficeCommandBar
  {
    public OfficeCommandBar(CommandBar menu)
    {
      Menu = menu;
    }

    public CommandBar Menu { get; private set; }
  }
}

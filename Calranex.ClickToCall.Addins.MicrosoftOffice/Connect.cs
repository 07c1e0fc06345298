using System;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Collections;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Win32;
using Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using Excel = Microsoft.Office.Interop.Excel;
using PPT = Microsoft.Office.Interop.PowerPoint;
using System.Windows.Forms;
using log4net;
using log4net.Config;
using Calranex.ClickToCall.Common;
using RaltaRo;

namespace Calranex.ClickToCall.Addins.MicrosoftOffice
{
  [GuidAttribute("7033FB9B-FB0E-4685-98F6-4C0EB774A7E8"), ProgId("RaltaRo.Connect")]
  public partial class Connect : IDTExtensibility2
  {
    #region level properties/fields
    /// <summary>
    /// Set only from outside this file; nothing shown here reads or writes it.
    /// </summary>
    private COMAddIn addInInstance;
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private static CultureInfo currentCulture = new CultureInfo("en", false);
    private static ResourceManager resources = new ResourceManager(
        "Calranex.ClickToCall.Addins.MicrosoftOffice.Connect", Assembly.GetExecutingAssembly());
    /// <summary>
    /// These field initializers run before the constructor body, so they first load English text;
    /// SetLocaleStrings then replaces them with the registry locale.
    /// </summary>
    private string callString = resources.GetString(ConnectResourceKey.CALL_MENU_ITEM, currentCulture);
    private string callWithEditStringWithDots = resources.GetString(ConnectResourceKey.CALL_WITH_EDIT_MENU_ITEM_WITH_DOTS, currentCulture);
    private string callWithEditStringWithHyphen = resources.GetString(ConnectResourceKey.CALL_WITH_EDIT_MENU_ITEM_WITH_HYPHEN, currentCulture);
    private string longerThan32Char = resources.GetString(ConnectResourceKey.LONGER_THAN_32_CHAR, currentCulture);
    private static string calranexUCPolicyKey = @"SOFTWARE\Calranex\ClickToCall";
    private Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler callHandler = null;
    private Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler editAndCallHandler = null;
    private ClickToCallCOMAPI clickToCallComApi = null;
    private Word.Application wordApp = null;
    private Excel.Application excelApp = null;
    private Excel.Worksheet currentWorksheet = null;
    private PPT.Application pptApp = null;
    private object missing = Type.Missing;
    private string whichApp = "";
    private string currentDialString = "";
    private ArrayList menuList = new ArrayList();
    private ArrayList callMenuItemList = new ArrayList();
    private ArrayList editAndCallMenuItemList = new ArrayList();
    private bool firstMenu = true;
    private bool Initialized = false;
    #endregion

    #region methods
    /// <summary>
    /// Locale is read before the thread culture is forced to en-US, so the menu language comes from
    /// the registry and not from the thread setting.
    /// </summary>
    public Connect()
    {      
      SetLocaleStrings();
      Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

      // Logging is configured from a file named after the add-in assembly plus ".config", found
      // next to the assembly through its code base URI.
      string uri = System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase;
      Uri url = new Uri(uri + ".config");
      XmlConfigurator.Configure(url);

      if(log.IsDebugEnabled) log.DebugFormat("Entering Connect Constructor");
      if(log.IsDebugEnabled) log.DebugFormat("Exiting Connect Constructor");
    }
    #endregion


    #region Locale Management Methods

    /// <summary>
    /// Sets the locale strings used for this AddIn Instance.
    /// </summary>
    private void SetLocaleStrings()
    {
      ReadRegistryLocale();
      updateLocaleStrings();
    }



    /// <summary>
    /// Initializes the localized strings based on the current registry locale value.
    /// </summary>
    private void ReadRegistryLocale()
    {
      // CultureInfo throws for an LCID it does not know, so a bad registry value fails the
      // constructor.
      currentCulture = new CultureInfo(ClickToCallLocaleValue);

      updateLocaleStrings();
    }

    private void updateLocaleStrings()
    {
      callString = resources.GetString(ConnectResourceKey.CALL_MENU_ITEM, currentCulture);
      callWithEditStringWithDots = resources.GetString(ConnectResourceKey.CALL_WITH_EDIT_MENU_ITEM_WITH_DOTS, currentCulture);
      callWithEditStringWithHyphen = resources.GetString(ConnectResourceKey.CALL_WITH_EDIT_MENU_ITEM_WITH_HYPHEN, currentCulture);
      longerThan32Char = resources.GetString(ConnectResourceKey.LONGER_THAN_32_CHAR, currentCulture);
    }

    /// <summary>
    /// A missing key or a non-string Language value falls back to "1033". A string that is not a
    /// whole number makes int.Parse throw.
    /// </summary>
    public int GetKeyValue()
    {
      string ptvalue = "1033";

      try
      {
        using (RegistryKey ucePolRead = Registry.LocalMachine.OpenSubKey(calranexUCPolicyKey))
          ptvalue = (string)ucePolRead.GetValue("Language", 0x00);
      }
      catch (Exception )
      { }

      return int.Parse(ptvalue);
    }


    /// <summary>
    /// Returns the Culture Key for the installation. If a key was not found in the registry, the default value of 1033 is returned.
    /// </summary>
    /// <value>Locale key value used for this application installation.</value>
    public int ClickToCallLocaleValue
    {
      get
      {
        // A zero result is mapped to 1033, so an LCID of 0 is never used.
        int ptValue = GetKeyValue();

        if (ptValue == 0)
          return 1033;
        else
          return ptValue;
      }
    }
    #endregion  EndRegion - Locale Management Methods

    #region Add-in Specific Methods
    /// <summary>
    /// Implements the OnDisconnection method of the IDTExtensibility2 interface.
    /// Receives notification that the Add-in is being unloaded.
    /// </summary>
    public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering OnDisconnection");
      // Removes the add-in's menu entries so they do not stay on the host's context menus after
      // unload.
      RemoveStaleMenuItems();
      if(log.IsDebugEnabled) log.DebugFormat("Exiting OnDisconnection");
    }

    /// <summary>
    /// Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
    /// Receives notification that the collection of add-ins has changed.
    /// </summary>
    public void OnAddInsUpdate(ref System.Array custom)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering OnAddInsUpdate");
      if(log.IsDebugEnabled) log.DebugFormat("Exiting OnAddInsUpdate");
    }

    /// <summary>
    /// Implements the OnStartupComplete method of the IDTExtensibility2
    /// interface. Receives notification that the host application has
    /// completed loading.
    /// </summary>
    public void OnStartupComplete(ref System.Array custom)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering OnStartupComplete");
      
      // The next draw sets plain captions with no number, then clears this flag; later draws
      // follow the dial string.
      firstMenu = true;
      try
      {
        // Any failure here, including creating the telephony API, is only logged, so the add-in
        // loads without working menus.
        clickToCallComApi = new ClickToCallCOMAPI();

        //only setup the Word portion at startup. Excel and PPT need to be toggled on when there are actually documents opened
        if(whichApp == "word")
        {
          updateMenuList();
          RemoveStaleMenuItems();
          AddMenuItems();
        }
      }
      catch (Exception e)
      {
        if(log.IsDebugEnabled) log.DebugFormat("Caught exception: " + e.Message);
      }

      if(log.IsDebugEnabled) log.DebugFormat("Exiting OnStartupComplete");
    }

    /// <summary>
    /// Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
    /// Receives notification that the host application is being unloaded.
    /// </summary>
    public void OnBeginShutdown(ref System.Array custom)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering OnBeginShutdown");
      RemoveStaleMenuItems();
      if(log.IsDebugEnabled) log.DebugFormat("Exiting OnBeginShutdown");
    }

    #region event methods
    /// <summary>
    /// Document Events
    /// </summary>
    /// <param name="selection"></param>
    private void wordApp_WindowSelectionChange(Word.Selection selection)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering wordApp_WindowSelectionChange");
      if(log.IsDebugEnabled) log.DebugFormat("Entered wordApp_WindowSelectionChange - new selection = [" + selection.Text + "]");
      setDialString(selection.Text.Trim());
      UpdateMenuItems();
      if(log.IsDebugEnabled) log.DebugFormat("Exiting wordApp_WindowSelectionChange");
    }

    private void wordApp_WindowBeforeRightClick(Word.Selection Sel, ref bool Cancel)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering wordApp_WindowBeforeRightClick");
      // Reads the selection again from the active window rather than the event argument, so the
      // text matches what the right-click acts on.
      setDialString(wordApp.ActiveWindow.Selection.Text.Trim());
      UpdateMenuItems();
      if(log.IsDebugEnabled) log.DebugFormat("Exiting wordApp_WindowBeforeRightClick");
    }

    /// <summary>
    /// Worksheet Events
    /// </summary>
    /// <param name="range"></param>
    private void currentWorksheet_BeforeRightClick(Excel.Range range, ref bool Cancel)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering currentWorksheet_BeforeRightClick");
      if(log.IsDebugEnabled) log.DebugFormat("currentWorksheet_BeforeRightClick: " + range.Text);
      /*
       * Need to do this as the selection change isn't guaranteed to run before we test to see if it's time
       * to draw the menus. 
       */
      setDialString(range.Text.ToString().Trim());
      // Also set on selection change; doing it here too keeps the menu caption right whatever
      // order the two events arrive in.
      UpdateMenuItems();
      if(log.IsDebugEnabled) log.DebugFormat("Exiting currentWorksheet_BeforeRightClick");
    }

    private void currentWorksheet_SelectionChange(Excel.Range range)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering currentWorksheet_SelectionChange");
      if(log.IsDebugEnabled) log.DebugFormat("currentWorksheet_SelectionChange: " + range.Text);

      setDialString(range.Text.ToString().Trim());
      UpdateMenuItems();


      if(log.IsDebugEnabled) log.DebugFormat("Exiting currentWorksheet_SelectionChange");
    }

    /// <summary>
    /// PPT Events
    /// </summary>
    /// <param name="selection"></param>
    private void currentApplication_BeforeRightClick(PPT.Selection selection, ref bool Cancel)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering currentApplication_BeforeRightClick");
      // A selected slide or whole shape has no text range, and reading it throws.
      string text = "";
      try { text = pptApp.ActiveWindow.Selection.TextRange.Text; } catch (COMException) { }
      setDialString(text.Trim());
      // Only redraws captions and skips the stale-menu check that the other events run.
      drawMenuItems();
      if(log.IsDebugEnabled) log.DebugFormat("Exiting currentApplication_BeforeRightClick");
    }

    private void pptApp_WindowSelectionChange(PPT.Selection selection)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering pptApp_WindowSelectionChange");
      string text = "";
      try { text = selection.TextRange.Text; } catch (COMException) { }
      if(log.IsDebugEnabled) log.DebugFormat("Entered pptApp_WindowSelectionChange - new selection = [" + text + "]");
      setDialString(text.Trim());
      UpdateMenuItems();
      if(log.IsDebugEnabled) log.DebugFormat("Exiting pptApp_WindowSelectionChange");
    }
    #endregion event methods

    #region Menu handlers
    private void callMenuItem_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool Cancel)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entered callMenuItem_Click.");

      //only dial if the dialstring is less than 32

      if (getDialString().CompareTo(currentDialString) == 0)
      {
        clickToCallComApi.MakeCall(getDialString());
      }
      else
      {
        MessageBox.Show(longerThan32Char);
      }

      if(log.IsDebugEnabled) log.DebugFormat("Exiting callMenuItem_Click");
    }

    private void editAndCallMenuItem_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool Cancel)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering editAndCallMenuItem_Click");
      // The dialog starts from the cut 32-character text, and the number dialed is whatever the
      // user confirms.
      EditNumberForm displayNumber = new EditNumberForm(currentCulture, getDialString());

      if (displayNumber.ShowDialog() == DialogResult.OK)
      {
        clickToCallComApi.MakeCall(displayNumber.PhoneNumber);
      }
      displayNumber.Dispose();

      if(log.IsDebugEnabled) log.DebugFormat("Exiting editAndCallMenuItem_Click");
    }

    #region Menu Management Methods

    private void RemoveStaleMenuItems()
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering RemoveStaleMenuItems");
      // Items are found by tag, not caption, so localized captions do not stop removal. Tag format
      // is "Calranex.<menu name>.Call" or ".EditAndCall".
      foreach (OfficeCommandBar commandBar in menuList)
      {
      	string tag = commandBar.Menu.Name.Trim();
        
        //look for the Call... menu item and remove
        Microsoft.Office.Core.CommandBarControl callMenuItem = FindMenuItem(commandBar.Menu.Controls, "Calranex." + tag + ".Call");
        if (callMenuItem != null)
        {
            if(log.IsDebugEnabled) log.DebugFormat("Found \"Call...\" menu item for menu: " + tag);
          callMenuItem.Delete(true);
          callMenuItem = null;
        }

        //look for the Call with Edit menu item and remove
        callMenuItem = FindMenuItem(commandBar.Menu.Controls, "Calranex." + tag + ".EditAndCall");
        if (callMenuItem != null)
        {
          if(log.IsDebugEnabled) log.DebugFormat("Found \"Call with Edit...\" menu item for menu: " + tag);
          callMenuItem.Delete(true);
          callMenuItem = null;
        }
      }
      if(log.IsDebugEnabled) log.DebugFormat("Exiting RemoveStaleMenuItems");
    }

    /// <summary>
    /// When the first menu's edit item has a null caption or throws, all lists are rebuilt and
    /// items re-added before captions are set.
    /// </summary>
    private void UpdateMenuItems()
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering UpdateMenuItems");

      //NOTE: This step is performed because Outlook for some reason te CommandBars collection before its associated
      //  Click handler event.  It appears that all other MOApps have their CommandBar collection populated after the
      //  Click handler event thus any stale objects (i.e. unpopulated)) CommandBar objects collection objects were
      //  being removed.  This doesn't appear to affect the way Outlook works.  Even when calling just drawMenuItems 
      //  the lost CommandBar arises.  Performing this check, then removes any stale CBs if found the right click
      //  was preformed the first time.  The next right click will cause the proper number to be displayed.
      if (isMenuItemsNull())
      {//get the stale stuff out
        // Cleared without detaching Click handlers, unlike collectGarbage.
        menuList.Clear();
        callMenuItemList.Clear();
        editAndCallMenuItemList.Clear();
        updateMenuList();
        RemoveStaleMenuItems();
        AddMenuItems();
      }
      drawMenuItems();
    }

    private void drawMenuItems()
    {
      foreach (OfficeCommandBar command in menuList)
      {
        string tag = command.Menu.Name.Trim();
        
        if(log.IsDebugEnabled) log.DebugFormat("UpdateMenuItems - Updating for: " + tag);
                //display the correct "Call..." menu item
        Microsoft.Office.Core.CommandBarControl menuItem = FindMenuItem(command.Menu.Controls, "Calranex." + tag + ".Call");
        if (menuItem != null)
        {
          if(log.IsDebugEnabled) log.DebugFormat("Found callMenuItem...");
        }
        else
        {
          if(log.IsDebugEnabled) log.DebugFormat("Couldn't find callMenuItem...");
        }
        //display the correct "Call with Edit..." menu item
        Microsoft.Office.Core.CommandBarControl menuItem2 = FindMenuItem(command.Menu.Controls, "Calranex." + tag + ".EditAndCall");
        if (menuItem2 != null)
        {
          if(log.IsDebugEnabled) log.DebugFormat("Found editAndcallMenuItem...");
        }
        else
        {
          if(log.IsDebugEnabled) log.DebugFormat("Couldn't find editAndcallMenuItem...");
        }
        if(log.IsDebugEnabled) log.DebugFormat("currentDialString = " + getDialString());

        // The first draw after startup always enables Call and shows plain captions, whatever is
        // selected.
        if (firstMenu)
        {
          if (menuItem != null)
          {
            try
            {
              menuItem.Enabled = true;
              menuItem.Caption = callString;
            }
            catch (COMException ce)
            {
              if(log.IsDebugEnabled) log.DebugFormat(ce.ToString());
            }
          }

          if (menuItem2 != null)
          {
            menuItem2.Caption = callWithEditStringWithDots;
          }

        }
        else
        {
          // An empty selection disables Call but leaves "Call with Edit" enabled, so a number can
          // still be typed in.
          if (getDialString().Length == 0)
          {
            if (menuItem != null)
            {             
              menuItem.Caption = callString;
              menuItem.Enabled = false;
            }
            if (menuItem2 != null)
            {
              menuItem2.Caption = callWithEditStringWithDots;
            }
          }
          else
          {
            if (menuItem != null)
            {
              try
              {
                menuItem.Enabled = true;
                // Example: callString "Call" and selection "5551234" give the caption "Call -
                // 5551234". Longer selections show only their first 32 characters.
                menuItem.Caption = callString + " - " + getDialString();
              }
              catch (COMException ce)
              {
                if(log.IsDebugEnabled) log.DebugFormat(ce.ToString());
              }
            }

            if (menuItem2 != null)
            {
              // The hyphen resource is expected to hold its own separator, since the number is
              // appended with no space.
              menuItem2.Caption = callWithEditStringWithHyphen + getDialString() + "...";
            }
          }
        }
      }
      firstMenu = false;

      if(log.IsDebugEnabled) log.DebugFormat("Exiting UpdateMenuItems");
    }

    private void collectGarbage()
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering collectGarbage");
      menuList.Clear();
      foreach (Microsoft.Office.Core.CommandBarButton callmenuItem in callMenuItemList)
      {
        callmenuItem.Click -= callHandler;
      }
      callMenuItemList.Clear();

      foreach (Microsoft.Office.Core.CommandBarButton edtcallmenuItem in editAndCallMenuItemList)
      {
        edtcallmenuItem.Click -= editAndCallHandler;
      }
      editAndCallMenuItemList.Clear();
      if(log.IsDebugEnabled) log.DebugFormat("Exiting collectGarbage");
    }


    private Microsoft.Office.Core.CommandBarControl FindMenuItem(Microsoft.Office.Core.CommandBarControls controls, string tag)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering FindMenuItem");
      foreach (Microsoft.Office.Core.CommandBarControl menuItem in controls)
      {
        // Compares the whole tag string for equality and returns the first match; null is returned
        // when nothing matches.
        if (menuItem.Tag == tag)
        {
          if(log.IsDebugEnabled) log.DebugFormat("found menu item " + menuItem.Tag);
          return menuItem;
        }
      }
      if(log.IsDebugEnabled) log.DebugFormat("Exiting FindMenuItem");
      return null;
    }

    private Microsoft.Office.Core.CommandBarControl FindMenuItemByName(Microsoft.Office.Core.CommandBarControls controls, string name)
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering FindMenuItemByName");
      foreach (Microsoft.Office.Core.CommandBarControl menuItem in controls)
      {
        if (menuItem.Caption == name)
        {
          return menuItem;
        }
      }
      if(log.IsDebugEnabled) log.DebugFormat("Exiting FindMenuItemByName");
      return null;
    }

    /// <summary>
    /// Reads menuList[0] outside the try, so an empty menuList throws ArgumentOutOfRangeException
    /// to the caller.
    /// </summary>
    private bool isMenuItemsNull()
    {
      if(log.IsDebugEnabled) log.DebugFormat("Entering isMenuItemsNull");
      OfficeCommandBar commandBar = (OfficeCommandBar)menuList[0];
      if(log.IsDebugEnabled) log.DebugFormat("got command bar");
      string tag = commandBar.Menu.Name.Trim();
      if(log.IsDebugEnabled) log.DebugFormat("got menu name");
      //look for the Call with Edit menu item
      Microsoft.Office.Core.CommandBarControl callMenuItem2 = FindMenuItem(commandBar.Menu.Controls, "Calranex." + tag + ".EditAndCall");
      try
      {
        if(log.IsDebugEnabled) log.DebugFormat("in try catch");
        // A missing item counts as null too, so the menus are rebuilt.
        if (callMenuItem2 == null || callMenuItem2.Caption == null)
        {
          if(log.IsDebugEnabled) log.DebugFormat("Exiting isMenuItemsNull");
          return true;
        }
      }
      catch (COMException ce)
      {
        if(log.IsDebugEnabled) log.DebugFormat("IsMenuItemsNull Com Exception " + ce.ToString());
        return true;
      }
      catch (Exception ex)
      {
        if(log.IsDebugEnabled) log.DebugFormat("IsMenuItemsNull Exception " + ex.ToString()); //swallow the exception
      }
      if(log.IsDebugEnabled) log.DebugFormat("Exiting isMenuItemsNull");
      return false;
    }

    private void setDialString(string dialString)
    {
      currentDialString = dialString;
    }
    private string getDialString()
    {
      string returnValue = "";

      // Only the first 32 characters are kept; currentDialString itself is never cut, which lets
      // the Call handler detect overlong text.
      if (currentDialString.Length > 32)
      {
        returnValue = currentDialString.Substring(0, 32);
      }
      else
      {
        returnValue = currentDialString;
      }

      return returnValue;
    }
    #endregion Menu Management Methods
    #endregion Menu Handlers

    #endregion
  }//end class
}//end namespace

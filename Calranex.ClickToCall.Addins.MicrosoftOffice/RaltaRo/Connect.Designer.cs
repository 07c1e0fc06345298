namespace RaltaRo
{
  [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
  [System.Diagnostics.DebuggerNonUserCode]
  internal class Connect
  {
    private static System.Resources.ResourceManager resourceMan;
    private static System.Globalization.CultureInfo resourceCulture;

    internal Connect()
    {
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(resourceMan, null))
        {
          resourceMan = new System.Resources.ResourceManager("RaltaRo.Connect", typeof(Connect).Assembly);
        }
        return resourceMan;
      }
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Globalization.CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string Connect_CALL_MENU_ITEM
    {
      get { return ResourceManager.GetString("Connect.CALL_MENU_ITEM", resourceCulture); }
    }

    internal static string Connect_CALL_WITH_EDIT_MENU_ITEM_WITH_DOTS
    {
      get { return ResourceManager.GetString("Connect.CALL_WITH_EDIT_MENU_ITEM_WITH_DOTS", resourceCulture); }
    }

    internal static string Connect_CALL_WITH_EDIT_MENU_ITEM_WITH_HYPHEN
    {
      get { return ResourceManager.GetString("Connect.CALL_WITH_EDIT_MENU_ITEM_WITH_HYPHEN", resourceCulture); }
    }

    internal static string Connect_LONGER_THAN_32_CHAR
    {
      get { return ResourceManager.GetString("Connect.LONGER_THAN_32_CHAR", resourceCulture); }
    }
  }
}

/*
 * Builds the resource names for menu captions and the over-length message, such as
 * Connect.CALL_MENU_ITEM.
 */
namespace RaltaRo
{
  internal class ConnectResourceKey
  {
    /// <summary>
    /// Must stay first: static initializers run in text order, and each later key reads root.
    /// </summary>
    public static string root = "Connect";
    public static string CALL_MENU_ITEM = root + ".CALL_MENU_ITEM";
    public static string CALL_WITH_EDIT_MENU_ITEM_WITH_DOTS = root + ".CALL_WITH_EDIT_MENU_ITEM_WITH_DOTS";
    public static string CALL_WITH_EDIT_MENU_ITEM_WITH_HYPHEN = root + ".CALL_WITH_EDIT_MENU_ITEM_WITH_HYPHEN";
    public static string LONGER_THAN_32_CHAR = root + ".LONGER_THAN_32_CHAR";

    public ConnectResourceKey()
    {
    }
  }
}

namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// Delegate for client to handle the close on error event.
    /// </summary>
    public delegate void ClientCloseConnectionDelegate();
}

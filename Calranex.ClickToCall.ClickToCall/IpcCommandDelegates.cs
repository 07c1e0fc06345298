namespace Calranex.ClickToCall.ClickToCall
{
    // Events raised by IpcCommander for each message the local IPC server receives.
    public delegate void OnNewCallDelegate(IpcCommandInfo commandInfo);
    public delegate void OnAddSpeedDialDelegate(IpcCommandInfo commandInfo);
    public delegate void OnAddContactDelegate(IpcCommandInfo commandInfo);
    public delegate void OnShowSettingsDelegate(IpcCommandInfo commandInfo);
    public delegate void OnShowAboutBoxDelegate(IpcCommandInfo commandInfo);
    public delegate void OnGetProfile(IpcCommandInfo commandInfo);
    public delegate void OnLoggingDelegate(string message);
}

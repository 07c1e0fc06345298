using System;
using System.Diagnostics;

namespace Calranex.ClickToCall.Common.Core
{
	//Delegate for a new connection
    public delegate void NewConnectionDelegate(int socketId, string remoteHost);

	//Delegate for close on a socket event
	public delegate void CloseConnectionDelegate(int socketId);

	//Delegate to process new data
    public delegate void DataReceivedDelegate(int socketId, string receiveIpAddress, byte[] data, int dataLength);

	//Delegate to write a line to the logger
    public delegate void LoggerWriteDelegate(DateTime timeStamp,TraceLevel errorLevel, string message);
	
	//Delegate to refresh the logger
	public delegate void LoggerRefreshDelegate();
}

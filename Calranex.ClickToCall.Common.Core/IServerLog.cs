/*
 * Constants shared with the server log: numeric message type codes for its requests and responses,
 * plus a default port, line count and file count.
 */
using System;

namespace Calranex.ClickToCall.Common.Core
{
	public abstract class IServerLog
	{
		/// <summary>
		/// The message codes are distinct, consecutive values from 1001 to 1007.
		/// </summary>
		public const Int32 Message_WriteRequest = 1001;
		public const Int32 Message_DisposeRequest = 1002;
		public const Int32 Message_RefreshRequest = 1003;
		public const Int32 Message_IntroductionRequest = 1004;
		public const Int32 Message_IntroductionResponse = 1005;
		public const Int32 Message_WriteResponse = 1006;
		public const Int32 Message_FlushRequest = 1007;


		public const UInt16 Default_Port = 9003;
		public const UInt32 Default_NumberLines = 4000;
		public const UInt32 Default_NumFiles = 50;
	}
}

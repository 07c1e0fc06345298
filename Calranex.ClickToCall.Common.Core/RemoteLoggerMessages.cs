/*
 * Defines the remote logger's messages. Each one packs its fields into a FlatmapList with Create,
 * and its FlatmapList constructor reads those fields back with Find on the same keys. Keys start
 * at 1000 in every message type, so the same number means a different field in each type. Nothing
 * in the flatmap itself names the type. Field values are stored as strings, and the trace level
 * and success flag are turned into text and parsed back. DisposeMessage and WriteResponse carry no
 * fields, so their flatmaps are empty.
 */
using System;
using System.Diagnostics;

namespace Calranex.ClickToCall.Common.Core
{
	public class IntroductionMessage
	{
		public const int NameKey = 1000;
	
		private string name;
		public string Name
		{
			 get{return name;}
		}

		public IntroductionMessage(string name)
		{
			this.name = name;
		}

		public IntroductionMessage(FlatmapList message)
		{
			// With "as string", a value that is not a string gives a null name instead of
			// throwing.
			this.name = message.Find(NameKey,1).dataValue as string;
		}

		public FlatmapList Create()
		{
			FlatmapList packedData = new FlatmapList();

			packedData.Add(NameKey,name);
			return packedData;
		}
	}
	
	/// <summary>
	/// This is a message to write to the logger
	/// </summary>
	public class WriteMessage
	{
		public const int LogLevelKey = 1000;
		public const int MessageKey = 1001;
		public const int TimeStampKey=1002;

		private TraceLevel logLevel;
		public TraceLevel LogLevel
		{
			get{return logLevel;}
		}

		private string message;
		public string Message
		{
			get{return message;}
		}

		private string timeStamp;
		public string TimeStamp
		{
			get{return timeStamp;}
		}

		public WriteMessage(TraceLevel logLevel,string message,string timeStamp)
		{
			this.logLevel = logLevel;
			this.message = message;
			this.timeStamp = timeStamp;
		}

		public WriteMessage(FlatmapList message)
		{
			// The level travels as its enum name, such as "Warning". Enum.Parse ignores case here,
			// but it throws on an unknown name, and the cast throws if the value is not a string.
			this.logLevel = (TraceLevel)System.Enum.Parse(typeof(TraceLevel),(string)message.Find(LogLevelKey,1).dataValue,true);
			this.message = message.Find(MessageKey,1).dataValue as string;
			this.timeStamp = message.Find(TimeStampKey,1).dataValue as string;
		}

		public FlatmapList Create()
		{
			FlatmapList packedData = new FlatmapList();

			// The level is written as its enum name so the flatmap constructor can parse it back.
			packedData.Add(LogLevelKey,logLevel.ToString());
			packedData.Add(MessageKey,message);
			packedData.Add(TimeStampKey, timeStamp);

			return packedData;
		}
	}

	/// <summary>
	/// This is a message to refresh the logger - i.e. clean out the old data
	/// </summary>
	public class RefreshMessage
	{
		public const int NameKey=1000;

		private string name;
		public string Name
		{
			get{return name;}
		}

		public RefreshMessage(string name,TraceLevel logLevel)
		{
			this.name = name;
		}

		public RefreshMessage(FlatmapList message)
		{
			this.name = message.Find(NameKey,1).dataValue as string;
		}

		public FlatmapList Create()
		{
			FlatmapList packedData = new FlatmapList();
			packedData.Add(NameKey,name);

			return packedData;
		}
	}

	public class DisposeMessage
	{
		public DisposeMessage()
		{
		}

		public DisposeMessage(FlatmapList message)
		{
		}

		public FlatmapList Create()
		{
			FlatmapList packedData = new FlatmapList();

			return packedData;
		}
	}

	public class WriteResponse
	{
		public WriteResponse()
		{
		}

		public WriteResponse(FlatmapList message)
		{
		}

		public FlatmapList Create()
		{
			FlatmapList packedData = new FlatmapList();

			return packedData;
		}
	}

	public class IntroductionResponse
	{
		private bool success;
		public bool Success
		{
			get{return success;}
		}

		public UInt32 SuccessKey = 1000;

		public IntroductionResponse(bool success)
		{
			this.success = success;
		}

		public IntroductionResponse(FlatmapList flatmap)
		{
			// The value goes through ToString and then bool.Parse, so the "True" or "False"
			// written by Create round-trips. Any other text throws a FormatException.
			success = bool.Parse(flatmap.Find(SuccessKey,1).dataValue.ToString());
		}

		public FlatmapList Create()
		{
			FlatmapList packedData = new FlatmapList();

			packedData.Add(SuccessKey,success.ToString());

			return packedData;
		}
	}
}

using System;

namespace Calranex.ClickToCall.Common.Core
{
	/// <summary>
	/// This class implements a header extension in the ClickToCallProtocol
	/// </summary>
	public class HeaderExtension {
		
		private const int IntLengthInHeaderExtension = (32 / 8);
		private const int MessageTypeByteLength = (32 / 8);
		
		/// <summary>
		/// This is the message type
		/// </summary>
		public int messageType;
		
		/// <summary>
		/// Construct a header extension from a block of 4 bytes
		/// </summary>
		/// <param name="array">The 4 byte block</param>
		public HeaderExtension(byte []array) : this(BitConverter.ToInt32(array, 0)) {
		}

        public HeaderExtension(int messageType)
		{
			this.messageType = messageType;
		}

        public byte[] ToArray()
        {
			// Always four bytes, the same count the byte-array constructor reads back.
			byte [] array = new byte[MessageTypeByteLength];
			// BitConverter uses the host byte order, so on little-endian machines 1001 packs as E9
			// 03 00 00.
			Buffer.BlockCopy(BitConverter.GetBytes(messageType), 0, array, 0, array.Length);
			return array;
        }
    }
}

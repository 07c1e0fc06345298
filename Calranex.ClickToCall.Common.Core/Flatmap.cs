/*
 * Encodes and decodes flatmap messages and frames them on a stream. Pack writes a 4-byte header
 * extension carrying the message type, then each entry as a 4-byte key, a 1-byte type tag, a
 * 4-byte length and the data bytes; Unpack reads the same layout back into a FlatmapList.
 * WriteFrame prefixes the packed body with its 4-byte length. ReadFrame reads that length and then
 * exactly that many bytes, using ReadExactly to gather partial reads. FlatmapList keeps the
 * entries in order and looks them up by key and occurrence.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// One keyed, typed value of a flatmap and the wire form of a whole message: the 4-byte
    /// header extension with the message type, then each entry as key, type tag, length and bytes
    /// (strings in UTF-8).
    /// </summary>
    public class Flatmap
    {
        /// <summary>
        /// This is the tag byte on the wire; Unpack gives any value other than 1 or 2 a null value.
        /// </summary>
        public enum eDataType : byte { NIL = 0, STRING = 1, BYTEARRAY = 2 }

        public class MapEntry
        {
            public int key;
            public eDataType dataType;
            public object dataValue;

            public MapEntry(int key, eDataType dataType, object dataValue)
            {
                this.key = key;
                this.dataType = dataType;
                this.dataValue = dataValue;
            }
        }

        internal static byte[] Pack(int messageType, FlatmapList flatmap)
        {
            MemoryStream stream = new MemoryStream();
            // BinaryWriter writes each Int32 little-endian, the order the BinaryReader in Unpack
            // reads it in.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(new HeaderExtension(messageType).ToArray());
            foreach (MapEntry entry in flatmap.Entries)
            {
                // Strings go out as UTF-8, and any other type writes its byte array, or no bytes
                // if the value is not one; a NIL entry with a null value becomes key, tag 0,
                // length 0.
                byte[] data = entry.dataType == eDataType.STRING ? Encoding.UTF8.GetBytes((string)entry.dataValue)
                    : (entry.dataValue as byte[] ?? new byte[0]);
                writer.Write(entry.key);
                writer.Write((byte)entry.dataType);
                writer.Write(data.Length);
                writer.Write(data);
            }
            return stream.ToArray();
        }

        internal static FlatmapList Unpack(byte[] frame, out int messageType)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(frame));
            messageType = new HeaderExtension(reader.ReadBytes(4)).messageType;
            FlatmapList flatmap = new FlatmapList();
            // Entries are read until the body ends, so a frame holding only the header gives an
            // empty list.
            while (reader.BaseStream.Position < frame.Length)
            {
                int key = reader.ReadInt32();
                eDataType type = (eDataType)reader.ReadByte();
                // The length is read first and then that many bytes; ReadBytes returns fewer if
                // the body ends early.
                byte[] data = reader.ReadBytes(reader.ReadInt32());
                // The cast to object lets the conditional mix string, byte[] and null.
                object value = type == eDataType.STRING ? Encoding.UTF8.GetString(data)
                    : type == eDataType.BYTEARRAY ? (object)data : null;
                flatmap.Entries.Add(new MapEntry(key, type, value));
            }
            return flatmap;
        }

        /// <summary>Writes one frame: its length, then the packed message.</summary>
        internal static void WriteFrame(Stream stream, int messageType, FlatmapList flatmap)
        {
            byte[] body = Pack(messageType, flatmap);
            // A 20-byte body gives a 24-byte frame, 4 length bytes followed by the body; the
            // length counts the body only, and the whole frame goes out in a single Write.
            byte[] frame = new byte[body.Length + 4];
            // BitConverter uses the machine's byte order, and ReadFrame decodes the length with
            // BitConverter as well.
            Buffer.BlockCopy(BitConverter.GetBytes(body.Length), 0, frame, 0, 4);
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>Reads one frame; null when the other end has closed.</summary>
        internal static FlatmapList ReadFrame(Stream stream, out int messageType)
        {
            // Set before any read so the out parameter has a value on the null returns.
            messageType = 0;
            byte[] length = ReadExactly(stream, 4);
            // Null means the stream ended before a full length arrived, which the IPC read loops
            // treat as the connection closing.
            if (length == null)
                return null;
            byte[] body = ReadExactly(stream, BitConverter.ToInt32(length, 0));
            return body == null ? null : Unpack(body, out messageType);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                // Stream.Read may return fewer bytes than asked, so the loop keeps filling the
                // rest of the buffer; 0 means the stream has ended.
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    return null;
                read += n;
            }
            return buffer;
        }
    }

    /// <summary>
    /// An ordered list of flatmap entries; a key may repeat, and Find takes the 1-based occurrence.
    /// </summary>
    public class FlatmapList : IEnumerable
    {
        /// <summary>
        /// An ArrayList of Flatmap.MapEntry that Pack and Unpack reach directly from inside the
        /// assembly.
        /// </summary>
        internal ArrayList Entries = new ArrayList();

        public void Add(int key, string value)
        {
            Entries.Add(new Flatmap.MapEntry(key, Flatmap.eDataType.STRING, value));
        }

        public void Add(int key, byte[] value)
        {
            Entries.Add(new Flatmap.MapEntry(key, Flatmap.eDataType.BYTEARRAY, value));
        }

        /// <summary>
        /// The cast keeps the bits, so a uint key and its int cast match the same entries, as
        /// Find(uint) does too.
        /// </summary>
        public void Add(uint key, string value)
        {
            Add((int)key, value);
        }

        public Flatmap.MapEntry Find(int key, int occurrence)
        {
            // Occurrence counts down at each key match, and the entry where it reaches 0 is
            // returned: occurrence 2 skips the first match and returns the second. An occurrence
            // of 0 or less never reaches 0 and yields null.
            foreach (Flatmap.MapEntry entry in Entries)
                if (entry.key == key && --occurrence == 0)
                    return entry;
            return null;
        }

        public Flatmap.MapEntry Find(uint key, int occurrence)
        {
            return Find((int)key, occurrence);
        }

        public bool Contains(int key)
        {
            // True when the key occurs at least once.
            return Find(key, 1) != null;
        }

        public IEnumerator GetEnumerator()
        {
            return new FlatmapListEnumerator(Entries);
        }
    }
}

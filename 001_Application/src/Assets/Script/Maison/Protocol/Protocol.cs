/*
 * Gives every non-enum type in the Serializer's assembly a fixed integer index and uses it to
 * frame messages as byte-keyed dictionaries. Key 255 holds the message ID, 254 the type index and
 * 253 the payload. The payload is the object's LitJson text, stored as two bytes per char and
 * zipped as a single entry by the nested Serializer. Deserialize only reads the header and
 * resolves the type. The caller then passes the still-compressed payload to DeserializeData with
 * the matching type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using EldeVio.Battle;
using EldeVio.Client;
using EldeVio.House;
using EldeVio.Request;

namespace EldeVio
{
    /// <summary>
    /// Result of Protocol.Deserialize: the message ID, the resolved type (null when the index is
    /// unknown), the payload exactly as received and, on failure, an error message.
    /// </summary>
    public struct DeserializeResult
    {
        public long id
        {
            get;
            private set;
        }

        public Type type
        {
            get;
            private set;
        }

        public object data
        {
            get;
            private set;
        }

        public bool isSuccessful
        {
            get;
            private set;
        }

        public string errorMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// Chaining to this() zero-fills the auto-property backing fields first; without it the
        /// struct constructor could not call the private setters before every field is assigned.
        /// </summary>
        public DeserializeResult(long id, bool isSuccessful, Type type, object data, string errorMessage)
            : this()
        {
            this.id = id;
            this.isSuccessful = isSuccessful;
            this.type = type;
            this.data = data;
            this.errorMessage = errorMessage;
        }
    }

    public static class Protocol
    {
        /// <summary>
        /// Mirror lookups filled together by the static constructor and only read afterwards: index
        /// to type for decoding, type to index for encoding.
        /// </summary>
        static Dictionary<int, Type> dicIntType;
        static Dictionary<Type, int> dicTypeInt;

        /// <summary>
        /// Runs once before first use. Handshake and its Result take 0 and 1, and OnConnected and
        /// its Result take 2 and 3. Every other non-enum type follows from 4 in name order, so
        /// adding or renaming a type shifts the index of every type sorted after it; both ends must
        /// build the table from the same set of types.
        /// </summary>
        static Protocol()
        {
            var types = typeof(Serializer).Assembly;

            dicIntType = new Dictionary<int, Type>();
            dicTypeInt = new Dictionary<Type, int>();

            SortedDictionary<string, Type> sortedType = new SortedDictionary<string, Type>();
            Type[] list = types.GetTypes();
            for (int i = 0; i < list.Length; i++)
            {
                var type = list[i];

                if (!type.IsEnum)
                {
                    sortedType.Add(type.ToString(), type);
                }
            }

            //these two has to set order
            Type handshake = typeof(EldeVio.Request.Handshake);
            // Removed before numbering; if left in, the loop below would Add these types to
            // dicTypeInt a second time and throw.
            sortedType.Remove(handshake.ToString());
            Type onAccepted = typeof(EldeVio.Request.Handshake.Result);
            sortedType.Remove(onAccepted.ToString());
            dicIntType.Add(0, handshake);
            dicTypeInt.Add(handshake, 0);
            dicIntType.Add(1, onAccepted);
            dicTypeInt.Add(onAccepted, 1);

            //these two has to set order
            Type onConnected = typeof(EldeVio.Request.OnConnected);
            sortedType.Remove(onConnected.ToString());
            Type onConnectedResult = typeof(EldeVio.Request.OnConnected.Result);
            sortedType.Remove(onConnectedResult.ToString());
            dicIntType.Add(2, onConnected);
            dicTypeInt.Add(onConnected, 2);
            dicIntType.Add(3, onConnectedResult);
            dicTypeInt.Add(onConnectedResult, 3);

            // Remaining types are numbered consecutively in sorted order; with only "A.X" and
            // "A.Y" left they would get 4 and 5.
            int t = 4;
            foreach(var c in sortedType)
            {
                dicIntType.Add(t, c.Value);
                dicTypeInt.Add(c.Value, t);
                t ++;
            }
        }
        //Serialize and deserialize

        static bool TypeToInt(Type type, out int typeIndex)
        {
            return dicTypeInt.TryGetValue(type, out typeIndex);
        }

        static bool IntToType(int typeIndex, out Type type)
        {
            return dicIntType.TryGetValue(typeIndex, out type);
        }

        /// <summary>
        /// Always reports success; any failure here surfaces as an exception instead.
        /// </summary>
        public static SerializeResult Serialize(long ID, object data)
        {
            Dictionary<byte, object> packet = new Dictionary<byte, object>();
            packet.Add((byte)255, ID);
            // Throws KeyNotFoundException when the runtime type was not registered, for example an
            // enum.
            packet.Add((byte)254, dicTypeInt[data.GetType()]);
            packet.Add((byte)253, Serializer.Serialize(data));

            return new SerializeResult(packet, true, null);
        }

        public static DeserializeResult Deserialize(Dictionary<byte, object> dic)
        {
            // These are unboxing casts, so key 255 must hold a boxed long and 254 a boxed int; a
            // missing key throws KeyNotFoundException.
            long ID = (long)dic[(byte)255];
            int typeInt = (int)dic[(byte)254];
            Type type;
            bool s = IntToType(typeInt, out type);
            object data = dic[(byte)253];
            string emessage = null;
            // An unknown index does not throw: the result carries isSuccessful false and a null
            // type, while the ID and payload are still returned.
            if (!s)
                emessage = "Index - Type error";

            return new DeserializeResult(ID, s, type, data, emessage);
        }

        /// <summary>
        /// Expects the byte array taken from key 253; T must match the type Deserialize resolved
        /// for that message.
        /// </summary>
        public static T DeserializeData<T>(object data)
        {
            return Serializer.Deserialize<T>(data);
        }

        public static string ObjectToString(object obj)
        {
            return JsonMapper.ToJson(obj);
        }

        public static string DebugTypeIndex()
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            foreach (var item in dicIntType)
            {
                sb.AppendLine(i + " : " + item.Value.ToString());
                i++;
            }

            return sb.ToString();
        }
        public static class Serializer
        {
            /// <summary>
            /// Returns the zipped JSON as a byte array typed as object, which is what Serialize
            /// stores under key 253.
            /// </summary>
            public static object Serialize(object obj)
            {
                var json = JsonMapper.ToJson(obj);
                var data = ZipString(json);
                return data;
            }

            public static T Deserialize<T>(object request)
            {
                string json = UnZipString((byte[])request);
                var obj = JsonMapper.ToObject<T>(json);
                return obj;
            }

            public static byte[] ZipString(string text)
            {
                // Each char becomes its two in-memory bytes, so "ab" yields 4 bytes; UnZipString
                // relies on the same layout to rebuild the text.
                byte[] rawString = GetBytes(text);

                using (MemoryStream memory = new MemoryStream())
                {
                    ZipOutputStream zipStream = new ZipOutputStream(memory);
                    zipStream.SetLevel(5);

                    ZipEntry entry = new ZipEntry("root");
                    entry.DateTime = DateTime.Now;
                    // The declared size lets UnZipString read exactly that many bytes back.
                    entry.Size = rawString.Length;

                    zipStream.PutNextEntry(entry);
                    zipStream.Write(rawString, 0, rawString.Length);
                    zipStream.CloseEntry();

                    // Closing the zip stream writes the archive's closing records; clearing
                    // IsStreamOwner keeps that Close from also closing the MemoryStream.
                    zipStream.IsStreamOwner = false;
                    zipStream.Close();

                    byte[] result = memory.ToArray();

                    memory.Close();

                    return result;
                }
            }

            /// <summary>
            /// Reads only the first entry, whatever its name, and turns its bytes back into a
            /// string at two bytes per char.
            /// </summary>
            public static string UnZipString(byte[] zipByteArray)
            {
                using (MemoryStream memory = new MemoryStream(zipByteArray))
                {
                    ZipInputStream unzip = new ZipInputStream(memory);
                    ZipEntry entry = unzip.GetNextEntry();
                    if (entry == null)
                        throw new InvalidDataException("Zip data contains no entry");

                    byte[] data;
                    using (MemoryStream output = new MemoryStream())
                    {
                        byte[] buffer = new byte[4096];
                        // A negative size means the length is not known, so the loop then reads
                        // until Read returns nothing; with a known size of 10000 it reads 4096,
                        // 4096 and 1808 bytes.
                        long remaining = entry.Size;
                        int read;
                        while (remaining != 0)
                        {
                            int count = (remaining > 0 && remaining < buffer.Length) ? (int)remaining : buffer.Length;
                            read = unzip.Read(buffer, 0, count);
                            if (read <= 0)
                                break;
                            output.Write(buffer, 0, read);
                            if (remaining > 0)
                                remaining -= read;
                        }
                        data = output.ToArray();
                    }

                    unzip.IsStreamOwner = false;
                    unzip.Close();

                    memory.Close();

                    return GetString(data);
                }
            }

            static byte[] GetBytes(string str)
            {
                byte[] bytes = new byte[str.Length * sizeof(char)];
                System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
                return bytes;
            }

            /// <summary>
            /// Inverse of GetBytes: every two bytes become one char, so 6 bytes give a 3-char
            /// string.
            /// </summary>
            static string GetString(byte[] bytes)
            {
                char[] chars = new char[bytes.Length / sizeof(char)];
                System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
                return new string(chars);
            }
        }
    }
}

/*
 * Converts boxed .NET values to and from MessagePack through MsgPackWriter and MsgPackReader,
 * recursing through nested dictionaries and arrays. Packing accepts null, eleven primitive types,
 * IDictionary, arrays and strings, and arrays of KeyValuePair are written as maps. Unpacking
 * returns loosely typed results: raw data as byte[], arrays as object[] and maps as
 * Dictionary<object, object>. A packed string is therefore read back as byte[], not string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace MsgPack
{
    /// <summary>
    /// 装箱类型的打包工具
    /// </summary>
    public class BoxingPacker
    {
        /// <summary>
        /// KeyValuePair泛型类定义
        /// </summary>
        private static Type KeyValuePairDefinitionType;

        /// <summary>
        /// Stores the open generic KeyValuePair&lt;,&gt; so that any KeyValuePair&lt;K,V&gt;
        /// element type can be matched by comparing generic definitions.
        /// </summary>
        static BoxingPacker()
        {
            KeyValuePairDefinitionType = typeof(KeyValuePair<object, object>).GetGenericTypeDefinition();
        }

        /// <summary>
        /// 打包
        /// </summary>
        public void Pack(Stream strm, object o)
        {
            // The writer appends at strm's current position, and strm is not disposed here.
            MsgPackWriter writer = new MsgPackWriter(strm);
            Pack(writer, o);
        }

        /// <summary>
        /// 打包
        /// </summary>
        public byte[] Pack(object o)
        {
            // The MemoryStream is disposed only after ToArray has copied its contents.
            using (MemoryStream strm = new MemoryStream())
            {
                Pack(strm, o);

                return strm.ToArray();
            }
        }

        /// <summary>
        /// Checks run in this order: null, primitives, dictionaries, arrays, then strings (raw, as
        /// UTF-8). A primitive not listed below, such as char, or any other type throws
        /// NotSupportedException.
        /// </summary>
        private void Pack(MsgPackWriter writer, object o)
        {
            if (o == null)
            {
                writer.WriteNil();
                return;
            }

            Type t = o.GetType();

            if (t.IsPrimitive)
            {
                if (t.Equals(typeof(int)))
                {
                    writer.Write((int)o);
                }
                else if (t.Equals(typeof(uint)))
                {
                    writer.Write((uint)o);
                }
                else if (t.Equals(typeof(float)))
                {
                    writer.Write((float)o);
                }
                else if (t.Equals(typeof(double)))
                {
                    writer.Write((double)o);
                }
                else if (t.Equals(typeof(long)))
                {
                    writer.Write((long)o);
                }
                else if (t.Equals(typeof(ulong)))
                {
                    writer.Write((ulong)o);
                }
                else if (t.Equals(typeof(bool)))
                {
                    writer.Write((bool)o);
                }
                else if (t.Equals(typeof(byte)))
                {
                    writer.Write((byte)o);
                }
                else if (t.Equals(typeof(sbyte)))
                {
                    writer.Write((sbyte)o);
                }
                else if (t.Equals(typeof(short)))
                {
                    writer.Write((short)o);
                }
                else if (t.Equals(typeof(ushort)))
                {
                    writer.Write((ushort)o);
                }
                else
                {
                    throw new NotSupportedException();
                }

                return;
            }

            IDictionary dict = o as IDictionary;
            if (dict != null)
            {
                // Writes a map header with the entry count, then each key and value in turn; {a:1,
                // b:2} writes header 2 followed by a, 1, b, 2.
                writer.WriteMapHeader(dict.Count);

                foreach (DictionaryEntry entry in dict)
                {
                    Pack(writer, entry.Key);
                    Pack(writer, entry.Value);
                }

                return;
            }

            if (t.IsArray)
            {
                Array arr = (Array)o;
                Type itemType = t.GetElementType();

                // Arrays of KeyValuePair<K,V> become maps, with Key and Value read by reflection:
                // a two-element KeyValuePair<string,int>[] writes a map header of 2 and four
                // values. Duplicate keys are written as they are.
                if (itemType.IsGenericType && itemType.GetGenericTypeDefinition().Equals(KeyValuePairDefinitionType))
                {
                    PropertyInfo keyProp = itemType.GetProperty("Key");
                    PropertyInfo valueProp = itemType.GetProperty("Value");

                    writer.WriteMapHeader(arr.Length);

                    for (int i = 0; i < arr.Length; i++)
                    {
                        object item = arr.GetValue(i);

                        Pack(writer, keyProp.GetValue(item, null));
                        Pack(writer, valueProp.GetValue(item, null));
                    }
                }
                else
                {
                    // Any other array becomes a MessagePack array, and each element is packed
                    // recursively under the same rules as a top-level value.
                    writer.WriteArrayHeader(arr.Length);

                    for (int i = 0; i < arr.Length; i++)
                    {
                        Pack(writer, arr.GetValue(i));
                    }
                }

                return;
            }

            if (t.Equals(typeof(string)))
            {
                writer.Write((string)o);
                return;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// 解包
        /// </summary>
        public object Unpack(Stream strm)
        {
            // Reads exactly one value, nested contents included; any bytes after it stay unread.
            MsgPackReader reader = new MsgPackReader(strm);

            return Unpack(reader);
        }
        /// <summary>
        /// 解包
        /// </summary>
        public object Unpack(byte[] buf, int offset, int size)
        {
            // Wraps only the size bytes starting at offset, so the value must lie entirely inside
            // that slice.
            using (MemoryStream strm = new MemoryStream(buf, offset, size))
            {
                return Unpack(strm);
            }
        }
        /// <summary>
        /// 解包
        /// </summary>
        public object Unpack(byte[] buf)
        {
            return Unpack(buf, 0, buf.Length);
        }

        private object Unpack(MsgPackReader reader)
        {
            // A false from Read is reported as FormatException.
            if (!reader.Read())
            {
                throw new FormatException();
            }

            switch (reader.Type)
            {
                case TypePrefixes.Int8:
                case TypePrefixes.Int16:
                case TypePrefixes.Int32:
                case TypePrefixes.NegativeFixNum:
                case TypePrefixes.PositiveFixNum:
                    return reader.ValueSigned;
                case TypePrefixes.Int64:
                    return reader.ValueSigned64;
                case TypePrefixes.UInt8:
                case TypePrefixes.UInt16:
                case TypePrefixes.UInt32:
                    return reader.ValueUnsigned;
                case TypePrefixes.UInt64:
                    return reader.ValueUnsigned64;
                case TypePrefixes.True:
                    return true;
                case TypePrefixes.False:
                    return false;
                case TypePrefixes.Float:
                    return reader.ValueFloat;
                case TypePrefixes.Double:
                    return reader.ValueDouble;
                case TypePrefixes.Nil:
                    return null;
                case TypePrefixes.Raw16:
                case TypePrefixes.Raw32:
                case TypePrefixes.FixRaw:
                    {
                        // Raw values are copied into a new byte[] of reader.Length bytes; no text
                        // decoding happens here.
                        byte[] val = new byte[reader.Length];
                        reader.ReadValueRaw(val, 0, val.Length);
                        return val;
                    }

                case TypePrefixes.Array16:
                case TypePrefixes.Array32:
                case TypePrefixes.FixArray:
                    {
                        // Elements are unpacked recursively in order, so each nested value
                        // consumes the stream before the next element starts.
                        object[] arr = new object[reader.Length];

                        for (int i = 0; i < arr.Length; i++)
                        {
                            arr[i] = Unpack(reader);
                        }

                        return arr;
                    }
                case TypePrefixes.Map16:
                case TypePrefixes.Map32:
                case TypePrefixes.FixMap:
                    {
                        // Length is cast to int for both capacity and count. Keys go through
                        // Dictionary.Add, so a duplicate key throws ArgumentException and a nil
                        // key, unpacked as null, throws ArgumentNullException.
                        IDictionary<object, object> dict = new Dictionary<object, object>((int)reader.Length);

                        int len = (int)reader.Length;

                        for (int i = 0; i < len; i++)
                        {
                            object key = Unpack(reader);
                            object value = Unpack(reader);

                            dict.Add(key, value);
                        }

                        return dict;
                    }
                default:
                    throw new FormatException();
            }
        }



    }

}

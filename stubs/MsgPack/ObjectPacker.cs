// Stand-in for the old msgpack library's ObjectPacker (called by ConfigurationUtility and CNetWorkingHandler):
// packs any object as classic msgpack and unpacks it into a given type. Strings and byte[] are raw
// (UTF-8), enums their integer, arrays and lists arrays, dictionaries maps; any other class or struct
// is a map of its instance fields by name, public or not, base classes' too (delegates and Unity
// objects left out).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace MsgPack
{
    public class ObjectPacker
    {
        public byte[] Pack(object o)
        {
            using (MemoryStream strm = new MemoryStream())
            {
                Pack(new MsgPackWriter(strm), o);
                return strm.ToArray();
            }
        }

        // Reads one value; bytes after it (the AES padding) are ignored. Data that does not fit T throws.
        public T Unpack<T>(byte[] buf)
        {
            return (T)Convert(new BoxingPacker().Unpack(buf), typeof(T));
        }

        static void Pack(MsgPackWriter w, object o)
        {
            switch (o)
            {
                case null: w.WriteNil(); return;
                case string s: w.Write(s); return;
                case byte[] b: w.Write(b); return;
                case Enum e: w.Write(System.Convert.ToInt64(e)); return;
                case bool b: w.Write(b); return;
                case float f: w.Write(f); return;
                case double d: w.Write(d); return;
                case ulong u: w.Write(u); return;
                case IConvertible c when o.GetType().IsPrimitive: w.Write(c.ToInt64(null)); return;
                case IDictionary dict:
                    w.WriteMapHeader(dict.Count);
                    foreach (DictionaryEntry entry in dict)
                    {
                        Pack(w, entry.Key);
                        Pack(w, entry.Value);
                    }
                    return;
                case IList list:
                    w.WriteArrayHeader(list.Count);
                    foreach (object item in list)
                        Pack(w, item);
                    return;
            }
            List<FieldInfo> fields = Fields(o.GetType());
            w.WriteMapHeader(fields.Count);
            foreach (FieldInfo f in fields)
            {
                w.Write(f.Name);
                Pack(w, f.GetValue(o));
            }
        }

        static List<FieldInfo> Fields(Type t)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                        fields.Add(f);
                }
            }
            return fields;
        }

        // v is what BoxingPacker unpacks: null, bool, a boxed number, byte[], object[] or Dictionary<object, object>.
        static object Convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v))
                return v;
            if (t == typeof(string))
                return Encoding.UTF8.GetString((byte[])v);
            if (t.IsEnum)
                return Enum.ToObject(t, v);
            if (t.IsPrimitive)
                return System.Convert.ChangeType(v, t);
            if (t.IsArray)
            {
                object[] items = (object[])v;
                Array arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                    arr.SetValue(Convert(items[i], t.GetElementType()), i);
                return arr;
            }
            object o = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            Type[] args = t.IsGenericType ? t.GetGenericArguments() : new Type[] { typeof(object), typeof(object) };
            if (o is IDictionary dict)
            {
                foreach (KeyValuePair<object, object> entry in (Dictionary<object, object>)v)
                    dict[Convert(entry.Key, args[0])] = Convert(entry.Value, args[1]);
            }
            else if (o is IList list)
            {
                foreach (object item in (object[])v)
                    list.Add(Convert(item, args[0]));
            }
            else
            {
                Dictionary<object, object> map = (Dictionary<object, object>)v;
                List<FieldInfo> fields = Fields(t);
                foreach (KeyValuePair<object, object> entry in map)
                {
                    string name = Encoding.UTF8.GetString((byte[])entry.Key);
                    FieldInfo f = fields.Find(x => x.Name == name);
                    if (f != null)
                        f.SetValue(o, Convert(entry.Value, f.FieldType));
                }
            }
            return o;
        }
    }
}

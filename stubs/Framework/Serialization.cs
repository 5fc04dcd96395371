// Stand-in for the maker's serialization framework (DravatroSerialization): plain BinaryWriter values in the
// order the callers give them; dictionaries as a count, then key/value pairs; classes through their own
// ReadBinary/WriteBinary.
using System;
using System.Collections.Generic;
using System.IO;

namespace DravatroSerialization
{
    public interface IDravatroSerializable
    {
        IDravatroSerializable ReadBinary(BinaryReader aInput);
        void WriteBinary(BinaryWriter aOutput);
    }

    public static class DravatroSerializer<T>
    {
        public static void Read(BinaryReader i_Reader, ref T o_Value)
        {
            object value;
            if (typeof(T) == typeof(bool)) value = i_Reader.ReadBoolean();
            else if (typeof(T) == typeof(int)) value = i_Reader.ReadInt32();
            else if (typeof(T) == typeof(float)) value = i_Reader.ReadSingle();
            else if (typeof(T) == typeof(string)) value = i_Reader.ReadString();
            else throw new NotSupportedException(typeof(T).Name);
            o_Value = (T)value;
        }

        public static void Write(BinaryWriter i_Writer, T i_Value)
        {
            switch (i_Value)
            {
                case bool b: i_Writer.Write(b); break;
                case int i: i_Writer.Write(i); break;
                case float f: i_Writer.Write(f); break;
                case string s: i_Writer.Write(s); break;
                case null when typeof(T) == typeof(string): i_Writer.Write(string.Empty); break;
                default: throw new NotSupportedException(typeof(T).Name);
            }
        }
    }

    public static class DravatroSerializer<TDict, TKey, TValue> where TDict : IDictionary<TKey, TValue>, new()
    {
        public static void Read(BinaryReader i_Reader, ref TDict o_Value)
        {
            TDict dict = new TDict();
            int count = i_Reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TKey key = default(TKey);
                TValue value = default(TValue);
                DravatroSerializer<TKey>.Read(i_Reader, ref key);
                DravatroSerializer<TValue>.Read(i_Reader, ref value);
                dict[key] = value;
            }
            o_Value = dict;
        }

        public static void Write(BinaryWriter i_Writer, TDict i_Value)
        {
            i_Writer.Write(i_Value == null ? 0 : i_Value.Count);
            if (i_Value == null) return;
            foreach (KeyValuePair<TKey, TValue> pair in i_Value)
            {
                DravatroSerializer<TKey>.Write(i_Writer, pair.Key);
                DravatroSerializer<TValue>.Write(i_Writer, pair.Value);
            }
        }
    }

    public static class DravatroSerializerClass<T> where T : IDravatroSerializable, new()
    {
        public static void Read(BinaryReader i_Reader, out T o_Value)
        {
            o_Value = new T();
            o_Value.ReadBinary(i_Reader);
        }

        public static void Write(BinaryWriter i_Writer, T i_Value)
        {
            i_Value.WriteBinary(i_Writer);
        }
    }
}

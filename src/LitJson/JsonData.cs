/*
 * Declares the enums, interface, metadata struct and delegates that JSON reading, writing and
 * mapping code here builds on, with no behaviour of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;

namespace LitJson
{
    public enum JsonToken
    {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,

        ArrayStart,
        ArrayEnd,

        Int,
        Long,
        Double,

        String,

        Boolean,
        Null
    }

    public enum JsonType
    {
        /// <summary>
        /// JsonType has no member for JSON null; None is 0 and so is the default of any JsonType
        /// field.
        /// </summary>
        None,

        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }

    /// <summary>
    /// A struct, so each assignment or read from a collection copies all three fields; changing the
    /// copy leaves the stored entry as it was.
    /// </summary>
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    /// <summary>
    /// Joining IList and IDictionary means members with the same signature in both, such as
    /// Contains(object), Remove(object) and IsReadOnly, must share one implementation or be
    /// implemented explicitly.
    /// </summary>
    public interface IJsonWrapper : IList, ICollection, IEnumerable,
                   IOrderedDictionary, IDictionary
    {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean();
        double GetDouble();
        int GetInt();
        JsonType GetJsonType();
        long GetLong();
        string GetString();

        void SetBoolean(bool val);
        void SetDouble(double val);
        void SetInt(int val);
        void SetJsonType(JsonType type);
        void SetLong(long val);
        void SetString(string val);

        string ToJson();
        void ToJson(JsonWriter writer);
    }

    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    /// <summary>
    /// Token values start at Char.MaxValue + 1, which is 65536, so Number is 65537 and Epsilon
    /// 65554, and no token can equal any char value from 0 to 65535.
    /// </summary>
    internal enum ParserToken
    {
        // Lexical tokens 

        None = System.Char.MaxValue + 1,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,

        // Parser Rules

        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,

        // End of input

        End,

        // The empty rule

        Epsilon
    }

    /// <summary>
    /// The generic and non-generic ExporterFunc and ImporterFunc can share names because their
    /// type-parameter counts differ; the non-generic ones work on object.
    /// </summary>
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
    internal delegate object ImporterFunc(object input);
    public delegate IJsonWrapper WrapperFactory();
}

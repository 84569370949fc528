// Stand-in for the cloud SDK's wrapped containers (StringList, StringDict, VariantDict, Variant, ByteList,
// SocialNetworks): plain .NET collections.
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class StringList : List<string>
    {
        public StringList() { }
        public StringList(IEnumerable<string> items) : base(items) { }
        public StringList(IntPtr cPtr, bool cMemoryOwn) { }
    }

    public class StringDict : Dictionary<string, string>
    {
        public StringDict() { }
        public StringDict(IntPtr cPtr, bool cMemoryOwn) { }
    }

    public class ByteList : List<byte>
    {
        public ByteList(byte[] data) : base(data) { }
    }

    public class SocialNetworks : List<User.SocialNetwork>
    {
    }

    public class VariantDict : Dictionary<string, Variant>
    {
        public VariantDict() { }
        public VariantDict(IntPtr cPtr, bool cMemoryOwn) { }

        public void Add(KeyValuePair<string, Variant> pair)
        {
            Add(pair.Key, pair.Value);
        }
    }

    public class Variant
    {
        public enum VariantType { VariantTypeNone, VariantTypeBool, VariantTypeInt, VariantTypeDouble, VariantTypeString }

        private readonly object m_value;
        private readonly VariantType m_type;

        public Variant(int value) { m_value = value; m_type = VariantType.VariantTypeInt; }
        public Variant(string value) { m_value = value; m_type = VariantType.VariantTypeString; }

        public VariantType GetVariantType() { return m_type; }
        public bool BoolValue() { return m_value is bool b && b; }
        public int IntValue() { return m_value is int i ? i : 0; }
        public double DoubleValue() { return m_value is int i ? i : m_value is double d ? d : 0; }
        public string StringValue() { return m_value as string; }
    }
}

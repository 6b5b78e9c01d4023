// Stands in for the maker's Tools library (Tools.Xml.Serialization), which is not shipped: only the members the three parts call.
using System;
using System.IO;
using System.Xml.Serialization;

namespace Tools.Xml.Serialization
{
    public static class Serialization
    {
        public static string SerializeToStr(object o, Type type)
        {
            return SerializeToStr(o, type, null);
        }

        public static string SerializeToStr(object o, Type type, XmlSerializerNamespaces ns)
        {
            using (StringWriter writer = new StringWriter())
            {
                XmlSerializer serializer = new XmlSerializer(type);
                if (ns == null)
                    serializer.Serialize(writer, o);
                else
                    serializer.Serialize(writer, o, ns);
                return writer.ToString();
            }
        }

        public static object DeserializeFromString(string xml, Type type)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}

/*
 * Turns an object into an XML string and back with XmlSerializer, creating a new serializer for
 * the given type on every call.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace BELRERIO.ScoringPaper.Utility
{
    /// <summary>
    /// XML 序列化與反序列化
    /// </summary>
    public static class XmlUtil
    {
        public static string Serializer(Type type, object obj)
        {
            using (StringWriter sw = new StringWriter())
            {
                new XmlSerializer(type).Serialize(sw, obj);
                // The text is read inside the using block, before the writer is disposed.
                return sw.ToString();
            }
        }

        public static object Deserialize(Type type, string xml)
        {
            using (StringReader sr = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(sr);
            }
        }
    }
}

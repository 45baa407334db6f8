/*
 * Writes and reads objects as XML through XmlSerializer. Any error while writing reaches the
 * caller. Both read paths catch every failure and return default(T), so callers must treat null as
 * "missing or unreadable". Both readers take their XmlReader settings from CreateSafeSettings.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DriverInstaller
{
    public class XmlParser
    {

        /// <summary>
        /// Errors while writing reach the caller; an existing file is overwritten.
        /// </summary>
        public static void SerializeToXml<T>(string filePath, T obj)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(writer, obj);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public static T DeserializeFromXml<T>(string filePath)
        {
            try
            {
                // A missing file raises an exception, which the catch below turns into default(T).
                if (!File.Exists(filePath))
                {
                    throw new ArgumentNullException(filePath + " not Exists");
                }
                using (StreamReader reader = new StreamReader(filePath))
                using (XmlReader xmlReader = XmlReader.Create(reader, CreateSafeSettings()))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));

                    return (T)serializer.Deserialize(xmlReader);
                }

            }
            catch (Exception)
            {
                return default(T);
            }

        }

        /// <summary>
        /// Reads from a stream the caller has already opened and positioned; a parse failure here
        /// also yields default(T).
        /// </summary>
        public static T DeserializeFromXml<T>(Stream reader)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));

                using (XmlReader xmlReader = XmlReader.Create(reader, CreateSafeSettings()))
                {
                    return (T)serializer.Deserialize(xmlReader);
                }

            }
            catch (Exception)
            {
                return default(T);
            }

        }

        /// <summary>
        /// With DtdProcessing.Prohibit, any document that has a DOCTYPE throws on read, so the
        /// deserializers return default(T). The null resolver keeps external references from being
        /// fetched.
        /// </summary>
        private static XmlReaderSettings CreateSafeSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return settings;
        }
    }
}

/*
 * Converts LoggerSettings to and from indented XML text with DataContractSerializer. It uses UTF-8
 * without a byte order mark, so Serialize output round-trips through Deserialize.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Logging.Settings
{
    internal class LoggerSettings_SerializerToString
    {
        public LoggerSettings Deserialize(string serialized)
        {
            var d = new DataContractSerializer(typeof(LoggerSettings));

            using (var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(serialized)))
            {
                return (LoggerSettings)d.ReadObject(ms);
            }
        }

        public string Serialize(LoggerSettings loggerSettings)
        {
            var d = new DataContractSerializer(typeof(LoggerSettings));
            using (var ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms, new XmlWriterSettings()
                {
                    Encoding = new System.Text.UTF8Encoding(encoderShouldEmitUTF8Identifier: false),
                    Indent = true,
                }))
                {
                    d.WriteObject(writer, loggerSettings);
                }
                // The buffer is read only after the writer's using block ends, because disposing
                // the XmlWriter flushes its pending output into the stream.
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}

/*
 * Loads and saves logger settings as XML in loggersettings.xml beside this assembly. Load writes
 * defaults when the file is missing and never throws: any read, parse or save failure yields a
 * default LoggerSettings.
 */
using System.IO;

using Logging.Shared;

namespace Logging.Settings
{
    public class LoggerSettingsStore
    {
        public LoggerSettings Load()
        {
            LoggerSettings readSettings = null;
            var filePath = GetFilePath();
            try
            {
                if (File.Exists(filePath))
                {
                    var readSerializedSettings = File.ReadAllText(filePath);
                    readSettings = new LoggerSettings_SerializerToString().Deserialize(readSerializedSettings);
                }
                else
                {
                    readSettings = new LoggerSettings();
                    // If this save fails, the defaults already built are still returned.
                    Save(readSettings);
                }
            }
            catch
            {
            }
            return readSettings != null ? readSettings : new LoggerSettings();
        }

        private string GetFilePath()
        {
            return Path.Combine(new DirectoryOfThisModule().GetDirectoryOfThisModule(), "loggersettings.xml");
        }

        public void Save(LoggerSettings loggerSettings)
        {
            var filePath = GetFilePath();
            var loggerSettingsSerialized = new LoggerSettings_SerializerToString().Serialize(loggerSettings);
            // Save has no guard, so I/O failures reach the caller; the file is overwritten whole.
            File.WriteAllText(filePath, loggerSettingsSerialized);
        }
    }
}

/*
 * Saves the protocol setting as Newtonsoft JSON in the file for DATADIR_supportedprotocolsDOTjson
 * and reads it back, falling back to the built-in defaults when nothing is stored.
 */
using Configuration.Structs;
using Newtonsoft.Json;
using BrandingNS;

namespace Configuration
{
    public class SupportedProtocolsStore
    {
        public void Write(SupportedProtocolsSetting setting)
        {
            var storeInDataDir =
                new StoreInDataDir(ProductPathSymbolicName.DATADIR_supportedprotocolsDOTjson);

            // Serialising a null setting gives the text "null", which is written rather than
            // deleting the file.
            storeInDataDir.WriteString(JsonConvert.SerializeObject(setting));
        }

        public SupportedProtocolsSetting Read()
        {
            var storeInDataDir =
                new StoreInDataDir(ProductPathSymbolicName.DATADIR_supportedprotocolsDOTjson);
            string content = storeInDataDir.ReadString();

            // Missing or whitespace-only content returns Default(). Malformed JSON makes
            // DeserializeObject throw to the caller.
            if (!string.IsNullOrWhiteSpace(content))
            {
                return JsonConvert.DeserializeObject<SupportedProtocolsSetting>(content);
            }

            return SupportedProtocolsSetting.Default();
        }
    }
}

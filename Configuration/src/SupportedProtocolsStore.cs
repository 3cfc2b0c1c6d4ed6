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

            var stringToWrite = JsonConvert.SerializeObject(setting);

            storeInDataDir.WriteString(stringToWrite);
        }

        public SupportedProtocolsSetting Read()
        {
            var storeInDataDir =
                new StoreInDataDir(ProductPathSymbolicName.DATADIR_supportedprotocolsDOTjson);
            string content = storeInDataDir.ReadString();

            if (!string.IsNullOrWhiteSpace(content))
            {
                return JsonConvert.DeserializeObject<SupportedProtocolsSetting>(content);
            }

            return SupportedProtocolsSetting.Default();
        }
    }
}

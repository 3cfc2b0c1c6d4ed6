using BrandingNS;

using Common.String;

using Configuration.Structs;

using System;

namespace Configuration
{
    public class ProxyServerStore
    {
        public void Write(ProxyServerSetting proxyServerSetting)
        {
            var storeInDataDir =
                new StoreInDataDir(ProductPathSymbolicName.DATADIR_proxyDOTtxt);

            if (!proxyServerSetting.Enabled)
            {
                storeInDataDir.WriteString(String.Empty);
                return;
            }

            var stringToWrite = proxyServerSetting.ToString();
            storeInDataDir.WriteString(stringToWrite);
        }

        public ProxyServerSetting Read()
        {
            var storeInDataDir =
                new StoreInDataDir(ProductPathSymbolicName.DATADIR_proxyDOTtxt);
            string content = storeInDataDir.ReadString();

            var result =
                ProxyServerSetting.FromString(content);

            return result;
        }
    }
}

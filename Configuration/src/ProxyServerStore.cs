/*
 * Saves and loads the proxy setting as "server:port" text in the file for DATADIR_proxyDOTtxt,
 * creating a new StoreInDataDir for each call.
 */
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

            // A disabled setting clears the file, because ToString would return null for it.
            if (!proxyServerSetting.Enabled)
            {
                storeInDataDir.WriteString(String.Empty);
                return;
            }

            storeInDataDir.WriteString(proxyServerSetting.ToString());
        }

        public ProxyServerSetting Read()
        {
            var storeInDataDir =
                new StoreInDataDir(ProductPathSymbolicName.DATADIR_proxyDOTtxt);
            // A missing file reads as empty text, which FromString turns into a disabled setting.
            return ProxyServerSetting.FromString(storeInDataDir.ReadString());
        }
    }
}

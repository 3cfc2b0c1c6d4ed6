/*
 * Holds a proxy server name and TCP port with an Enabled flag, converting to and from "name:port"
 * text. An enabled setting written with ToString is read back by FromString. A disabled setting
 * maps to null, and null or colon-free text maps back to a disabled setting.
 */
using Common.String;
using System;

namespace Configuration.Structs
{
    public class ProxyServerSetting
    {
        public static ProxyServerSetting FromString(string asString)
        {
            var proxyServerSetting = new ProxyServerSetting();

            // Null, empty or colon-free text returns a disabled setting with no server name and
            // port 0.
            if (!String.IsNullOrEmpty(asString) &&
                asString.Contains(":"))
            {
                
                var (serverName, port) = 
                    new ExtractorFromString().
                    SplitRest_LastStartsAfterSeparator(asString, ":");

                // UInt16.Parse throws on a port that isn't a whole number from 0 to 65535.
                // Malformed text therefore raises an exception rather than giving a disabled
                // setting.
                proxyServerSetting =
                    new ProxyServerSetting()
                    {
                        Enabled = true,
                        ServerNameOrAddress = serverName,
                        TcpPort = UInt16.Parse(port)
                    };
            }

            return proxyServerSetting;
        }

        public bool Enabled { get; set; }

        public string ServerNameOrAddress { get; set; }

        public ushort TcpPort { get; set; }

        public override string ToString()
        {
            if(!this.Enabled)
            {
                // Null rather than empty text for a disabled setting; ProxyServerStore checks
                // Enabled itself before writing.
                return null;
            }

            return $"{this.ServerNameOrAddress}:{this.TcpPort}";
        }
    }
}

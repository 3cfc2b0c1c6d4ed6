/*
 * Describes which protocols a test covers and the URLs used to start it and fetch its results.
 * Default builds the built-in set. Clone makes a copy whose protocol list and entries are new
 * objects, so changes to the copy don't reach the original.
 */
using Configuration.Enums;
using BrandingNS;
using System;
using System.Collections.Generic;

namespace Configuration.Structs
{
    public class SupportedProtocolsSetting : ICloneable
    {
        public bool IsFullTest { get; set; }

        public string StartTestUrl { get; set; }

        public string GetResultsUrl { get; set; }

        public List<SupportedProtocol> Protocols { get; set; }

        /// <summary>
        /// Each call returns a new instance, so callers can change it freely. It runs a full test
        /// with HTTP on 80, HTTPS on 443, DNS on 53 and ICMP with no ports, all enabled.
        /// </summary>
        public static SupportedProtocolsSetting Default()
        {
            return new SupportedProtocolsSetting
            {
                IsFullTest = true,
                StartTestUrl = Urls.StartTestUrl,
                GetResultsUrl = Urls.GetResultsUrl,
                Protocols = new List<SupportedProtocol>
                {
                    new SupportedProtocol
                    {
                        // Ports is text rather than a number, which lets ICMP carry an empty
                        // value.
                        Type = ProtocolType.HTTP,
                        Enabled = true,
                        Ports = "80"
                    },
                new SupportedProtocol
                    {
                        Type = ProtocolType.HTTPS,
                        Enabled = true,
                        Ports = "443"
                    },
                    new SupportedProtocol
                    {
                        Type = ProtocolType.ICMP,
                        Enabled = true,
                        Ports = string.Empty
                    },
                    new SupportedProtocol
                    {
                        Type = ProtocolType.DNS,
                        Enabled = true,
                        Ports = "53"
                    }
                }
            };
        }

        public object Clone()
        {
            // The URLs are strings and IsFullTest is a bool, so plain assignment copies them
            // fully.
            var clone = new SupportedProtocolsSetting
            {
                GetResultsUrl = this.GetResultsUrl,
                StartTestUrl = this.StartTestUrl,
                IsFullTest = this.IsFullTest,
            };
            // Building a new list of cloned entries keeps the copy independent of the original.
            // Clone expects Protocols to be set, since the loop reads it directly.
            clone.Protocols = new List<SupportedProtocol>();
            foreach (var protocol in Protocols)
            {
                clone.Protocols.Add((SupportedProtocol)protocol.Clone());
            }
            return clone;
        }
    }
}

/*
 * One protocol entry with its ports as free text and an enabled flag. Clone gives a shallow copy,
 * which is enough because every member is a value or a string.
 */
using Configuration.Enums;
using System;

namespace Configuration.Structs
{
    public class SupportedProtocol : ICloneable
    {
        public ProtocolType Type { get; set; }

        public string Ports { get; set; }

        public bool Enabled { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}

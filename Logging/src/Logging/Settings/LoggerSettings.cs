/*
 * Logging settings persisted as XML; the level defaults to Warning and the date to
 * DateTime.MinValue.
 */
using Logging.Api;

using System;
using System.Runtime.Serialization;

namespace Logging.Settings
{
    public class LoggerSettings
    {
        [DataMember]
        public LogLevel Level { get; set; } = LogLevel.Warning;

        [DataMember]
        public DateTime Troubleshooter_DisableVerboseLogDate { get; set; }
    }
}

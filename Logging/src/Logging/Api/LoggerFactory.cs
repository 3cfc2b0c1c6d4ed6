/*
 * Both overloads return the one process-wide logger kept in LogBackendStore's static state, built
 * on first use.
 */
using System;
using Logging.Backend;

namespace Logging.Api
{
    public class LoggerFactory
    {
        public static ILogger GetLogger(string name) { return new LogBackendStore().GetLogBackend(); }

        public static ILogger GetLogger(Type typeName) { return new LogBackendStore().GetLogBackend(); }
    }
}

/*
 * Persists one object of type T as JSON text through StoreInDataDir, using CommonJsonConverter in
 * both directions. Reading returns null when the file is missing, empty or fails to parse. Writing
 * null removes the stored text.
 */
using System;
using System.Reflection;

using Logging.Api;
using BrandingNS;
using Common.Json;

namespace Configuration
{
    public class ObjectStore<T> where T : class
    {
        private static readonly ILogger Logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly StoreInDataDir storeInDataDir;

        public ObjectStore(StoreInDataDir storeInDataDir)
        {
            this.storeInDataDir = storeInDataDir;
        }

        public T Read()
        {
            T value = default(T);
            try
            {
                string text = storeInDataDir.ReadString();
                if (!string.IsNullOrEmpty(text))
                {
                    value = CommonJsonConverter.DeserializeObject<T>(text);
                }
            }
            catch (Exception exception)
            {
                // Read and parse failures are logged and swallowed, so callers get null instead of
                // an exception.
                Logger.Error(exception);
            }
            return value;
        }

        public bool Write(T value)
        {
            string text = string.Empty;
            // Unlike Read, Write has no try block, so serialisation and file errors reach the
            // caller. Null is written as an empty string, which deletes the file.
            if (value != null)
            {
                text = CommonJsonConverter.SerializeObject(value);
            }
            return storeInDataDir.WriteString(text);
        }
    }
}

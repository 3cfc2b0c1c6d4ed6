/*
 * Serializes an object to JSON with JavaScriptSerializer for log output, and returns an empty
 * string if serialization throws for any reason.
 */
using System;

namespace Logging.OP
{
    public class ToStringConverter
    {
        public static string ToStringForLogging<T>(T inputObject) where T : class
        {
            try
            {
                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                return serializer.Serialize(inputObject);
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
    }
}

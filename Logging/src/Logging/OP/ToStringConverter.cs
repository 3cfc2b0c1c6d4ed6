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
                var json = serializer.Serialize(inputObject);

                return json;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
    }
}

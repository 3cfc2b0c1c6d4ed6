/*
 * Result with a success flag, error code and message, but no value.
 */
namespace Logging.Shared
{
    public class ReturnTypeWithoutPayload
    {
        public bool Success = false;

        // additional error info
        public int ErrorCode = 0;
        public string ErrorMessage = null;
    }
}

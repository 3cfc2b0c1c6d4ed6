/*
 * Result holder with a value plus error code and message; the defaults mean failure.
 */
namespace Logging.Shared
{
    public class ReturnType<T>
    {
        public bool Success = false;
        public T Value = default(T);

        // additional error info
        public int ErrorCode = 0;
        public string ErrorMessage = null;
    }
}

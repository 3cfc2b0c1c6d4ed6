/*
 * Result holder with just a success flag and a value.
 */
namespace Logging.Shared
{
    public class ReturnTypeSimple<T>
    {
        public bool Success = false;
        public T Value = default(T);
    }
}

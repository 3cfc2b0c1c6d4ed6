/*
 * A success flag plus a message; the factory copies Success and ErrorMessage from a
 * ReturnTypeWithoutPayload and drops its ErrorCode.
 */
namespace Logging.Shared
{
    public class BoolAndErrorMessage
    {
        public bool Bool = false;
        public string ErrorMessage = null;

        public static BoolAndErrorMessage FromReturnTypeWithoutPayload(ReturnTypeWithoutPayload returnTypeWithoutPayload)
        {
            return new BoolAndErrorMessage()
            {
                Bool = returnTypeWithoutPayload.Success,
                ErrorMessage = returnTypeWithoutPayload.ErrorMessage,
            };
        }
    }
}

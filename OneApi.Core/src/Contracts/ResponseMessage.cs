/*
 * Base for handler replies: a success flag and an optional message, both fixed at construction.
 * Only derived classes can create one.
 */
namespace OneApi.Core.Contracts
{
    public abstract class ResponseMessage
    {
        public bool Success { get; private set; }

        public string Message { get; private set; }

        protected ResponseMessage(bool success, string message = null)
        {
            Success = success;
            Message = message;
        }
    }
}

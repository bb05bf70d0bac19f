/*
 * Carries a single message string as a request whose reply type is GenericResponseMessage; the
 * value is set once in the constructor.
 */
#region using
using OneApi.Core.Contracts;
#endregion

namespace OneApi.Core.Dto
{
    public class GenericRequestMessage : IRequest<GenericResponseMessage>
    {
        #region Properties
        public string Message { get; private set; }
        #endregion

        #region Constructor
        public GenericRequestMessage(string message)
        {
            Message = message;
        }
        #endregion
    }
}

/*
 * Reply to a generic request. It passes the success flag and an optional message to
 * ResponseMessage and keeps the caller's error list reference as Errors.
 */
#region using
using OneApi.Core.Contracts;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Dto
{
    public class GenericResponseMessage : ResponseMessage
    {
        #region Properties
        public List<string> Errors { get; private set; }
        #endregion

        #region Constructor
        public GenericResponseMessage(bool success, List<string> errors, string message = null)
            : base(success, message)
        {
            Errors = errors;
        }
        #endregion
    }
}

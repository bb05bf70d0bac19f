/*
 * Reply to a set-property request. It passes the success flag and optional message to
 * ResponseMessage and keeps the caller's error list as Errors.
 */
#region using
using OneApi.Core.Contracts;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Dto
{
    public class SetPropertyResponseMessage : ResponseMessage
    {
        #region Properties
        public List<string> Errors { get; private set; }
        #endregion

        #region Constructor
        public SetPropertyResponseMessage(bool success, List<string> errors, string message = null)
            : base(success, message)
        {
            Errors = errors;
        }
        #endregion
    }
}

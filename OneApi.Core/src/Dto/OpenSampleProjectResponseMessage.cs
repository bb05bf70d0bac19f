/*
 * Reply to an open-sample request. It passes the success flag and optional message to
 * ResponseMessage and keeps the caller's error list as Errors.
 */
#region using
using OneApi.Core.Contracts;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Dto
{
    public class OpenSampleProjectResponseMessage : ResponseMessage
    {
        #region Properties
        public List<string> Errors { get; private set; }
        #endregion

        #region Constructor
        public OpenSampleProjectResponseMessage(bool success, List<string> errors, string message = null)
            : base(success, message)
        {
            Errors = errors;
        }
        #endregion
    }
}

/*
 * Reply to an online feed request: the base success flag and message, plus a list of error
 * strings.
 */
using OneApi.Core.Contracts;
using System.Collections.Generic;

namespace OneApi.Core.Dto
{
    public class GetOnlineSamplesFeedResponseMessage : ResponseMessage
    {
        public List<string> Errors { get; private set; }

        /// <summary>
        /// The error list is stored exactly as passed, so it can be null.
        /// </summary>
        public GetOnlineSamplesFeedResponseMessage(bool success, List<string> errors, string message = null) : base(success, message)
        {
            Errors = errors;
        }
    }
}

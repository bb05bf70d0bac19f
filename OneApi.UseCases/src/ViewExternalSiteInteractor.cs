/*
 * Opens an absolute, well-formed URI taken from the request's Message as a web page through the
 * operating system wrapper.
 */
using System;
using System.Collections.Generic;
using OneApi.Core.Contracts;
using OneApi.Core.Dto;

namespace OneApi.UseCases
{
    public class ViewExternalSiteInteractor : IRequestHandler<GenericRequestMessage, GenericResponseMessage>
    {
        #region Properties
        public IOperatingSystem OperatingSystem { get; }
        #endregion
        public IOneApiMQService MessageService { get; set; }

        public ViewExternalSiteInteractor(IOperatingSystem operatingSystem, IOneApiMQService ms)
        {
            this.OperatingSystem = operatingSystem;
            this.MessageService = ms;
        }

        #region Interactor
        public GenericResponseMessage Handle(GenericRequestMessage message)
        {
            // Checked first, since the URI check below reads message.Message.
            if (message == null)
            {
                return new GenericResponseMessage(false, new List<string>() { "Request is null." }, null);
            }
            else if (!Uri.IsWellFormedUriString(message.Message, UriKind.Absolute))
            {
                // Relative or malformed text, e.g. docs/index.html, fails here and nothing is
                // opened.
                return new GenericResponseMessage(false, new List<string>() { "Uri is not well-formed" }, null);
            }
            // Reached only after both checks pass; the response carries no messages.
            this.OperatingSystem.OpenWebPage(new Uri(message.Message));
            return new GenericResponseMessage(true, new List<string>());
        }
        #endregion
    }
}

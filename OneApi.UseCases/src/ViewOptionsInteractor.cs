/*
 * Handles a request by asking the options object to show its options, then reports success.
 */
using System.Collections.Generic;
using OneApi.Core.Contracts;
using OneApi.Core.Dto;

namespace OneApi.UseCases
{
    public class ViewOptionsInteractor : IRequestHandler<GenericRequestMessage, GenericResponseMessage>
    {
        #region Properties
        public IOneApiOptions OneApiOptions { get; }
        #endregion

        public IOneApiMQService MessageService { get; set; }

        public ViewOptionsInteractor(IOneApiOptions oneApiOptions, IOneApiMQService ms)
        {
            this.OneApiOptions = oneApiOptions;
            this.MessageService = ms;
        }

        #region Interactor
        public GenericResponseMessage Handle(GenericRequestMessage message)
        {
            // The request is not read, so any request, null included, shows the options; success
            // is returned unless this throws.
            this.OneApiOptions.ShowOptions();
            return new GenericResponseMessage(true, new List<string>());
        }
        #endregion
    }
}

/*
 * Handles a request by having the solution service open its new-project dialog, then reports
 * success.
 */
using System.Collections.Generic;
using OneApi.Core.Contracts;
using OneApi.Core.Dto;

namespace OneApi.UseCases
{
    public class ViewNewProjectsInteractor : IRequestHandler<GenericRequestMessage, GenericResponseMessage>
    {
        #region Properties
        public ISolutionService AppInterface { get; }
        #endregion

        public IOneApiMQService MessageService { get; set; }

        public ViewNewProjectsInteractor(ISolutionService appInterface, IOneApiMQService ms)
        {
            this.AppInterface = appInterface;
            this.MessageService = ms;
        }

        #region Interactor
        public GenericResponseMessage Handle(GenericRequestMessage message)
        {
            // The request is never read, so any request, null included, reaches this call; the
            // response is success unless it throws.
            this.AppInterface.OpenNewProjectDialog();
            return new GenericResponseMessage(true, new List<string>());
        }
        #endregion
    }
}

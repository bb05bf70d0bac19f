/*
 * Asks for the samples from two groups of feeds to be reconciled, one group online and one
 * offline. Both lists are stored by reference, as given, and cannot be replaced after
 * construction.
 */
#region using
using OneApi.Core.Contracts;
using OneApi.Core.Interfaces;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Dto
{
	public class ReconcileSamplesRequestMessage : IRequest<ReconcileSamplesResponseMessage>
    {
        #region Properties
        public List<IFeed> OnlineFeeds { get; private set; }
        public List<IFeed> OfflineFeeds { get; private set; }
        #endregion

        #region Constructor
        public ReconcileSamplesRequestMessage(List<IFeed> onlineFeeds, List<IFeed> offlineFeeds)
        {
            OnlineFeeds = onlineFeeds;
            OfflineFeeds = offlineFeeds;
        }
        #endregion
    }
}

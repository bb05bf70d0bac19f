/*
 * Asks for the samples to be shown, giving both online and offline feed lists and a flag for
 * whether offline samples are active. All values are fixed at construction.
 */
#region using
using OneApi.Core.Contracts;
using OneApi.Core.Interfaces;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Dto
{
	public class ViewSamplesRequestMessage : IRequest<ViewSamplesResponseMessage>
    {
        #region Properties
        public List<IFeed> OnlineFeeds { get; private set; } 
        public List<IFeed> OfflineFeeds { get; private set; }
        public bool OfflineSamplesActive { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The offlineActive argument becomes OfflineSamplesActive; the feed lists are stored as
        /// given, null included.
        /// </summary>
        public ViewSamplesRequestMessage(List<IFeed> onlineFeeds, List<IFeed> offlineFeeds, bool offlineActive)
        {
            OnlineFeeds = onlineFeeds;
            OfflineFeeds = offlineFeeds;
            OfflineSamplesActive = offlineActive;
        }
        #endregion
    }
}

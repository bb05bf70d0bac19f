/*
 * A request naming one feed URI. Declaring the response type through IRequest lets a matching
 * IRequestHandler return GetOnlineSamplesFeedResponseMessage.
 */
using OneApi.Core.Contracts;
using System;

namespace OneApi.Core.Dto
{
    public class GetOnlineSamplesFeedRequestMessage : IRequest<GetOnlineSamplesFeedResponseMessage>
    {
        public Uri Feed { get; private set; }

        public GetOnlineSamplesFeedRequestMessage(Uri feed)
        {
            Feed = feed;
        }
    }
}

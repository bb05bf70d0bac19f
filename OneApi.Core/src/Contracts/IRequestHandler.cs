namespace OneApi.Core.Contracts
{
    /// <summary>
    /// Contravariant in the request, so a handler for a base request type also accepts derived
    /// requests.
    /// </summary>
    public interface IRequestHandler<in TRequest>
    where TRequest : IRequest
    {
        /// <summary>
        /// Used when there is no response message being returned
        /// </summary>
        /// <param name="message"></param>
        void Handle(TRequest message);
    }

    /// <summary>
    /// The response type is bound by the request's IRequest&lt;TResponse&gt;, so each request fixes
    /// its reply type.
    /// </summary>
    public interface IRequestHandler<in TRequest, out TResponse>
        where TRequest: IRequest<TResponse>
    {
        /// <summary>
        /// Used when a response message is going to be returned
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        TResponse Handle(TRequest message);
    }
}

namespace OneApi.Core.Contracts
{
    /// <summary>
    /// Marks a request message that a use case handles without a response.
    /// </summary>
    public interface IRequest
    {
    }

    /// <summary>
    /// Marks a request message whose handler returns a TResponse.
    /// </summary>
    public interface IRequest<out TResponse>
    {
    }
}

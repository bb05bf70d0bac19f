/*
 * Contract for anything that can display the options UI.
 */
namespace OneApi.Core.Contracts
{
    public interface IOneApiOptions
    {
        void ShowOptions();
    }
}

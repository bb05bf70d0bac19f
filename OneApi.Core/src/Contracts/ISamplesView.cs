/*
 * A view that exposes both the online repository and the offline archive, shows itself, and binds
 * to category data.
 */
using OneApi.Core.Interfaces;

namespace OneApi.Core.Contracts
{
    public interface ISamplesView
    {
        ISamplesRepository Repository { get; }
        ISamplesArchive Archive { get; }
        void ShowView();

        void SetDataContext(ICategoryData categoryData);
    }
}

/*
 * Reads and writes settings addressed by collection path and property name. SetStore takes an
 * untyped store and returns the repository, so it can be chained.
 */
namespace OneApi.Core.Contracts
{
    public interface ISettingsRepository
    {
        bool Initialized { get; }
        void SetProperty(string collectionPath, string propertyName, bool value);
        void SetProperty(string collectionPath, string propertyName, string value);
        object GetSetting(string collection, string property);
        
        ISettingsRepository SetStore(object store);
    }
}

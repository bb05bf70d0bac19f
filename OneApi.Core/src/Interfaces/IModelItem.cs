/*
 * Anything with a settable name; ICategory builds on it.
 */
namespace OneApi.Core.Interfaces
{
    public interface IModelItem
    {
        string Name { get; set; }
    }
}

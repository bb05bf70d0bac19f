/*
 * Base class that supplies a settable Name; Category inherits it.
 */
#region using
using OneApi.Core.Interfaces;
#endregion


namespace OneApi.Core.Entities
{
    public class ModelItem : IModelItem
    {
        public string Name { get; set; }
    }
}

/*
 * A named setting with its default value. The two constructors only allow a bool or a string
 * default, which is stored as an object.
 */
#region using
using System;
#endregion

namespace OneApi.Core.Entities
{
    public class Setting
    {
        #region Properties
        public string Collection { get; private set; }
        public string Property { get; private set; }
        public Object DefaultValue { get; private set; }
        #endregion

        public Setting(string collection, string property, bool val)
        {
            Collection = collection;
            Property = property;
            DefaultValue = val;
        }
        public Setting(string collection, string property, string val)
        {
            Collection = collection;
            Property = property;
            DefaultValue = val;
        }
    }
}

using System;

namespace OneApi.Exceptions
{
    /// <summary>
    /// Thrown when the samples archive is used before its base directory is set.
    /// </summary>
    public class BaseDirectoryNotDefinedException : Exception
    {
        public BaseDirectoryNotDefinedException()
            : base("The samples archive directory is not defined.") { }
    }
}

/*
 * A feed's language and location. Since Location has no setter, UpdateUri is the only way to
 * change it.
 */
using System;

namespace OneApi.Core.Interfaces
{
    public interface IFeed
    {
        string Language { get; }
        Uri Location { get; }

        void UpdateUri(Uri newUri);
    }
}

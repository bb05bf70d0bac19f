/*
 * A sample that takes part in filtering, ordering and equality through IFilterable, IComparable
 * and IEquatable. It adds an id, a language, raised events, child samples, an Example, a path, a
 * sha string and a type string.
 */
using OneApi.Core.Contracts;
using OneApi.Core.Entities;
using OneApi.Core.Interfaces.Filters;
using System;
using System.Collections.Generic;

namespace OneApi.Core.Interfaces
{
    public interface ISample: IFilterable, IComparable<ISample>, IEquatable<ISample>
    {
        int Id { get; set; }

        string Language { get; set; }

        List<DomainEventBase> Events { get;  }

        List<ISample> Children { get; }

        Example example { get; set; }

        string path { get; set; }

        string sha { get; set; }

        string Type { get; set; }
    }
}

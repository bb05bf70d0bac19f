/*
 * Two lists of samples: additions and deletions.
 */
using System.Collections.Generic;

namespace OneApi.Core.Interfaces
{
    public interface ISampleDeltas
    {
        List<ISample> Additions { get;  }
        List<ISample> Deletions { get;  }
    }
}

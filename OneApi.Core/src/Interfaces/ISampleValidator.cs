/*
 * Checks a list of samples and returns the ones that fail through an out list.
 */
using System.Collections.Generic;

namespace OneApi.Core.Interfaces
{
    public interface ISampleValidator
    {
        void Validate(List<ISample> samples, out List<ISample> failures);
    }
}

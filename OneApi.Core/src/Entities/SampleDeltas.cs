/*
 * Holds the samples added and the samples deleted between two sample sets, as two lists stored by
 * reference.
 */
#region using
using OneApi.Core.Interfaces;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Entities
{
    public class SampleDeltas : ISampleDeltas
    {
        #region Public Properties
        public List<ISample> Additions { get; private set; }
        public List<ISample> Deletions { get; private set; }
        #endregion

        #region Public Constructors
        public SampleDeltas(List<ISample> additions, List<ISample> deletions)
        {
            Additions = additions;
            Deletions = deletions;
        }
        #endregion
    }
}

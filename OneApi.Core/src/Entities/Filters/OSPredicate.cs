#region using
using OneApi.Core.Constants.Filters;
using OneApi.Core.Interfaces;
using OneApi.Core.Interfaces.Filters;
using System;
using System.Linq;
#endregion

namespace OneApi.Core.Entities.Filters
{
    public class OSPredicate : PredicateBase, IPredicate
    {
        #region Constructor
        /// <summary>
        /// The target OS is lowercased once here, and a null value throws.
        /// </summary>
        public OSPredicate(string os)
        {
            OperatingSystem = Normalize(os);
        }
        #endregion

        #region Properties
        private string OperatingSystem { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Keeps samples that list no OS or that list the target OS, and every sample when
        /// disabled. A null OS list throws.
        /// </summary>
        public PredicateResult Process(IFilterable filterable)
        {
            var normalizedValues = Normalize(filterable.OS);

            if (!Enabled ||
                normalizedValues.Count == 0 ||
                normalizedValues.Contains(OperatingSystem))
            {
                return PredicateResult.Keep;

            }

            return PredicateResult.Remove;
        }
        #endregion
    }
}

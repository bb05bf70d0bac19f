/*
 * Shared base for the sample predicates: a unique id, an Enabled switch that starts true, and
 * lower-casing helpers.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace OneApi.Core.Entities.Filters
{
    public abstract class PredicateBase
    {
        #region Properties
        /// <summary>
        /// A new Guid is made for each instance, so two predicates with the same settings still
        /// have different ids.
        /// </summary>
        public Guid FilterId { get; private set; } = Guid.NewGuid();
        public bool Enabled { get; set; } = true;
        #endregion

        #region Public Methods
        /// <summary>
        /// Null input throws, and so does a null item in the list overload; callers must check for
        /// null first.
        /// </summary>
        public string Normalize(string input)
        {
            return input.ToLower();
        }

        public List<string> Normalize(List<string> input)
        {
            return input.Select(type => type.ToLower()).ToList();
        }
        #endregion
    }
}

/*
 * Base for entities: a settable integer id plus a per-instance event list that can be modified but
 * not replaced.
 */
using System.Collections.Generic;

namespace OneApi.Core.Contracts
{
    public abstract class EntityBase
    {
        public int Id { get; set; }

        public List<DomainEventBase> Events { get; } = new List<DomainEventBase>();
    }
}

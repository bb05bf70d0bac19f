/*
 * Base for domain events. Each one is stamped with the UTC time it was built, and subclasses may
 * overwrite that time.
 */
using System;

namespace OneApi.Core.Contracts
{
    public abstract class DomainEventBase
    {
        public DateTime DateOccurred { get; protected set; } = DateTime.UtcNow;
    }
    
}

/*
 * Base class that gives each new instance a fresh random Guid Id.
 */
using System;

namespace BELRERIO.ScoringPaper.Data
{
    public class BaseEntity
    {
        public BaseEntity()
        {
            this.Id = Guid.NewGuid();
        }

        public Guid Id
        {
            get;
            set;
        }
    }
}

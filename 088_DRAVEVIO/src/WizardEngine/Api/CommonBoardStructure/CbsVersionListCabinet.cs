/*
 * Holds a cabinet's Id, Code and Name and copies all three into a new instance on Clone.
 */
using System;

namespace DRAVEVIO.WizardEngine.Api.CommonBoardStructure
{
    public class CbsVersionListCabinet : ICloneable
    {
        public virtual string Id { get; set; }

        public virtual string Code { get; set; }

        public virtual string Name { get; set; }

        public CbsVersionListCabinet()
        {
        }

        public virtual object Clone()
        {
            // Strings are immutable, so copying the references gives a copy that changes to the
            // original's properties do not affect.
            return (object)new CbsVersionListCabinet()
            {
                Id = this.Id,
                Code = this.Code,
                Name = this.Name
            };
        }
    }
}

/*
 * Supplies parameter descriptions that carry no data: the single-field lookups return null, and
 * the aggregate methods return a ParameterDescription whose Description, Max, Min and Unit are all
 * null. The language-specific and all-languages overloads delegate to the address-only GetAll, so
 * every path yields the same empty description. Dispose holds no resources and does nothing.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Core.Api.Parameters
{
    public class NullDescriptionProvider : IParametersDescriptionProvider, IDisposable
    {
        #region Public methods

        public void Dispose()
        {
        }

        /// <summary>
        /// Any two instances of exactly NullDescriptionProvider compare equal; because GetType is
        /// compared exactly, a subclass instance skips that branch and falls to object's reference
        /// equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (typeof(NullDescriptionProvider) == obj.GetType())
            {
                return true;
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// The address is ignored, and each call builds a new description object, so one caller
        /// changing the result does not affect another.
        /// </summary>
        public ParameterDescription GetAll(string address)
        {
            return new ParameterDescription
            {
                Description = null,
                Max = null,
                Min = null,
                Unit = null
            };
        }

        public string GetDescription(string address)
        {
            return null;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public string GetMax(string address)
        {
            return null;
        }

        public string GetMin(string address)
        {
            return null;
        }

        public string GetUnit(string address)
        {
            return null;
        }

        public ParameterDescription GetAll(string address, IDriveLanguage language)
        {
            return GetAll(address);
        }

        /// <summary>
        /// Always a list holding exactly one empty description, never an empty list.
        /// </summary>
        public IList<ParameterDescription> GetAllForAllLanguages(string address)
        {
            return new List<ParameterDescription> { GetAll(address) };
        }

        public NullDescriptionProvider() { }
        #endregion
    }
}

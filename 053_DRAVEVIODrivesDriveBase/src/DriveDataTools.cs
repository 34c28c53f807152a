/*
 * Fills in a service event's product type, family and category identifiers by walking the product
 * hierarchy upward from the event's own CID. It runs three chained lookups in one values context,
 * each using the parent CID returned by the one before it, and then writes the results back onto
 * the event.
 */
using DRAVEVIO.BELVIVAN.ComponentDB;
using DRAVEVIO.BELVIVAN.ConditionDataDB;
using DRAVEVIO.BELVIVAN.DrivePackageDB;
using DRAVEVIO.BELVIVAN.Entities;
using DRAVEVIO.BELVIVAN.Entities.Base;
using DRAVEVIO.BELVIVAN.FileDB;
using DRAVEVIO.BELVIVAN.FirmwareService;
using DRAVEVIO.BELVIVAN.ListsDB.Models;
using DRAVEVIO.BELVIVAN.ReportingDB;
using DRAVEVIO.BELVIVAN.ReportingDB.Models;
using DRAVEVIO.BELVIVAN.ServiceEventDB;
using DRAVEVIO.BELVIVAN.Values;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Web;
using DRAVEVIO.BELVIVAN.Common.Extensions;
using DRAVEVIO.BELVIVAN.Entities.Values;
using DRAVEVIO.BELVIVAN.MaintenancePlan;
using DRAVEVIO.BELVIVAN.Model;
using DRAVEVIO.BELVIVAN.Model.Values;
using DRAVEVIO.BELVIVAN.ServiceLayer.Interface.DAL;
using DRAVEVIO.BELVIVAN.ServiceLayer.Interface.DataContracts;
using DRAVEVIO.BELVIVAN.ServiceLayer.Processing.Components;
using DRAVEVIO.BELVIVAN.ServiceLayer.Processing.Firmware;
using DRAVEVIO.BELVIVAN.Workflow;

namespace DRAVEVIO.Drives.DriveBase
{
    #region Wcf dataContracts
    using System.Xml.Serialization;

    #endregion Wcf DataContracts
    public class DriveDataTools
    {
        
        /// <summary>
        /// Mutates the passed event in place and returns nothing, so the caller must persist the
        /// change itself. Each lookup runs only if the previous one produced a non-empty CID.
        /// </summary>
        internal static void GetProductCids(ServiceEvent dbServiceEvent)
        {
            #region get product hierarchy cids...
            using (var valuesContext = new DIBv4ValuesContext("Name=DIBv4ValuesContext"))
            {
                var familyCid = default(string);
                var categoryCid = default(string);
                var typeCid = default(string);
                {
                    // The exact-type row matching the event's CID gives its parent, which is the
                    // product type. FirstOrDefault yields null when no row matches.
                    typeCid =
                        (from et in valuesContext.ProductExactTypes
                         where et.CID == dbServiceEvent.CID
                         select et.ParentCID).FirstOrDefault();
                    if (!string.IsNullOrEmpty(typeCid))
                    {
                        // The product type's parent is the family.
                        familyCid =
                            (from t in valuesContext.ProductTypes
                             where t.CID == typeCid
                             select t.ParentCID).FirstOrDefault();
                    }
                }
               
                // When no family was found, the category lookup is skipped and categoryCid stays
                // null.
                if (!string.IsNullOrEmpty(familyCid))
                {
                    categoryCid = (from f in valuesContext.ProductFamilies
                                   where f.CID == familyCid
                                   select f.ParentCID).FirstOrDefault();
                }

                // All three properties are assigned even when null, so any earlier values on the
                // event are overwritten.
                dbServiceEvent.ProductTypeCID = typeCid;
                dbServiceEvent.ProductFamilyCID = familyCid;
                dbServiceEvent.ProductCategoryCID = categoryCid;
            }
            #endregion
        }
    }
}

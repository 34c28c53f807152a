 /*
  * Builds a ServiceEventSite from the factory's service data by looking up its four text fields by
  * property name. It returns null when the factory is not initialized or when all four fields are
  * empty. Every property is bound under the "ServiceEvent/" path.
  */
 using DRAVEVIO.Drives.DriveBase;
 using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
 
 namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
 {
     internal class ServiceEventSiteFactory : BaseDibServiceDataFactory, IServiceEventSiteFactory
     {
         public ServiceEventSite Create()
         {
             if (!Initialized)
             {
                 // An uninitialized factory yields null, the same result as a site with no
                 // content.
                 return null;
             }
 
             var result = new ServiceEventSite
             {
                 SiteId = FirstOrDefaultValue(nameof(ServiceEventSite.SiteId)),
                 Name = FirstOrDefaultValue(nameof(ServiceEventSite.Name)),
                 Address = FirstOrDefaultValue(nameof(ServiceEventSite.Address)),
                 ServISID = FirstOrDefaultValue(nameof(ServiceEventSite.ServISID)),
             };
             // A site is returned only when at least one field holds content.
             return IsValid(result) ? result : null;
         }
 
         /// <summary>
         /// For example, "Address" maps to "ServiceEvent/Address".
         /// </summary>
         protected override string GetDataBinding(string propertyName)
         {
             return "ServiceEvent/" + propertyName;
         }
 
         /// <summary>
         /// Returns true as soon as any of the four fields is non-empty. It returns false only when
         /// all of them are null or empty.
         /// </summary>
         private static bool IsValid(ServiceEventSite endCustomer)
         {
             if (!string.IsNullOrEmpty(endCustomer.SiteId))
             {
                 return true;
             }
             if (!string.IsNullOrEmpty(endCustomer.Address))
             {
                 return true;
             }
             if (!string.IsNullOrEmpty(endCustomer.ServISID))
             {
                 return true;
             }
             return !string.IsNullOrEmpty(endCustomer.Name);
         }
     }
 }

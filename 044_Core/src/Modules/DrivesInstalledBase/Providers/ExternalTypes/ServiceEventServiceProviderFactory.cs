 /*
  * Builds a ServiceEventServiceProvider by reading its company, name and location fields by
  * property name from the factory's service data. It returns null if the factory is not
  * initialized, or if every field is null or empty. Each property is bound under the
  * "ServiceEvent/" path.
  */
 using DRAVEVIO.Drives.DriveBase;
 using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
 
 namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
 {
     internal class ServiceEventServiceProviderFactory : BaseDibServiceDataFactory, IServiceEventServiceProviderFactory
     {
         public ServiceEventServiceProvider Create()
         {
             // An uninitialized factory returns null, as an empty provider would, so callers only
             // have to handle one case.
             if (!Initialized)
             {
                 return null;
             }
 
             var result = new ServiceEventServiceProvider
             {
                 CompanyId = FirstOrDefaultValue(nameof(ServiceEventServiceProvider.CompanyId)),
                 Name = FirstOrDefaultValue(nameof(ServiceEventServiceProvider.Name)),
                 Country = FirstOrDefaultValue(nameof(ServiceEventServiceProvider.Country)),
                 Region = FirstOrDefaultValue(nameof(ServiceEventServiceProvider.Region)),
                 City = FirstOrDefaultValue(nameof(ServiceEventServiceProvider.City)),
             };
             // Null here means none of the five fields carried a value.
             return IsValid(result) ? result : null;
         }
 
         /// <summary>
         /// Prefixes the property name, so "City" maps to "ServiceEvent/City".
         /// </summary>
         protected override string GetDataBinding(string propertyName)
         {
             return "ServiceEvent/" + propertyName;
         }
 
         /// <summary>
         /// Valid as soon as any of the five fields is non-empty. Name is checked last, but the
         /// order does not change the outcome, because every check returns true on content.
         /// </summary>
         private static bool IsValid(ServiceEventServiceProvider endCustomer)
         {
             if (!string.IsNullOrEmpty(endCustomer.CompanyId))
             {
                 return true;
             }
             if (!string.IsNullOrEmpty(endCustomer.Country))
             {
                 return true;
             }
             if (!string.IsNullOrEmpty(endCustomer.Region))
             {
                 return true;
             }
             if (!string.IsNullOrEmpty(endCustomer.City))
             {
                 return true;
             }
             return !string.IsNullOrEmpty(endCustomer.Name);
         }
     }
 }

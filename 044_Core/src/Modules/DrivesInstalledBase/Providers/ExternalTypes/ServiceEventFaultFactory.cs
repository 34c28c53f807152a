 /*
  * Builds a ServiceEventFault from the factory's service data by reading each property by its
  * name. It returns null when the factory is not initialized or when no field carries a value. The
  * override places every property under the "ServiceEvent/" binding path.
  */
 using DRAVEVIO.Drives.DriveBase;
 using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
 
 namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
 {
     internal class ServiceEventFaultFactory : BaseDibServiceDataFactory, IServiceEventFaultFactory
     {
         public ServiceEventFault Create()
         {
             // An uninitialized factory gives null, the same result as a fault with no content, so
             // callers only have to check for null.
             if (!Initialized)
             {
                 return null;
             }
 
             var result = new ServiceEventFault
             {
                 ProductType = FirstOrDefaultValue(nameof(ServiceEventFault.ProductType)),
                 Description = FirstOrDefaultValue(nameof(ServiceEventFault.Description)),
                 OtherDescription = FirstOrDefaultValue(nameof(ServiceEventFault.OtherDescription)),
                 RootCause = FirstOrDefaultValue(nameof(ServiceEventFault.RootCause)),
                 NotFound = FirstOrDefaultBooleanValue(nameof(ServiceEventFault.NotFound)).GetValueOrDefault(),
             };
             // The fault is handed out only when at least one field carries content.
             return IsValid(result) ? result : null;
         }
 
         /// <summary>
         /// Turns a property name into its binding path, for example "RootCause" becomes
         /// "ServiceEvent/RootCause".
         /// </summary>
         protected override string GetDataBinding(string propertyName)
         {
             return "ServiceEvent/" + propertyName;
         }
 
         /// <summary>
         /// Any non-empty text field makes the fault valid. Only when all four are null or empty
         /// does NotFound decide, so a fault whose only content is NotFound set to true is still
         /// kept.
         /// </summary>
         private static bool IsValid(ServiceEventFault warranty)
         {
             if (!string.IsNullOrEmpty(warranty.ProductType))
             {
                 return true;
             }
             if (!string.IsNullOrEmpty(warranty.Description))
             {
                 return true;
             }
             if (!string.IsNullOrEmpty(warranty.OtherDescription))
             {
                 return true;
             }
             if (!string.IsNullOrEmpty(warranty.RootCause))
             {
                 return true;
             }
             return warranty.NotFound;
         }
     }
 }

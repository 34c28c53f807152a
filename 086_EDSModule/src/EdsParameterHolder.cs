/*
 * Wraps one drive parameter for the export lists. Group, Index and Name are read live from the
 * wrapped parameter, while its parameter view model is created once from the source in the
 * constructor and can be replaced later.
 */
namespace EDSModule
{
   using Core.Lib.BaseClass;
   using Core.Lib.Interface;

   public class EdsParameterHolder : PropertyNotifyingViewModel
   {
      private readonly IDriveParameterSource driveParameterSource;

      private readonly IDriveParameter parameter;

      public EdsParameterHolder(IDriveParameter parameter, IDriveParameterSource source)
      {
         this.parameter = parameter;
         driveParameterSource = source;
         ParameterViewModel = driveParameterSource.NewParameterViewModel(parameter);
      }

      public int Group => parameter.Group;

      public int Index => parameter.Index;

      public string Name => parameter.Name;

      public ParameterViewModel ParameterViewModel { get; set; }
   }
}

using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.ViewModel
{
   /// <summary>
   /// View model wrapping a GroupDriveParameter.
   /// </summary>
   public class GroupParameterViewModel : ParameterViewModel
   {

      #region Construction -------------------------------------------------------

      /// <summary>
      /// Initializes a parameter view model of a plain parameter without parent.
      /// </summary>
      /// <param name="parameter">The IDriveParameter representing the parameter.</param>
      public GroupParameterViewModel(IDriveParameter parameter)
      {
         // Init comes from ParameterViewModel. This subclass only picks which overload to call and
         // adds no state of its own.
         Init(parameter);
      }

      /// <summary>
      /// Initializes a parameter view model of a plain parameter with parent.
      /// </summary>
      /// <param name="parentParameterSource"> parent.</param>
      /// <param name="parameter">The IDriveParameter representing the parameter.</param>
      public GroupParameterViewModel(IDriveParameterSource parentParameterSource, IDriveParameter parameter)
      {
         // Passes the parent source through so that the group row is attached to that source.
         Init(parentParameterSource, parameter);
      }

      #endregion

      /// <summary>
      /// A group row points nowhere.
      /// </summary>
      public override BitPointer NewParameterPointer()
      {
         return null;
      }

      public override BitPointer NewParameterPointer(uint value)
      {
         return null;
      }
   }
}

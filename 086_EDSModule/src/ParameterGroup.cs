/*
 * Mirrors one drive parameter group as an observable list of parameter holders for the export
 * view. LoadParameters fetches the group's parameters lazily, on the first call only, and adds
 * each new holder on the UI thread. Add and Remove then move holders in and out of the list,
 * matching entries by Index.
 */
namespace EDSModule
{
   using System.Collections.ObjectModel;
   using System.Linq;
   using System.Windows.Threading;
   using Core.Lib.Interface;
   using Core.Utils;

   public class ParameterGroup
   {
      private bool alreadyLoaded;

      private readonly IDriveParameterSource datasource;

      private readonly IDriveParameterGroup group;

      public ParameterGroup(IDriveParameterGroup iGroup, IDriveParameterSource source)
      {
         ParameterList = new ObservableCollection<EdsParameterHolder>();
         group = iGroup;
         datasource = source;
      }

      public ObservableCollection<EdsParameterHolder> ParameterList { get; private set; }

      public int Index
      {
         get { return group.Index; }
      }

      public bool IsLoading
      {
         get { return group.IsLoading; }
      }

      public string Name
      {
         get { return group.Name; }
      }

      public void Add(EdsParameterHolder parameterHolder)
      {
         // Keeps the list in ascending Index order. With indexes 2, 5, 9, adding 7 finds 9 at
         // position 2 and inserts there, giving 2, 5, 7, 9. An equal index goes after the existing
         // one.
         var greaterOrEqualIndexParam = ParameterList.FirstOrDefault(p => p.Index > parameterHolder.Index);
         if (greaterOrEqualIndexParam != null)
         {
            var indexOfGreaterOrEqualParam = ParameterList.IndexOf(greaterOrEqualIndexParam);
            ParameterList.Insert(indexOfGreaterOrEqualParam, parameterHolder);
         }
         else
         {
            ParameterList.Add(parameterHolder);
         }
      }

      public bool LoadParameters()
      {
         // Later calls return false without fetching again, whatever the first load returned.
         if (!alreadyLoaded)
         {
            var retVal = group.LoadParameters(false);

            foreach (var driveparameter in group.ParameterList)
            {
               // Holders already present by Index are skipped, and new ones are appended rather
               // than sorted through Add.
               if (ParameterList.FirstOrDefault(p => p.Index == driveparameter.Index) == null)
               {
                  ThreadUtil.ExecuteInUiThreadSynchronous(
                     () => { ParameterList.Add(new EdsParameterHolder(driveparameter.Parameter, datasource)); },
                     DispatcherPriority.Normal);
               }
            }

            alreadyLoaded = true;

            return retVal;
         }

         return false;
      }

      public void Remove(EdsParameterHolder parameterHolder)
      {
         // Matches by Index alone, so any holder with the same Index is removed, not only the same
         // instance.
         var existing = ParameterList.FirstOrDefault(p => p.Index == parameterHolder.Index);
         if (existing != null)
         {
            ParameterList.Remove(existing);
         }
      }
   }
}

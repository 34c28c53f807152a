/*
 * Builds named macro parameter sets inside an offline drive parameter source, from a parameter
 * browser's groups, from another macro, or from the browser's current values. Each public path
 * first registers the name through AddMacro, which shows an error dialog and returns false on
 * failure. It then fills the set with new groups of parameter view models copied by
 * CreateCopyofParameterviewmodel, each pointing back to the shared drive source. Filled sets are
 * finally stamped with the set's MacroIndex by SetIndexforMacroParameters.
 * CreateMacroFromParameterValues builds an empty macro first and then writes the browser's values
 * onto it.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Core.Modules.OfflineModules.OfflineDrive
{
  public class MacroParameterSource
  {
    /// <summary>
    /// Owns every macro set; all set lookups, creation and in-memory view model lookups go through
    /// it.
    /// </summary>
    private OfflineDriveParameterSourceX80 driveParameterSource;

    public MacroParameterSource(OfflineDriveParameterSourceX80 source)
    {
      driveParameterSource = source;
    }


    /// <summary>
    /// Returns false only when the name cannot be registered; the fill result is not checked.
    /// </summary>
    public bool CreateEmptyMacro (string macroName, IDriveParameterSource paramaterBrowserSource)
    {
      // does a macro already exist with this name?
      if(!AddMacro(macroName)) { return false;  }

      CreateEmptyMacroFromSource(macroName, paramaterBrowserSource.GroupList);

      return true;
    }

    /// <summary>
    /// Rebuilds each browser group that has a parameter list as a new group with the same index and
    /// name, holding dummy copies whose values are reset to defaults. When the drive reports no
    /// dynamic parameters for the group, only parameters with valid values are taken; otherwise
    /// every parameter not matching a dynamic one is taken, valid or not. Returns true in every
    /// case that completes.
    /// </summary>
    public bool CreateEmptyMacroFromSource (string macroName, ICollection<IDriveParameterGroup> groupList)
    {
      // get macro paramset
      var paramset = driveParameterSource.GetParameterSet(macroName);


      if (groupList != null)
      {
        foreach (var group in groupList)
        {
          if (group.ParameterList != null)
          {
            // create new group with all params preserved from drive and all from source

            // create macro group
            var macroGroup = new DriveParameterGroup(group.Index, group.Name);

            var dynamicpars = driveParameterSource.GetAllDynamicParameterViewModel(group);
            IEnumerable<ParameterViewModel> currentparams = null;

            if (dynamicpars == null || dynamicpars.Count <= 0)
            {
              currentparams = group.ParameterList.Where(parameter => parameter.IsValueValid);
            }
            else
            {
              // Matching is by Parameter.Index: with a dynamic parameter at index 5, a browser
              // parameter at 5 is dropped and one at 6 is kept.
              currentparams = group.ParameterList.Where(parameter => dynamicpars.FirstOrDefault(par => par.Parameter.Index == parameter.Parameter.Index) == null);
            }

            foreach (var param in currentparams)
            {
              // get vm from memory
              var vm = driveParameterSource.GetParameterViewModel(param.Group, param.Index, true, out Boolean isdummy);
              ParameterViewModel dparam = null;

              if (vm != null)
              {
                dparam = CreateCopyofParameterviewmodel(vm, true, isdummy);
              }
              else
              {
                dparam = CreateCopyofParameterviewmodel(param, true, isdummy);
              }

              macroGroup.Add(dparam);
            }

            // add params to macro paramset
            paramset.AddGroup(macroGroup);
          }
        }
      }



      // set indexes to MacroParameterSetIndex
      SetIndexforMacroParameters(paramset);

      return true;
    }

    

    /// <summary>
    /// Same as CreateEmptyMacro, except that the fill result is returned.
    /// </summary>
    public bool CreateMacroFormParameterSource(string macroName, IDriveParameterSource parameterBrowserSource)
    {
      if (!AddMacro(macroName)) { return false; }

      return CreateEmptyMacroFromSource(macroName, parameterBrowserSource.GroupList);
    }




    /// <summary>
    /// The new set receives every source-macro group that has a parameter list. Because the copy is
    /// not limited to valid values, only the signal and default filtering in GetCopyOfParameters
    /// applies.
    /// </summary>
    public bool CreateMacroFromExistingMacro (string macroName, string sourcemacro)
    {
      // does a macro already exist with this name?
      if (!AddMacro(macroName)) { return false;}

      IUserParameterSet determinedmacroset = null;
      ICollection<IDriveParameterGroup> determinedmacroparameters = null;

      determinedmacroset = driveParameterSource.GetParameterSet(macroName);

      determinedmacroparameters = driveParameterSource.GetParameterSet(sourcemacro).GetAllGroups();

      if (determinedmacroparameters != null)
      {
        CopyAllGroupParameterstoMacro(determinedmacroset, determinedmacroparameters, false);
      }

      return true;
    }




    /// <summary>
    /// Runs three passes over an empty macro. Macro parameters flagged IsSource take the value of
    /// the browser parameter with the same group and index. Browser parameters that are valid, not
    /// signals and not at default then overwrite the matching macro parameter's raw value and stop
    /// being dummies. The indexes are then stamped again.
    /// </summary>
    public bool CreateMacroFromParameterValues(string macroName, IDriveParameterSource parameterBrowserSource)
    {
      IUserParameterSet currentmacroset = null;
      List<ParameterViewModel> sourceparams = null;


      // create full macro from source params
      if (!CreateEmptyMacro(macroName, parameterBrowserSource)) { return false; }

      sourceparams = GetAllSourceParameters(parameterBrowserSource.GroupList);

      currentmacroset = driveParameterSource.GetParameterSet(macroName);
      if (currentmacroset == null) { return false; }

      GetAllSourceParameters(currentmacroset.GetAllGroups()).ForEach(macroparam =>
      {
        if (macroparam == null) { return; }

        var sourceparam = sourceparams.FirstOrDefault(p => p.Group == macroparam.Group && p.Parameter.Index == macroparam.Parameter.Index);
        if (sourceparam == null) { return; }

        // List parameters take the value object directly; all others are set through their string
        // form.
        if (sourceparam.Parameter.IsList)
        {
          macroparam.ValueAsObject = sourceparam.Parameter.Value;
        }
        else
        {
          macroparam.Value = sourceparam.Parameter.Value.ToString();
        }
      });


      foreach (var group in parameterBrowserSource.GroupList) {
        var allgroupparamsfrombrowser = group.ParameterList.Where(p => p.IsValueValid && !p.IsSignal && !p.IsAtDefault);        

        if (allgroupparamsfrombrowser != null) {
          var determinedmacrogroup = currentmacroset.GetGroup(group.Index);
          if (determinedmacrogroup != null && determinedmacrogroup.ParameterList != null && determinedmacrogroup.ParameterList.Count > 0) {
            foreach (var parameter in allgroupparamsfrombrowser) {
              ParameterViewModel param = null;

              param = determinedmacrogroup.ParameterList.FirstOrDefault(par => par.Parameter.Index == parameter.Parameter.Index);
              if (param == null) { continue; }

              // The raw value goes through GetCopy instead of being assigned directly.
              param.Parameter.RawValue = Core.Lib.Utils.Helpers.GetCopy(parameter.Parameter.RawValue);

              param.IsDummy = false;
            }
          }
        }
      }

      SetIndexforMacroParameters(currentmacroset);

      return true;
    }


    /// <summary>
    /// When the drive source rejects the name, an existing set with that name selects the duplicate
    /// message; any other rejection selects the generic failure message. Both show a modal error
    /// box and return false.
    /// </summary>
    protected bool AddMacro (string macroName)
    {
      if (driveParameterSource.AddParameterSet(macroName))
      {
        return true;
      }

      if (driveParameterSource.GetParameterSet(macroName) != null)
      {
        // macro already exists
        string infoText = (string)Utils.InstanceContainer.Localization.GetTranslation("str_ExplorerMsg_MenuMacroText057");
        string caption = (string)Utils.InstanceContainer.Localization.GetTranslation("str_Menu_Macro");           // "Macro";

        MessageBox.Show(infoText, caption, MessageBoxButton.OK, MessageBoxImage.Error);
      }
      else
      {
        string infoText = (string)Utils.InstanceContainer.Localization.GetTranslation("str_ExplorerMsg_MenuMacroCreateFailed");
        string caption = (string)Utils.InstanceContainer.Localization.GetTranslation("str_Menu_Macro");

        MessageBox.Show(infoText, caption, MessageBoxButton.OK, MessageBoxImage.Error);
      }

      return false;
    }


    /// <summary>
    /// With isactivevaluesource true, only parameters with valid values are copied. Groups without
    /// a parameter list are left out of the set entirely.
    /// </summary>
    protected void CopyAllGroupParameterstoMacro (IUserParameterSet paramset, ICollection<IDriveParameterGroup> groups, bool isactivevaluesource)
    {
      foreach (var group in groups)
      {
        if (group.ParameterList != null)
        {
          // create new group
          var newgroup = new DriveParameterGroup(group.Index, group.Name);
          IEnumerable<ParameterViewModel> enumerable = null;

          if (isactivevaluesource)
          {
            enumerable = group.ParameterList.Where(parameter => parameter.IsValueValid);
          }
          else {
            enumerable =  group.ParameterList;
          }


          GetCopyOfParameters(enumerable).ForEach(p => { if (p != null) { newgroup.Add(p); } });


          paramset.AddGroup(newgroup);
        }
      }


      SetIndexforMacroParameters(paramset);
    }



    /// <summary>
    /// Copies BitNames and the ParameterList values into new collections. The DriveParameter is
    /// always constructed with alwayscopy false, because the local is reassigned only afterwards.
    /// The view model then takes the source's AlwaysCopy when the source is an X80 view model, and
    /// keeps its UniqueInstanceNumber.
    /// </summary>
    protected ParameterViewModel CreateCopyofParameterviewmodel(ParameterViewModel param, bool isDummyMacroParameter, Boolean blockFromMacro = false)
    {
      var alwayscopy = false;
      var driveparameter = new DriveParameter(param.Parameter, alwayscopy);
      if (blockFromMacro)
      {
        driveparameter.IsSignal = true;
        driveparameter.IsLocked = true;
      }
      if (param.Parameter.BitNames != null) { driveparameter.BitNames = new System.Collections.Generic.List<string>((param.Parameter).BitNames); }      // when copying - we have to copy it 

      if (param.Parameter.ParameterList != null && ((ParameterList)param.Parameter.ParameterList).Values != null)
      {
        driveparameter.ParameterList = new ParameterList(((ParameterList)param.Parameter.ParameterList).Values.ToArray());
      }


      OfflineDriveParameterViewModelX80 returnvm = null;

      if (param is OfflineDriveParameterViewModelX80) { alwayscopy = ((OfflineDriveParameterViewModelX80)param).AlwaysCopy; } else { alwayscopy = false; }


      returnvm = new OfflineDriveParameterViewModelX80(driveparameter, isDummyMacroParameter, alwayscopy) { UniqueInstanceNumber = param.UniqueInstanceNumber };
      // Dummy copies discard the copied value in favour of a copy of the default value.
      if (isDummyMacroParameter)
      {
        returnvm.Parameter.Value = Core.Lib.Utils.Helpers.GetCopy(returnvm.Parameter.DefaultValue);
      }

      returnvm.ParentParameterSource = driveParameterSource;
      return returnvm;
    }



    /// <summary>
    /// Returns the original view models, not copies, of every non-null parameter flagged IsSource,
    /// in group order.
    /// </summary>
    protected List<ParameterViewModel> GetAllSourceParameters(ICollection<IDriveParameterGroup> grouplist)
    {
      var allparam = new List<ParameterViewModel>();

      foreach (var group in grouplist)
      {
        if (group.ParameterList != null)
        {
          var pargroup = group.ParameterList.Where(p => p != null && p.Parameter.IsSource);
          allparam.AddRange(pargroup);
        }
      }

      return allparam;
    }


    /// <summary>
    /// Signals are dropped, changed parameters become real copies, and parameters at default become
    /// dummies. For example, a signal, a default and a changed parameter yield two copies, one of
    /// them a dummy.
    /// </summary>
    protected List<ParameterViewModel> GetCopyOfParameters (IEnumerable<ParameterViewModel> parameters)
    {
      List<ParameterViewModel> copyOfParameters = new List<ParameterViewModel>();

      foreach (var item in parameters)
      {
        if (!item.IsSignal && !item.IsAtDefault)
        {
          var p = CreateCopyofParameterviewmodel(item, false);
          copyOfParameters.Add(p);
        }
        else if (!item.IsSignal && item.IsAtDefault)
        {
          //Add parameters which are at default as a dummy value.
          var p = CreateCopyofParameterviewmodel(item, true);
          copyOfParameters.Add(p);
        }
      }
      return copyOfParameters;
    }




    /// <summary>
    /// Only an OfflineUserParameterSet carries a MacroIndex; sets of any other type, or with no
    /// groups, are left unchanged.
    /// </summary>
    protected void SetIndexforMacroParameters(IUserParameterSet paramset)
    {
      var groups = paramset.GetAllGroups();

      if (groups == null) { return; }

      var par = paramset as OfflineUserParameterSet;
      if (par == null) { return; }

      foreach (var group in groups)
      {
        if (group.ParameterList != null)
        {
          foreach (var param in group.ParameterList)
          {
            param.Parameter.ParameterSetIndex = par.MacroIndex;
          }
        }
      }
    }
  }
}

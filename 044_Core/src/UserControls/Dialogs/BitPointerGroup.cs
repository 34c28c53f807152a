using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Core.Lib.Interface;
using Core.Lib.BaseClass;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Contains a list of parameters
    /// All parameters are load from one parameter group
    /// </summary>
    public class BitPointerGroup
    {
        // *****************************************************************************************
        #region constructor

        public BitPointerGroup(IDriveParameterGroup iGroup, IDriveParameterSource source)
        {
            iGroup_dev = iGroup;
            source_dev = source;
            //* initialize list * /
            ParameterList = new ObservableCollection<BitPointerParameter>();
        }

        #endregion


        // *****************************************************************************************
        #region properties

        /// <summary>
        /// list of the parameters.
        /// </summary>
        public ObservableCollection<BitPointerParameter> ParameterList { get; set; }

        /// <summary>
        /// Group ID
        /// </summary>
        public int Index
        {
            get { return iGroup_dev.Index; }
        }

        /// <summary>
        /// Groupid is loading (true) or complete (false) 
        /// </summary>
        public bool IsLoading
        {
            get { return iGroup_dev.IsLoading; }
        }

        /// <summary>
        /// Grouptext
        /// </summary>
        public string Name
        {
            get { return iGroup_dev.Name; }
        }

        #endregion properties


        // *****************************************************************************************
        #region methods

        /// <summary>
        /// Load and filters parameters from this group according to the provided criteria.
        /// </summary>
        /// <param name="allowedParameterTypes">Keep only parameter with this ChangeType.</param>
        /// <param name="filterWriteProtected">Dismiss all locked, read-only and signal parameters.</param>
        /// <param name="nativeType">Keep only parameter with this native data type.</param>
        /// <returns></returns>
        public bool LoadAndFilterParameters(List<DriveParameterType> allowedParameterTypes,
                                            bool filterWriteProtected = false,
                                            ParameterNativeDataType? nativeType = null)
        {

            // Only the return value of the group's load is passed back to the caller. The group's
            // list is walked right away, so parameters still loading at this point are not
            // considered until this method is called again.
            bool isLoading = iGroup_dev.LoadParameters(false);

            bool addParameter = false;
            // addParameter is reset for each parameter, so a rejection of one entry never carries
            // over to the next.
            foreach (ParameterViewModel driveparameter in iGroup_dev.ParameterList)
            {
                addParameter = true;

                if (driveparameter != null)
                {
                    // filter parametertypes
                    if (allowedParameterTypes != null)
                    {
                        // An empty allowedParameterTypes list never runs this loop, so every type
                        // passes. A null list skips the type check in the same way.
                        foreach (DriveParameterType paramtype in allowedParameterTypes)
                        {
                            // A match ends the loop with true. If no type matches, the last
                            // comparison leaves addParameter false.
                            if (driveparameter.Parameter.Type == paramtype)
                            {
                                addParameter = true;
                                break;
                            }
                            else
                            {
                                addParameter = false;
                            }
                        }
                    }

                    // parameter is not used for signals
                    if (addParameter == true)
                    {
                        // When filterWriteProtected is set, one flag being true is enough to
                        // reject the parameter, whatever its type.
                        if (filterWriteProtected == true)
                        {
                            if ((driveparameter.IsLocked == true)
                                || (driveparameter.IsReadOnly == true)
                                || (driveparameter.IsSignal == true))
                            {
                                addParameter = false;
                            }
                        }
                    }

                    // The native type check runs only on parameters that passed the earlier
                    // checks. A null nativeType keeps every native type.
                    if ((addParameter == true)
                         && (nativeType != null)
                         && (driveparameter.Parameter.NativeDataType != nativeType))
                    {
                        addParameter = false;
                    }
                    
                    // add filtered parameter to the local parameterlist
                    if ((addParameter == true)
                        && (ParameterList.FirstOrDefault(p => p.Index == driveparameter.Index) == null))
                    {
                        // As in LoadParameters, a parameter whose Index is already in the list is
                        // not added again, so repeated calls add only parameters that arrived later.
                        ParameterList.Add(new BitPointerParameter(driveparameter.Parameter, source_dev));
                    }
                }
            }

            return isLoading;
        }

        /// <summary>
        /// Load parameters from this group
        /// </summary>
        /// <returns></returns>
        public bool LoadParameters()
        {
            bool isLoading = iGroup_dev.LoadParameters(false);

            // copy all parameters in local list
            foreach (ParameterViewModel driveparameter in iGroup_dev.ParameterList)
            {
                // A parameter is added only if no entry with the same Index is in the list yet, so
                // repeated calls add only parameters that arrived later. This is a linear search
                // per parameter.
                if (ParameterList.FirstOrDefault(p => p.Index == driveparameter.Index) == null)
                {
                    // Null entries are not skipped here, unlike in LoadAndFilterParameters.
                    ParameterList.Add(new BitPointerParameter(driveparameter.Parameter, source_dev));
                }
            }

            return isLoading;
        }
        #endregion methods


        // *****************************************************************************************
        #region local variables
        private IDriveParameterGroup iGroup_dev;
        private readonly IDriveParameterSource source_dev;
        #endregion
    }
}

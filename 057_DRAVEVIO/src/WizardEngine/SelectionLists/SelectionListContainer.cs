/*
 * Stores selection lists in a dictionary keyed by their Id and exposes them as a collection. Lists
 * arrive either directly through Add or as XML text that Set passes to the injected factory.
 * Storing a list whose Id is already present replaces the earlier one, so each Id holds the last
 * list stored. A null item given to Add is logged through the logger manager and then dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using Core.Lib.Extensions;

namespace DRAVEVIO.WizardEngine.SelectionLists
{
    public class SelectionListContainer : ISelectionListContainer
    {
        #region Fields

        /// <summary>
        /// Turns XML text into a SelectionList; only Set uses it.
        /// </summary>
        private readonly ISelectionListFactory _factory;
        /// <summary>
        /// Backing store whose key is always the stored list's own Id, so there is at most one list
        /// per Id.
        /// </summary>
        private readonly Dictionary<string, SelectionList> _selectionListsById;
        private readonly IDSLoggerManager _loggerManager;

        /// <summary>
        /// Label for the container, stored and returned as given with no checks.
        /// </summary>
        private string _identyfier;

        #endregion Fields

        #region Constructors

        public SelectionListContainer(ISelectionListFactory factory, IDSLoggerManager loggerManager)
        {
            _factory = factory;
            _loggerManager = loggerManager;

            _selectionListsById = new Dictionary<string, SelectionList>();
        }

        #endregion Constructors

        #region Properties

        /// <inheritdoc />
        public int Count => _selectionListsById.Count;

        /// <inheritdoc />
        public string Identyfier
        {
            get => _identyfier;
            set => _identyfier = value;
        }

        /// <inheritdoc />
        public bool IsReadOnly => false;

        /// <inheritdoc />
        public SelectionList this[string id]
        {
            get => _selectionListsById.GetValueSafe(id);
            // The setter is private so only Add and Set write entries; indexer assignment
            // overwrites an existing key instead of throwing as Dictionary.Add would.
            private set => _selectionListsById[id] = value;
        }

        #endregion Properties

        #region Methods

        /// <inheritdoc />
        public void Add(SelectionList item)
        {
            if(item is null)
            {
                _loggerManager.LogError(Properties.Resources.Container_Add_Item_is_null);
                return;
            }

            // A list with a null Id is skipped without logging, because a null dictionary key
            // would throw.
            if(item.Id != null)
            {
                this[item.Id] = item;
            }
        }

        /// <inheritdoc />
        public void Clear()
        {
            _selectionListsById.Clear();
        }

        /// <inheritdoc />
        public bool Contains(string id)
        {
            return _selectionListsById.ContainsKey(id);
        }

        /// <inheritdoc />
        public bool Contains(SelectionList item)
        {
            return !(item is null) && _selectionListsById.ContainsKey(item.Id);
        }

        /// <inheritdoc />
        public void CopyTo(SelectionList[] array, int arrayIndex)
        {
            // Values are first copied to a new array, and Array.CopyTo then throws if the target
            // has too little room from arrayIndex onward.
            _selectionListsById.Values.ToArray().CopyTo(array, arrayIndex);
        }

        /// <inheritdoc />
        public IEnumerator<SelectionList> GetEnumerator()
        {
            // Enumerates the live values, so adding or removing lists while enumerating
            // invalidates the enumerator.
            return _selectionListsById.Values.GetEnumerator();
        }

        /// <inheritdoc />
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <inheritdoc />
        public bool Remove(SelectionList item)
        {
            // Matching is by Id only, so a different instance with the same Id removes the stored
            // list.
            if (item is null || !_selectionListsById.ContainsKey(item.Id))
            {
                return false;
            }

            return _selectionListsById.Remove(item.Id);
        }

        /// <inheritdoc />
        public SelectionList Set(string xmlValue)
        {
            SelectionList selectionList = _factory.Create(xmlValue);

            // An Empty result is returned to the caller but never stored, so a failed parse leaves
            // the container unchanged.
            if (selectionList != SelectionList.Empty)
            {
                this[selectionList.Id] = selectionList;
            }

            return selectionList;
        }

        #endregion Methods
    }
}

/*
 * Drives a two-list tag picker: TagCollection holds candidate tags and SelectedUserTags holds the
 * chosen ones, and the Add, AddAll, Remove and RemoveAll commands move DatabaseData items between
 * them. UpdateDatabaseTags rebuilds the candidate list. It uses either the polled device list or a
 * copy of _FilterTagCollection, narrowed through UpdateSearchResult by the four tag groups and a
 * partial-text match, and it always leaves out tags already selected. The group and text setters
 * switch on IsFindEnable, and Browse runs the search and switches it off again. Save and Cancel
 * only set IsSaved and raise Close.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using PRINENOR.Controls.Helper;
using PRINENOR.Controls.Utilities;
using DPI.ResourceUtil;
using System.Data;
using System.Data.Common;
using VA.Database.Core;
using DPI.Common;
using DPI.Localization;
using System.Windows;
using VA.Database.Lib;

namespace PRINENOR.Controls.ViewModels
{
    public class SelectTagViewModel : BaseViewModel
    {
        #region ***** Private Data Member *****
        private bool _IsConnectedTagsOnly = false;
        private bool _IsFindEnable = false;
        #endregion ***** Private Data Member *****

        #region ***** Public Data Member *****
        public event OnClosedDelegate Close;

        public bool IsConnectedTagsOnly
        {
            get { return _IsConnectedTagsOnly; }
            // The list is rebuilt before the change is announced, so bindings see the new mode and
            // the new candidates together.
            set
            {
                _IsConnectedTagsOnly = value;
                UpdateDatabaseTags();
                OnPropertyChanged("IsConnectedTagsOnly");
            }
        }

        public bool IsFindEnable
        {
            get { return _IsFindEnable; }
            set
            {
                _IsFindEnable = value;
                OnPropertyChanged("IsFindEnable");
            }
        }

        public override string TagGroup1
        {
            get { return _TagGroup1; }
            // Find is switched on only when a non-empty value differs from the current one.
            // Clearing a group never switches it off, only Browse does. The same rule holds for
            // the other three groups.
            set
            {
                if (!string.IsNullOrEmpty(value) && _TagGroup1 != value)
                {
                    IsFindEnable = true;
                }
                _TagGroup1 = value;
                OnPropertyChanged("TagGroup1");
            }
        }

        public override string TagGroup2
        {
            get { return _TagGroup2; }
            set
            {
                if (!string.IsNullOrEmpty(value) && _TagGroup2 != value)
                {
                    IsFindEnable = true;
                }
                _TagGroup2 = value;
                OnPropertyChanged("TagGroup2");
            }
        }

        public override string TagGroup3
        {
            get { return _TagGroup3; }
            set
            {
                if (!string.IsNullOrEmpty(value) && _TagGroup3 != value)
                {
                    IsFindEnable = true;
                }
                _TagGroup3 = value;
                OnPropertyChanged("TagGroup3");
            }
        }

        public override string TagGroup4
        {
            get { return _TagGroup4; }
            set
            {
                if (!string.IsNullOrEmpty(value) && _TagGroup4 != value)
                {
                    IsFindEnable = true;
                }
                _TagGroup4 = value;
                OnPropertyChanged("TagGroup4");
            }
        }

        public override string TagOrPartialTag
        {
            get { return _TagOrPartialTag; }
            // Unlike the group setters, any non-empty text enables Find, even the same text again,
            // and the candidate list is refreshed at once on every change.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    IsFindEnable = true;
                }
                _TagOrPartialTag = value;
                UpdateDatabaseTags();
                OnPropertyChanged("TagOrPartialTag");
            }
        }
        #endregion ***** Public Data Member *****

        #region ***** Constructor and Destructor *****
        public SelectTagViewModel(IDPIContainer unityContainer,
            IEventAggregator eventAggregator,
            DPI.Localization.IResourceProvider resourceProvider, List<string> selectedTagList)
            : base(unityContainer, eventAggregator,
            resourceProvider)
        {
            // The three collections must exist before the loaders below run, since those loaders
            // fill and trim them.
            _TagCollection = new ObservableCollection<DatabaseData>();
            _SelectedUserTags = new ObservableCollection<DatabaseData>();
            _FilterTagCollection = new ObservableCollection<DatabaseData>();
            GetAndUpdateGroup();
            GetAndUpdateTags();
            // Runs after the tags are loaded, so that preselected names can be taken out of the
            // candidates.
            GetAndUpdateSelectedTags(selectedTagList);
            // Reset last because any group or text setter run while loading may have switched Find
            // on, and the dialog should open with it off.
            IsFindEnable = false;
        }
        #endregion ***** Constructor and Destructor *****

        #region ***** Private Function *****
        /// <summary>
        /// Each name becomes a new DatabaseData. The first candidate whose FieldName is equal to it
        /// (case-sensitive) is removed. With no match, FirstOrDefault gives null and Remove simply
        /// returns false.
        /// </summary>
        private void GetAndUpdateSelectedTags(List<string> selectedTagList)
        {
            selectedTagList.ForEach(tag =>
            {
                SelectedUserTags.Add(new DatabaseData { FieldName = tag });
                TagCollection.Remove(_TagCollection.Where(t => t.FieldName.Equals(tag)).FirstOrDefault());
            });
        }
        #endregion ***** Private Function *****

        #region ***** Public Function *****
        public override void Save(object parameter)
        {
            IsSaved = true;
            CloseView();
        }

        public override void Cancel(object parameter)
        {
            IsSaved = false;
            CloseView();
        }

        public override void Add(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            // Expects a multi-selection sequence. Items that are not DatabaseData are skipped by
            // OfType.
            var items = (parameter as IEnumerable);

            if (items != null)
            {
                // The list is copied first so that removing items from TagCollection cannot change
                // the sequence being looped over when the parameter is a view over that
                // collection.
                var tagsToAdd = items.OfType<DatabaseData>().ToList();

                foreach (var item in tagsToAdd)
                {
                    // The duplicate check compares FieldName case-sensitively. An item already
                    // selected is still removed from the candidates, so it is not left in both
                    // lists.
                    if (_SelectedUserTags.Count <= 0 || !_SelectedUserTags.Any(tag => tag.FieldName == item.FieldName))
                    {
                        SelectedUserTags.Add(item);
                    }
                    TagCollection.Remove(item);
                }                
            }

            // The highlights reset to the first entry of each list, or to null when a list is
            // empty.
            SelectedUserTag = _SelectedUserTags.FirstOrDefault();
            SelectedDatabaseTag = TagCollection.FirstOrDefault();
        }

        public override void AddAll(object parameter)
        {
            if (TagCollection.Count > 0)
            {
                foreach (var tag in TagCollection)
                {
                    // Here the match ignores case, so "TAG1" is not added when "tag1" is already
                    // selected.
                    if (!_SelectedUserTags.Any(tagData => tagData.FieldName.ToLower() == tag.FieldName.ToLower()))
                    {
                        SelectedUserTags.Add(tag);
                    }
                }
                // The removal runs as a second pass because changing TagCollection while foreach
                // walks it would throw. It removes every selected item, including older ones, by
                // the collection's equality for DatabaseData.
                foreach (var tag in _SelectedUserTags)
                {
                    TagCollection.Remove(tag);
                }
            }

            SelectedUserTag = _SelectedUserTags.FirstOrDefault();
        }
        public override void Remove(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var items = (parameter as IEnumerable);
            if (items != null)
            {
                var tagsToRemove = items.OfType<DatabaseData>().ToList();

                foreach (var item in tagsToRemove)
                {
                    SelectedUserTags.Remove(item);
                    // Returned items are appended at the end, not sorted back into place, until
                    // the next UpdateDatabaseTags.
                    TagCollection.Add(item);
                }
            }

            SelectedUserTag = _SelectedUserTags.FirstOrDefault();
            SelectedDatabaseTag = TagCollection.FirstOrDefault();
        }

        public override void RemoveAll(object parameter)
        {
            if (_SelectedUserTags.Count > 0)
            {
                // Adding to TagCollection while looping over the separate selected collection is
                // allowed, and the clear comes after the loop for the same reason.
                foreach (var tag in _SelectedUserTags)
                {
                    TagCollection.Add(tag);
                }
                SelectedUserTags.Clear();
            }
            SelectedDatabaseTag = TagCollection.FirstOrDefault();
        }

        public override void Browse(object parameter)
        {
            // Runs the search, then switches Find off until a group or text change switches it on
            // again.
            UpdateDatabaseTags();
            IsFindEnable = false;
        }

        
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }
        internal void SearchTags()
        {
            UpdateDatabaseTags();
        }

        public override void UpdateDatabaseTags()
        {
            if (IsConnectedTagsOnly)
            {
                // Connected mode ignores the groups and the partial text. Candidates are the
                // polled device tags, minus those selected under a case-sensitive name match.
                TagCollection = new ObservableCollection<DatabaseData>();
                
                foreach (DeviceIdentity devInfo in GetPolledDeviceList())
                {
                    if (!SelectedUserTags.Any(tagData => tagData.FieldName == devInfo.DeviceTag))
                    {
                        TagCollection.Add(new DatabaseData { FieldName = devInfo.DeviceTag });
                    }
                }
            }
            else
            {
                // A fresh copy of _FilterTagCollection is used, so narrowing it leaves the full
                // filter source intact. UpdateSearchResult is given "(all)" at level 0 and then
                // each group at levels 1 to 4, in that order.
                ObservableCollection<DatabaseData> FilterData = new ObservableCollection<DatabaseData>(_FilterTagCollection);
                UpdateSearchResult("(all)", 0, FilterData);
                UpdateSearchResult(_TagGroup1, 1, FilterData);
                UpdateSearchResult(_TagGroup2, 2, FilterData);
                UpdateSearchResult(_TagGroup3, 3, FilterData);
                UpdateSearchResult(_TagGroup4, 4, FilterData);

                if (!string.IsNullOrWhiteSpace(_TagOrPartialTag))
                {
                    // Matching is a case-insensitive substring test. For example, "ab" matches
                    // "XAB1" and "ab2", but "ab2" is left out if "AB2" is selected. Results are
                    // ordered by FieldName.
                    TagCollection = new ObservableCollection<DatabaseData>(FilterData.Where(T => T.FieldName.ToLower().Contains(_TagOrPartialTag.ToLower()) && !_SelectedUserTags.Any(dbdata => dbdata.FieldName.ToLower() == T.FieldName.ToLower())).OrderBy(t => t.FieldName));
                }
                else
                {
                    TagCollection = new ObservableCollection<DatabaseData>(FilterData.Where(T => !_SelectedUserTags.Any(dbdata => dbdata.FieldName.ToLower() == T.FieldName.ToLower())).OrderBy(t => t.FieldName));
                }
            }
            // Both modes end by handing the new candidate list to UpdateSearchCollection.
            UpdateSearchCollection(TagCollection);
        }
        #endregion ***** Public Function *****

        #region ***** Private Function *****

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Dropping the handlers and the collection view on disposal releases the
                // references this view model holds to them.
                Close = null;
                _CollectionView = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion ***** private Function *****
    }
}

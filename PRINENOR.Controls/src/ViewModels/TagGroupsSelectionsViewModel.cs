/*
 * Lets a user edit four named lists of sub-group labels and save them. The constructor takes the
 * first four GroupLabel values of the TagGroup table as GroupList, loads the group contents
 * through ReadFromDatabase, and selects the user's default group, falling back to index 0.
 * Changing SelectedTagGroupIndex points GroupItems at the matching Group1–Group4 collection, and
 * Add and Remove change that collection in memory only. Save then replaces every SubGroup row with
 * the current contents of all four groups, stores the selected label as the user's default group,
 * publishes OnTagGroupChangedEvent and raises Close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using DPI.Localization;
using PRINENOR.Controls.Events;
using DPI.UI;

namespace PRINENOR.Controls.ViewModels
{
    public class TagGroupsSelectionsViewModel : BaseViewModel
    {
        #region Public Members

        /// <summary>
        /// Index 0–3 into GroupList and into the Group1–Group4 switches used by AssignGroupValues,
        /// Add, Remove and Save; any other value matches no case in those switches.
        /// </summary>
        private int _SelectedTagGroupIndex;
        public int SelectedTagGroupIndex
        {
            get
            {
                return _SelectedTagGroupIndex;
            }
            // Changing the group swaps the visible list first and then empties UserValue, which
            // also turns AddButtonEnabled off, so text typed for one group is not carried into
            // another.
            set
            {
                _SelectedTagGroupIndex = value;
                AssignGroupValues();
                UserValue = string.Empty;
                OnPropertyChanged("SelectedTagGroupIndex");
            }
        }

        private string _UserValue;
        public string UserValue
        {
            get
            {
                return _UserValue;
            }
            // AddButtonEnabled tracks only whether the text is non-empty, so a whitespace-only
            // value such as "  " enables the button; Add then trims it to empty and shows the
            // invalid-name message.
            set
            {
                _UserValue = value;
                if (!string.IsNullOrEmpty(value))
                {
                    AddButtonEnabled = true;
                }
                else
                {
                    AddButtonEnabled = false;
                }
                OnPropertyChanged("UserValue");
            }
        }

        private List<string> _SelectedItems;
        public List<string> SelectedItems
        {
            get
            {
                return _SelectedItems;
            }
            // RemoveButtonEnabled is recomputed only when a new list is assigned; adding to or
            // clearing the existing list in place does not change it.
            set
            {
                _SelectedItems = value;
                if (_SelectedItems != null && _SelectedItems.Count > 0)
                {
                    RemoveButtonEnabled = true;
                }
                else
                {
                    RemoveButtonEnabled = false;
                }
                OnPropertyChanged("SelectedItems");
            }
        }

        private bool _RemoveButtonEnabled;
        public bool RemoveButtonEnabled
        {
            get
            {
                return _RemoveButtonEnabled;
            }
            set
            {
                _RemoveButtonEnabled = value;
                OnPropertyChanged("RemoveButtonEnabled");
            }
        }

        private bool _AddButtonEnabled;
        public bool AddButtonEnabled
        {
            get
            {
                return _AddButtonEnabled;
            }
            set
            {
                _AddButtonEnabled = value;
                OnPropertyChanged("AddButtonEnabled");
            }
        }

        private ObservableCollection<string> _GroupItems;
        public ObservableCollection<string> GroupItems
        {
            get
            {
                return _GroupItems;
            }
            set
            {
                _GroupItems = value;
                OnPropertyChanged("GroupItems");
            }
        }

        private ObservableCollection<string> _GroupList;
        public ObservableCollection<string> GroupList
        {
            get
            {
                return _GroupList;
            }
            set
            {
                _GroupList = value;
                OnPropertyChanged("GroupList");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The four GroupList entries come from positions 0–3 of the GroupLabel column, so that
        /// column must hold at least four values or the indexing throws.
        /// </summary>
        public TagGroupsSelectionsViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) :
            base(unityContainer, eventAggregator, resourceProvider)
        {
            RemoveButtonEnabled = false;
            AddButtonEnabled = false;

            GroupList = new ObservableCollection<string>();
            GroupItems = new ObservableCollection<string>();
            SelectedItems = new List<string>();

            List<string> names = Database.ReadSingleColumnValues("TagGroup", "GroupLabel");
            GroupList.Add(names[0]);
            GroupList.Add(names[1]);
            GroupList.Add(names[2]);
            GroupList.Add(names[3]);

            ReadFromDatabase();

            if (UserData != null)
            {
                SelectedTagGroupIndex = GroupList.IndexOf(UserData.DefaultGroup);
            }

            // IndexOf yields -1 when DefaultGroup is not one of the four labels; the setter then
            // runs with -1, which matches no case in AssignGroupValues, and this check moves the
            // selection to group 0.
            if (SelectedTagGroupIndex == -1)
            {
                SelectedTagGroupIndex = 0;
            }
        }

        #endregion

        #region Public Methods

        public event OnClosedDelegate Close;

        /// <summary>
        /// Assign selected group values
        /// </summary>
        private void AssignGroupValues()
        {
            // Index 0 maps to Group1 through index 3 to Group4; any other index leaves GroupItems
            // as it was.
            switch (_SelectedTagGroupIndex)
            {
                case 0:
                    GroupItems = Group1;
                    break;
                case 1:
                    GroupItems = Group2;
                    break;
                case 2:
                    GroupItems = Group3;
                    break;
                case 3:
                    GroupItems = Group4;
                    break;
            }
        }

        /// <summary>
        /// Invokes when add button is clicked
        /// </summary>
        /// <param name="parameter">GridControl</param>
        public override void Add(object parameter)
        {
            bool IsUpdated = false;
            // The trimmed text is stored back into UserValue before the check, so "  Pump " is
            // added as "Pump"; empty text or text containing "~" is refused with a message and
            // nothing is added.
            UserValue = UserValue.Trim();
            if (string.IsNullOrEmpty(UserValue) || UserValue.Contains("~"))
            {
                VAMessageBox.Show(ResourceProvider, "res_ProvideValidName", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return;
            }

            // Contains uses ordinal, case-sensitive string equality, so "Pump" and "pump" can both
            // be added, while a second "Pump" leaves IsUpdated false and brings up the
            // already-exists warning.
            switch (_SelectedTagGroupIndex)
            {
                case 0:
                    if (!Group1.Contains(UserValue))
                    {
                        Group1.Add(UserValue);
                        IsUpdated = true;
                    }
                    break;
                case 1:
                    if (!Group2.Contains(UserValue))
                    {
                        Group2.Add(UserValue);
                        IsUpdated = true;
                    }
                    break;
                case 2:
                    if (!Group3.Contains(UserValue))
                    {
                        Group3.Add(UserValue);
                        IsUpdated = true;
                    }
                    break;
                case 3:
                    if (!Group4.Contains(UserValue))
                    {
                        Group4.Add(UserValue);
                        IsUpdated = true;
                    }
                    break;
            }

            if (!IsUpdated)
            {
                VAMessageBox.Show(ResourceProvider, "res_NameAlreadyExists", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
            }

            // The input is cleared both when the value was added and when it was refused as a
            // duplicate.
            UserValue = string.Empty;  
        }

        /// <summary>
        /// Invokes when Remove button is clicked
        /// </summary>
        /// <param name="parameter">GridControl</param>
        public override void Remove(object parameter)
        {
            // Entries are removed only from the current group and only in memory; the database is
            // not touched until Save.
            switch (_SelectedTagGroupIndex)
            {
                case 0:
                    // ToList iterates over a copy, so changes to SelectedItems while group entries
                    // are removed cannot break the enumeration; selected names that are not in the
                    // group are skipped.
                    foreach (string item in SelectedItems.ToList())
                    {
                        if (Group1.Contains(item))
                        {
                            Group1.Remove(item);
                        }
                    }
                    break;
                case 1:
                    foreach (string item in SelectedItems.ToList())
                    {
                        if (Group2.Contains(item))
                        {
                            Group2.Remove(item);
                        }
                    }
                    break;
                case 2:
                    foreach (string item in SelectedItems.ToList())
                    {
                        if (Group3.Contains(item))
                        {
                            Group3.Remove(item);
                        }
                    }
                    break;
                case 3:
                    foreach (string item in SelectedItems.ToList())
                    {
                        if (Group4.Contains(item))
                        {
                            Group4.Remove(item);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Dispose all objects
        /// </summary>
        /// <param name="isDisposable">true, if it is explicilty called</param>
        protected override void Dispose(bool isDisposable)
        {
            // Close is detached and the three collections are emptied and dropped only on explicit
            // disposal; the base class is disposed in both cases.
            if (isDisposable)
            {
                Close = null;
                if (_GroupItems != null)
                {
                    _GroupItems.Clear();
                    _GroupItems = null;
                }
                if (_GroupList != null)
                {
                    _GroupList.Clear();
                    _GroupList = null;
                }
                if (_SelectedItems != null)
                {
                    _SelectedItems.Clear();
                    _SelectedItems = null;
                }
            }
            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Invokes when Save button is clicked
        /// </summary>
        /// <param name="parameter">Group Name</param>
        public override void Save(object parameter)
        {
            // All SubGroup rows are deleted first and then rebuilt from the four in-memory groups,
            // so the table ends up holding exactly what the dialog shows, including removals.
            Database.DeleteAllRows("SubGroup");
            List<Object[]> SubGroups = new List<object[]>();
            // Each row is { group number, label }, where the number is the switch index plus one;
            // for example Group1 {"A","B"} and Group3 {"C"} give {1,"A"}, {1,"B"}, {3,"C"}.
            foreach (string Item in Group1)
            {
                SubGroups.Add(new Object[] { 1, Item });
            }
            foreach (string Item in Group2)
            {
                SubGroups.Add(new Object[] { 2, Item });
            }
            foreach (string Item in Group3)
            {
                SubGroups.Add(new Object[] { 3, Item });
            }
            foreach (string Item in Group4)
            {
                SubGroups.Add(new Object[] { 4, Item });
            }
            Database.AddRows("SubGroup", SubGroups);
                    
            // The stored default group is the label text at the selected index, which the
            // constructor later matches back to a position with GroupList.IndexOf.
            UserGroupModelData.UpdateDefaultGroup(UserData.Name, _GroupList[_SelectedTagGroupIndex]);

            // The change event is published only after both database writes, and the view is
            // closed last.
            _UpdateControlEvent.Publish(new WidgetInfo()
            {
                EventName = "OnTagGroupChangedEvent"
            });

            CloseView();
        }

        /// <summary>
        /// Invokes when cancel button is clicked
        /// </summary>
        /// <param name="parameter">null</param>
        public override void Cancel(object parameter)
        {
            // Cancel writes nothing, so edits made with Add and Remove since the dialog opened are
            // not stored.
            CloseView();
        }

        /// <summary>
        /// Handles window close using interation request
        /// </summary>
        public void CloseView()
        {
            // Close is raised only when a handler is attached; with none, CloseView does nothing.
            if (Close != null)
            {
                Close();
            }
        }
        #endregion
    }
}

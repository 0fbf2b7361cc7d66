/*
 * Reorders a list of audit log entries by up to four chosen fields, each with its own ascending or
 * descending flag. The constructor copies the given entries and fills the field choices, which
 * sets all four levels to "None". Save shows a message box and changes nothing if a field is
 * chosen at more than one level. Otherwise it sorts once for each chosen level, from the last
 * level to the first, refills the same collection in place and raises Close. A field name becomes
 * an AuditLogItem property name once its spaces are removed, and it is read by reflection, so each
 * choice must match a property.
 */
using DPI.Common;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PRINENOR.Controls.ViewModels
{
    public class AuditLogSortViewModel : BaseViewModel
    {
        #region Events
        public event OnClosedDelegate Close;
        #endregion

        #region Fields
        /// <summary>
        /// Each level holds one entry of SortItemList, and "None" means the level is skipped. The
        /// first level decides the order; the later ones only break ties.
        /// </summary>
        private string _FirstSortByItem = "None";
        private string _FirstThenByItem = "None";
        private string _SecondThenByItem = "None";
        private string _ThirdThenByItem = "None";

        /// <summary>
        /// Each flag pairs with one level in order: the first with FirstSortByItem, the second with
        /// FirstThenByItem, the third with SecondThenByItem and the fourth with ThirdThenByItem.
        /// </summary>
        private bool _FirstOrderbyAsc = true;
        private bool _SecondOrderbyAsc = true;
        private bool _ThirdOrderbyAsc = true;
        private bool _FourthOrderbyAsc = true;

        private ObservableCollection<AuditLogItem> _AuditLogItems;
        private List<string> _SortItemList;
        #endregion

        #region Properties
        public ObservableCollection<AuditLogItem> AuditLogItems
        {
            get
            {
                return _AuditLogItems;
            }
            set
            {
                _AuditLogItems = value;
                OnPropertyChanged("AuditLogItems");
            }
        }

        public List<string> SortItemList
        {
            get
            {
                return _SortItemList;
            }
            set
            {
                _SortItemList = value;
                OnPropertyChanged("SortItemList");
            }
        }

        public string FirstSortByItem
        {
            get
            {
                return _FirstSortByItem;
            }
            set
            {
                _FirstSortByItem = value;
                OnPropertyChanged("FirstSortByItem");
            }
        }

        public string FirstThenByItem
        {
            get
            {
                return _FirstThenByItem;
            }
            set
            {
                _FirstThenByItem = value;
                OnPropertyChanged("FirstThenByItem");
            }
        }

        public string SecondThenByItem
        {
            get
            {
                return _SecondThenByItem;
            }
            set
            {
                _SecondThenByItem = value;
                OnPropertyChanged("SecondThenByItem");
            }
        }

        public string ThirdThenByItem
        {
            get
            {
                return _ThirdThenByItem;
            }
            set
            {
                _ThirdThenByItem = value;
                OnPropertyChanged("ThirdThenByItem");
            }
        }

        public bool FirstOrderbyAsc
        {
            get
            {
                return _FirstOrderbyAsc;
            }
            set
            {
                _FirstOrderbyAsc = value;
                OnPropertyChanged("FirstOrderbyAsc");
            }
        }

        public bool SecondOrderbyAsc
        {
            get
            {
                return _SecondOrderbyAsc;
            }
            set
            {
                _SecondOrderbyAsc = value;
                OnPropertyChanged("SecondOrderbyAsc");
            }
        }

        public bool ThirdOrderbyAsc
        {
            get
            {
                return _ThirdOrderbyAsc;
            }
            set
            {
                _ThirdOrderbyAsc = value;
                OnPropertyChanged("ThirdOrderbyAsc");
            }
        }

        public bool FourthOrderbyAsc
        {
            get
            {
                return _FourthOrderbyAsc;
            }
            set
            {
                _FourthOrderbyAsc = value;
                OnPropertyChanged("FourthOrderbyAsc");
            }
        }
        #endregion

        #region Constructor(s)
        public AuditLogSortViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator,
            IResourceProvider resourceProvider, ObservableCollection<AuditLogItem> auditLogItems)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Copied, so Save reorders this collection and not the caller's.
            AuditLogItems = new ObservableCollection<AuditLogItem>(auditLogItems);
            LoadSortItemList();
        }
        #endregion

        #region Command Implementation(s)
        public override void Save(object parameter)
        {
            // Counts levels that share a field with another level. The outer loop stops at the
            // first match found.
            int isDuplicate = 0;
            // A key joins the direction with the level number, such as "True1" or "False3". The
            // four keys therefore never collide, and the direction can be read back from the key.
            Dictionary<string, string> sortItems = new Dictionary<string, string>();
            sortItems.Add((FirstOrderbyAsc ? "True" : "False") + "1", FirstSortByItem);
            sortItems.Add((SecondOrderbyAsc ? "True" : "False") + "2", FirstThenByItem);
            sortItems.Add((ThirdOrderbyAsc ? "True" : "False") + "3", SecondThenByItem);
            sortItems.Add((FourthOrderbyAsc ? "True" : "False") + "4", ThirdThenByItem);

            foreach (var item in sortItems)
            {
                if (isDuplicate > 0)
                {
                    break;
                }

                if (item.Value == "None") continue;

                // Compares every other level with this one; "None" levels never count. With Date
                // at the first and third levels, the first outer pass finds the match, and Save
                // shows the error without sorting.
                foreach (var secondary in sortItems)
                {
                    if ((secondary.Value != "None") && (secondary.Key != item.Key) && (item.Value == secondary.Value))
                    {
                        isDuplicate++;
                        break;
                    }
                }
            }

            if (isDuplicate == 0)
            {
                // After the duplicate check, a single distinct value can only be "None", so no
                // level was chosen. The view is closed, and the loop below applies no sort.
                if (sortItems.Values.Distinct().Count() == 1)
                {
                    CloseView();
                }

                List<AuditLogItem> sortedList;
                sortedList = AuditLogItems.ToList();                
                // Dictionary enumeration is relied on to keep insertion order. Reversed, the keys are
                // applied fourth to first. The order is only kept if the list is re-sorted by
                // every key.
                foreach (var eachSort in sortItems.Reverse())
                {
                    if (eachSort.Value != "None")
                    {
                        // The key contains "True" only for ascending levels. "Event Category"
                        // becomes "EventCategory" so that it matches the property name.
                        sortedList = GetSortedList(sortedList, eachSort.Key.Contains(true.ToString()), eachSort.Value.Replace(" ", string.Empty));
                    }
                }

                // Cleared and refilled rather than replaced, so holders of this collection see the
                // new order.
                AuditLogItems.Clear();
                if ((sortedList != null) && (sortedList.Count() > 0))
                {
                    foreach (AuditLogItem logItem in sortedList)
                    {
                        AuditLogItems.Add(logItem);
                    }
                }

                //Close the view
                CloseView();
            }
            else
            {
                // A repeated field leaves the order unchanged and the view open.
                VAMessageBox.Show(ResourceProvider, "res_InvalidSortErrorMsg", "res_AdvancedSort",MessageIcon.InformationIcon, true);
            }
        }

        /// <summary>
        /// General method to perform sorting.
        /// </summary>
        /// <param name="logItems">Audit log items which need to be sorted.</param>
        /// <param name="isAscending">True for ascending sorting and false for descending sorting.</param>
        /// <param name="field">field to which sort needs to be performed.</param>
        /// <returns>Sorted list of audit log items.</returns>
        private List<AuditLogItem> GetSortedList(List<AuditLogItem> logItems, bool isAscending, string field)
        {
            // The property is looked up by name for every value read. OrderBy and
            // OrderByDescending are stable, so entries with equal values keep the order left by
            // the previous pass, and this is what makes sorting from the last level to the first
            // work. Date values are strings, so they are ordered as text. A name with no matching
            // property makes GetProperty return null, and the value read then throws.
            if (isAscending)
            {
                return logItems.OrderBy(logs => typeof(AuditLogItem).GetProperty(field).GetValue(logs, null)).ToList();
            }
            else
            {
                return logItems.OrderByDescending(logs => typeof(AuditLogItem).GetProperty(field).GetValue(logs, null)).ToList();
            }
        }

        public override void Cancel(object parameter)
        {
            //Close the view
            CloseView();
        }
        #endregion

        #region Help(s)
        /// <summary>
        /// Raises Close only when a handler is attached.
        /// </summary>
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Once their spaces are removed, these names are also property names. "None" comes first,
        /// so every level defaults to it.
        /// </summary>
        private void LoadSortItemList()
        {
            SortItemList = new List<string>();
            SortItemList.Add("None");
            SortItemList.Add("Date");
            SortItemList.Add("User");
            SortItemList.Add("Tag");
            SortItemList.Add("Event Category");
            FirstSortByItem = SortItemList.FirstOrDefault();
            FirstThenByItem = SortItemList.FirstOrDefault();
            SecondThenByItem = SortItemList.FirstOrDefault();
            ThirdThenByItem = SortItemList.FirstOrDefault();
        }
        #endregion

        protected override void Dispose(bool isDisposable)
        {
            // Detaches the Close handlers and drops the choice list. AuditLogItems is left for
            // anyone holding it.
            if (isDisposable)
            {
                Close = null;
                if (_SortItemList != null)
                {
                    _SortItemList.Clear();
                    _SortItemList = null;
                }
            }

            base.Dispose(isDisposable);
        }
    }
}

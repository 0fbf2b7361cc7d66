/*
 * Narrows a list of audit log entries by user, tag, event category and a date-time range chosen in
 * a dialog. The constructor copies the given entries into its own collection and builds each
 * choice list from the values found in them. Save joins the chosen dates and times into two
 * bounds, keeps only the entries that pass every test, refills the same collection in place and
 * raises Close. Cancel only raises Close. The collection instance stays the same after
 * construction, so a caller holding AuditLogItems sees the filtered result once Save has run.
 */
using DPI.Common;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;


namespace PRINENOR.Controls.ViewModels
{
    public class AuditLogFilterViewModel : BaseViewModel
    {
        #region Events
        /// <summary>
        /// Raised by CloseView after Save or Cancel; with no handler attached, closing does
        /// nothing.
        /// </summary>
        public event OnClosedDelegate Close;
        #endregion

        #region Fields
        private ObservableCollection<AuditLogItem> _AuditLogItems;
        private ObservableCollection<string> _Tags;
        private ObservableCollection<string> _Users;
        private ObservableCollection<string> _Events;

        private string _SelectedTag;
        private string _SelectedUser;
        private string _SelectedEvent;
        /// <summary>
        /// All four bounds start at the current moment, and the constructor then moves the start
        /// date back one year, so the default range covers the last year up to now. Save reads only
        /// the date part of FromDate and ToDate and only the time part of FromTime and ToTime.
        /// </summary>
        private DateTime _FromDate = DateTime.Now;
        private DateTime _ToDate = DateTime.Now;
        private DateTime _FromTime = DateTime.Now;
        private DateTime _ToTime = DateTime.Now;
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

        public ObservableCollection<string> Tags
        {
            get
            {
                return _Tags;
            }
            set
            {
                _Tags = value;
                OnPropertyChanged("Tags");
            }
        }

        public ObservableCollection<string> Users
        {
            get
            {
                return _Users;
            }
            set
            {
                _Users = value;
                OnPropertyChanged("Users");
            }
        }

        public ObservableCollection<string> Events
        {
            get
            {
                return _Events;
            }
            set
            {
                _Events = value;
                OnPropertyChanged("Events");
            }
        }

        public string SelectedTag
        {
            get
            {
                return _SelectedTag;
            }
            set
            {
                _SelectedTag = value;
                OnPropertyChanged("SelectedTag");
            }
        }

        public string SelectedUser
        {
            get
            {
                return _SelectedUser;
            }
            set
            {
                _SelectedUser = value;
                OnPropertyChanged("SelectedUser");
            }
        }

        public string SelectedEvent
        {
            get
            {
                return _SelectedEvent;
            }
            set
            {
                _SelectedEvent = value;
                OnPropertyChanged("SelectedEvent");
            }
        }

        public DateTime FromDate
        {
            get
            {
                return _FromDate;
            }
            set
            {
                _FromDate = value;
                OnPropertyChanged("FromDate");
            }
        }

        public DateTime ToDate
        {
            get
            {
                return _ToDate;
            }
            set
            {
                _ToDate = value;
                // Setting the end date also moves the end time onto the same day, keeping the
                // time of day already chosen.
                ToTime = value.Date + ToTime.TimeOfDay;
                OnPropertyChanged("ToDate");
            }
        }

        public DateTime FromTime
        {
            get
            {
                return _FromTime;
            }
            set
            {
                _FromTime = value;
                OnPropertyChanged("FromTime");
            }
        }

        public DateTime ToTime
        {
            get
            {
                return _ToTime;
            }
            set
            {
                _ToTime = value;
                OnPropertyChanged("ToTime");
            }
        }
        #endregion

        #region Constructor(s)
        public AuditLogFilterViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator,
          IResourceProvider resourceProvider, ObservableCollection<AuditLogItem> auditLogItems)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Set through the field, so no change notification is raised for this default.
            _FromDate = DateTime.Now.AddYears(-1);
            // Copied into a new collection, so the clearing and refilling in Save act on this copy
            // and not on the caller's list.
            AuditLogItems = new ObservableCollection<AuditLogItem>(auditLogItems);

            // Must run after AuditLogItems is set, because the choice lists are read from it.
            ConfigureFilters();
        }
        #endregion

        #region Command Implementation(s)
        public override void Save(object parameter)
        {
            if (_AuditLogItems == null)
            {
                return;
            }

            // The date comes from FromDate and the time from FromTime. With FromTime at 08:30 and
            // ToTime at 17:00, the range runs from 08:30 on the start date to 17:00 on the end
            // date, not from 08:30 to 17:00 on each day.
            DateTime fromDateTime = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, FromTime.Hour, FromTime.Minute, FromTime.Second, FromTime.Millisecond, DateTimeKind.Local);
            DateTime toDateTime = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, ToTime.Hour, ToTime.Minute, ToTime.Second, ToTime.Millisecond, DateTimeKind.Local);

            List<AuditLogItem> logList = new List<AuditLogItem>();
            // "(all)" accepts any value, and "(blank)" for user or tag accepts only an empty
            // string. The event list has no "(blank)", so an empty category is matched as an
            // ordinary value. Each item's Date text is parsed with the invariant culture and
            // compared inclusively at both ends; text that cannot be parsed makes DateTime.Parse
            // throw out of Save.
            logList = AuditLogItems.Where(item =>
            (SelectedUser == "(all)" ? true :
            SelectedUser == "(blank)" ? item.User == string.Empty :
            item.User == SelectedUser) &&

            (SelectedTag == "(all)" ? true :
            SelectedTag == "(blank)" ? item.Tag == string.Empty :
            item.Tag == SelectedTag) &&

            (SelectedEvent == "(all)" ||
            item.EventCategory == SelectedEvent) &&

            (DateTime.Parse(item.Date, CultureInfo.InvariantCulture) >= fromDateTime && DateTime.Parse(item.Date, CultureInfo.InvariantCulture) <= toDateTime)

             ).ToList();

            // The collection is cleared and refilled rather than replaced, so anyone holding this
            // instance sees the result. An empty result leaves it empty, and Close is still
            // raised.
            AuditLogItems.Clear();
            if ((logList != null) && (logList.Count() > 0))
            {
                foreach (AuditLogItem logItem in logList)
                {
                    AuditLogItems.Add(logItem);
                }
            }

            //Close the view
            CloseView();
        }

        public override void Cancel(object parameter)
        {
            //Close the view
            CloseView();
        }

        public override void Help(object parameter)
        {
            // Shows an information message from resource keys in place of help content.
            VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle",MessageIcon.InformationIcon, true);
        }
        #endregion

        /// <summary>
        /// Each list starts with its special entries and is followed by the distinct values from
        /// the entries. For users "a", "", "b", "a" the list holds "(all)", "(blank)", "a" and "b".
        /// Empty users and tags are left out because "(blank)" stands for them. Event categories
        /// are not filtered this way, so an empty one appears as its own entry. Each selection
        /// defaults to "(all)", so an unchanged Save keeps every entry that falls within the date
        /// range.
        /// </summary>
        private void ConfigureFilters()
        {
            Users = new ObservableCollection<string>();
            Users.Add("(all)");
            Users.Add("(blank)");

            foreach (string user in AuditLogItems.Where(item => item.User != string.Empty).Select(item => item.User).Distinct())
            {
                Users.Add(user);
            }
            SelectedUser = Users.FirstOrDefault();

            Tags = new ObservableCollection<string>();
            Tags.Add("(all)");
            Tags.Add("(blank)");

            foreach (string tag in AuditLogItems.Where(item => item.Tag != string.Empty).Select(item => item.Tag).Distinct())
            {
                Tags.Add(tag);
            }
            SelectedTag = Tags.FirstOrDefault();

            Events = new ObservableCollection<string>();
            Events.Add("(all)");

            foreach (string eventCatergory in AuditLogItems.Select(item => item.EventCategory).Distinct())
            {
                Events.Add(eventCatergory);
            }
            SelectedEvent = Events.FirstOrDefault();
        }

        /// <summary>
        /// Notify the client to close the view
        /// </summary>
        public void CloseView()
        {
            // Close is raised only when a handler is attached.
            if (Close != null)
            {
                Close();
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            // Only the choice lists are cleared and dropped. AuditLogItems is left untouched, so a
            // holder of that instance keeps the filtered entries.
            if (isDisposable)
            {
                Close = null;
                if (_Tags != null)
                {
                    _Tags.Clear();
                    _Tags = null;
                }
                if (_Users != null)
                {
                    _Users.Clear();
                    _Users = null;
                }
                if (_Events != null)
                {
                    _Events.Clear();
                    _Events = null;
                }
            }

            base.Dispose(isDisposable);
        }
    }
}

/*
 * Shows audit log entries read from a text file and lets the user reload the file, open another
 * one, filter, sort or reset the list. LoadAuditLogFile fills AuditLogItems and then copies it
 * into _LocalAuditLogItems. That copy is the full list that the filter and sort dialogs start from
 * and that the reset restores. Filtering and sorting each build their view from that copy and then
 * display the dialog model's own collection, so each one works on the full list rather than on the
 * previous result. The command overrides work as follows: Save opens a file, Browse reloads the
 * default file, Add filters, AddAll resets and Remove sorts.
 */
using DPI.Application;
using DPI.Common;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls.ViewModels
{
    public class AuditLogViewerViewModel : BaseViewModel
    {
        #region Events
        public event OnClosedDelegate Close;
        #endregion

        #region Fields
        private AuditLogSortView _AuditLogSortView;
        private AuditLogFilterView _AuditLogFilterView;
        /// <summary>
        /// Text summaries of the current sort and filter choices, set by default to the res_None
        /// resource string.
        /// </summary>
        private string _SortedItems = string.Empty;
        private string _FilterItems = string.Empty;
        /// <summary>
        /// The full set of entries from the last load, while AuditLogItems may hold a filtered or
        /// sorted copy instead.
        /// </summary>
        private ObservableCollection<AuditLogItem> _LocalAuditLogItems;
        private ObservableCollection<AuditLogItem> _AuditLogItems;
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
        #endregion

        #region Constructor(s)
        public AuditLogViewerViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator,
            IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _AuditLogItems = new ObservableCollection<AuditLogItem>();
            _LocalAuditLogItems = new ObservableCollection<AuditLogItem>();

            // Loads the default log under the application path. A missing file leaves the list
            // empty and shows no error.
            LoadAuditLogFile(App.GetAbsoultePath("\\Audit Logs\\DCMlink.dlg"));

            //Set default filter & sort items when the viewmodel is created at the very first time.
            _SortedItems = ResourceProvider.GetString("res_None");
            _FilterItems = ResourceProvider.GetString("res_None");
        }
        #endregion

        #region Command Implementation(s)
        public override void Save(object parameter)
        {
            OpenFileDialog openFileDialogue = new OpenFileDialog();
            openFileDialogue.Filter = "DCMlinkLog Files(*.dlg)|*.dlg";
            openFileDialogue.InitialDirectory = App.GetAbsoultePath("\\Audit Logs");

            // A file is loaded only if the dialog is confirmed and the file name ends in .dlg, in
            // any letter case.
            if (openFileDialogue.ShowDialog().Value && !string.IsNullOrEmpty(openFileDialogue.FileName) && openFileDialogue.FileName.ToLower().EndsWith(".dlg"))
            {
                LoadAuditLogFile(openFileDialogue.FileName);                
            }            
        }

        public override void Browse(object parameter)
        {
            LoadAuditLogFile(App.GetAbsoultePath("\\Audit Logs\\DCMlink.dlg"));
        }

        public override void Add(object parameter)
        {
            // The full copy is passed in, so every filter starts from all of the loaded entries.
            _AuditLogFilterView = new AuditLogFilterView(UnityContainer, EventAggregator, ResourceProvider, _LocalAuditLogItems);

            if (string.IsNullOrEmpty(_FilterItems))
            {
                _FilterItems = ResourceProvider.GetString("res_None");
            }

            // Displays the filter model's collection. Save on that model refills this same
            // instance, so its result is what this list shows.
            AuditLogItems = _AuditLogFilterView.ViewModel.AuditLogItems;
        }

        public override void AddAll(object parameter)
        {
            // Makes a new copy of the full list, so later changes to the displayed list leave the
            // full list as it is.
            AuditLogItems = new ObservableCollection<AuditLogItem>(_LocalAuditLogItems);
        }

        public override void Remove(object parameter)
        {
            _AuditLogSortView = new AuditLogSortView(UnityContainer, EventAggregator, ResourceProvider, _LocalAuditLogItems);
            // Records the chosen sort levels as comma-separated text, or the res_None string when
            // none are chosen.
            _SortedItems = LoadSortBy();
            if (string.IsNullOrEmpty(_SortedItems))
            {
                _SortedItems = ResourceProvider.GetString("res_None");
            }

            AuditLogItems = _AuditLogSortView.ViewModel.AuditLogItems;
        }

        public override void Cancel(object parameter)
        {
            //Close the view
            CloseView();
        }

        public override void Help(object parameter)
        {
            VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle",MessageIcon.InformationIcon, true);
        }
        #endregion

        private void LoadAuditLogFile(string auditLogPath)
        {
            try
            {
                // Cleared first, so a missing file leaves an empty list and a read error leaves a
                // partial one.
                AuditLogItems.Clear();

                if (System.IO.File.Exists(auditLogPath))
                {
                    String[] auditLog;
                    using (StreamReader streamReader = new StreamReader(auditLogPath))
                    {
                        // Any of the three line-ending styles ends a line, and blank lines are
                        // dropped.
                        auditLog = streamReader.ReadToEnd().Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    }

                    if ((auditLog != null) && auditLog.Count() > 0)
                    {
                        AuditLogItem logItem;
                        foreach (var eachItem in auditLog)
                        {
                            logItem = new AuditLogItem();
                            // Each line needs at least five '~'-separated fields, read as date,
                            // user, tag, event and category. Leading quotes are trimmed from the
                            // user field and trailing quotes from the category field. A line with
                            // fewer fields throws, which stops the load but keeps the lines
                            // already read.
                            logItem.Date = eachItem.Split('~')[0];
                            logItem.User = eachItem.Split('~')[1].TrimStart('"');
                            logItem.Tag = eachItem.Split('~')[2];
                            logItem.Event = eachItem.Split('~')[3];
                            logItem.EventCategory = eachItem.Split('~')[4].TrimEnd('"');

                            AuditLogItems.Add(logItem);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any read or parse failure is reported to the user and written to the log, and
                // the method then carries on.
                VAMessageBox.Show(ResourceProvider, "res_AuditLogError", "res_ApplicationTitle",MessageIcon.ErrorIcon, true);
                DPI.Log.Error(exception.ToString());
            }

            // Runs even after a failure, so the full copy matches whatever was loaded, and filter,
            // sort and reset all start from it.
            _LocalAuditLogItems = new ObservableCollection<AuditLogItem>(_AuditLogItems);
        }

        /// <summary>
        /// Notify the client to close the view
        /// </summary>
        public void CloseView()
        {
            // Raises Close only when a handler is attached, then empties the displayed list
            // whether or not anyone handled the event.
            if (Close != null)
            {
                Close();
            }
            if (_AuditLogItems != null)
            {
                _AuditLogItems.Clear();
            }
        }

        /// <summary>
        /// Lists only choices that differ from their defaults: a selection other than "(all)", or a
        /// date or time whose short text differs from one year ago for the start and from now for
        /// the end. Because short text is compared, a change within the same day or the same minute
        /// is not listed.
        /// </summary>
        private string LoadFilterBy()
        {
            var filterItems = new System.Collections.Generic.List<string>();

            if (_AuditLogFilterView != null && _AuditLogFilterView.ViewModel != null)
            {
                if (_AuditLogFilterView.ViewModel.SelectedUser != "(all)")
                {
                    filterItems.Add(_AuditLogFilterView.ViewModel.SelectedUser);
                }
                if (_AuditLogFilterView.ViewModel.SelectedTag != "(all)")
                {
                    filterItems.Add(_AuditLogFilterView.ViewModel.SelectedTag);
                }
                if (_AuditLogFilterView.ViewModel.SelectedEvent != "(all)")
                {
                    filterItems.Add(_AuditLogFilterView.ViewModel.SelectedEvent);
                }

                DateTime defaultFromDateTime = DateTime.Now;
                defaultFromDateTime = DateTime.Now.AddYears(-1);
                DateTime defaultToDateTime = DateTime.Now;

                if (_AuditLogFilterView.ViewModel.FromDate.ToShortDateString() != defaultFromDateTime.ToShortDateString())
                {
                    filterItems.Add(_AuditLogFilterView.ViewModel.FromDate.ToShortDateString());
                }
                if (_AuditLogFilterView.ViewModel.ToDate.ToShortDateString() != defaultToDateTime.ToShortDateString())
                {
                    filterItems.Add(_AuditLogFilterView.ViewModel.ToDate.ToShortDateString());
                }
                if (_AuditLogFilterView.ViewModel.FromTime.ToShortTimeString() != defaultFromDateTime.ToShortTimeString())
                {
                    filterItems.Add(_AuditLogFilterView.ViewModel.FromTime.ToShortTimeString());
                }
                if (_AuditLogFilterView.ViewModel.ToTime.ToShortTimeString() != defaultToDateTime.ToShortTimeString())
                {
                    filterItems.Add(_AuditLogFilterView.ViewModel.ToTime.ToShortTimeString());
                }
            }

            return CommaSeperated(filterItems);
        }

        private string LoadSortBy()
        {
            var sortItems = new System.Collections.Generic.List<string>();

            // With no sort view created yet, the result is an empty string.
            if (_AuditLogSortView != null && _AuditLogSortView.ViewModel != null)
            {
                if (_AuditLogSortView.ViewModel.FirstSortByItem != "None")
                {
                    sortItems.Add(_AuditLogSortView.ViewModel.FirstSortByItem);
                }
                if (_AuditLogSortView.ViewModel.FirstThenByItem != "None")
                {
                    sortItems.Add(_AuditLogSortView.ViewModel.FirstThenByItem);
                }
                if (_AuditLogSortView.ViewModel.SecondThenByItem != "None")
                {
                    sortItems.Add(_AuditLogSortView.ViewModel.SecondThenByItem);
                }
                if (_AuditLogSortView.ViewModel.ThirdThenByItem != "None")
                {
                    sortItems.Add(_AuditLogSortView.ViewModel.ThirdThenByItem);
                }
            }

            return CommaSeperated(sortItems);
        }

        /// <summary>
        /// Joins the non-empty items with commas and no spaces. ["Date", "", "User"] gives
        /// "Date,User", and an empty list gives an empty string.
        /// </summary>
        private string CommaSeperated(System.Collections.Generic.List<string> items)
        {
            StringBuilder commaSeperatedItems = new StringBuilder();
            foreach (string eachItem in items)
            {
                if (!string.IsNullOrEmpty(eachItem))
                {
                    commaSeperatedItems.Append(eachItem).Append(",");
                }
            }

            return commaSeperatedItems.ToString().TrimEnd(',');
        }

        protected override void Dispose(bool isDisposable)
        {
            // Drops the Close handlers, empties both lists and disposes the filter and sort views
            // this model created.
            if (isDisposable)
            {
                Close = null;
                if (_AuditLogItems != null)
                {
                    _AuditLogItems.Clear();
                    _AuditLogItems = null;
                }
                if (_LocalAuditLogItems != null)
                {
                    _LocalAuditLogItems.Clear();
                    _LocalAuditLogItems = null;
                }
                if (_AuditLogFilterView != null)
                {
                    _AuditLogFilterView.Dispose();
                    _AuditLogFilterView = null;
                }
                if (_AuditLogSortView != null)
                {
                    _AuditLogSortView.Dispose();
                    _AuditLogSortView = null;
                }
            }

            base.Dispose(isDisposable);
        }
    }
}

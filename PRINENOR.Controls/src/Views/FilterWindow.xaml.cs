/*
 * Presents a modal dialog for narrowing an event log by date range, event-number range, search
 * text and event category. The constructor derives the default date span from the items'
 * timestamps, prefills the controls from a saved FilterVariables, builds one entry per category
 * for the checkbox list and then calls ShowDialog itself. While the dialog is open, the select-all
 * and category checkbox handlers keep SelectedEventLogList, the date bounds and the pickers in
 * step with the checked categories, and they disable Apply when none is checked. Apply validates
 * the event numbers, stores the control values in internal fields and closes. FilterItemResult
 * reports whether Apply was pressed.
 */
using DPI;
using DPI.Network;
using Microsoft.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PRINENOR.Controls.Help;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for FilterWindow.xaml
    /// </summary>
    public partial class FilterWindow : VAWindowControl
    {
        /// <summary>
        /// Set true when select-all is checked; the unchecked branch of chkSelectAll_Click runs
        /// only while it is true.
        /// </summary>
        private bool _IsChecked = true;
        private IDevice _Device;
        /// <summary>
        /// Holds one representative item per distinct EventCategory, taken from the caller's own
        /// item objects, so setting IsSelected here changes those passed-in items. The category
        /// list box is given a List copy holding the same references.
        /// </summary>
        internal ObservableCollection<VAEventLogItem> EventLogItemsAllCatagories;
        /// <summary>
        /// Becomes true as soon as Apply is clicked, even if validation then keeps the dialog open,
        /// and false when Close is clicked; FilterItemResult returns it.
        /// </summary>
        private bool _Result = false;

        /// <summary>
        /// Current date bounds: first the span of all item timestamps, then recomputed from the
        /// selection by category clicks, and finally overwritten by Apply with the picker values.
        /// </summary>
        internal DateTime? MaxDateTime;
        internal DateTime? MinDateTime;

        /// <summary>
        /// Items of the currently checked categories. It starts as clones of every item, and
        /// category clicks then append originals from AllEventLogList or remove items by category.
        /// </summary>
        internal List<VAEventLogItem> SelectedEventLogList; 
        /// <summary>
        /// Snapshot list of the items passed in; category clicks draw their items from it.
        /// </summary>
        internal List<VAEventLogItem> AllEventLogList;

        /// <summary>
        /// Filled by Apply only when the box holds a parsable number; otherwise they keep their
        /// previous value, which is 0 at first.
        /// </summary>
        internal int _fromEventNum;
        internal int _toEventNum;
        internal string _wildCardSearchText = string.Empty;

        /// <summary>
        /// Builds a window with no data, no labels and no ShowDialog call, so both lists are empty
        /// and the date bounds are null.
        /// </summary>
        public FilterWindow()
        {
            InitializeComponent();
            this.SelectedEventLogList = new List<VAEventLogItem>();
            this.AllEventLogList = new List<VAEventLogItem>();
        }

        public FilterWindow(ObservableCollection<VAEventLogItem> eventLogItems, IDevice device, FilterVariables FilterValues)
        {
            InitializeComponent();

            // With no items or no device, the window is initialised but never shown, and every
            // list and bound stays null.
            if (eventLogItems == null || device == null)
            {
                return;
            }
            // An empty collection skips this block, which leaves MinDateTime, MaxDateTime and both
            // lists null.
            if (eventLogItems != null && eventLogItems.Count > 0)
            {
                // Example: timestamps 09:30, 12:00 and 10:00 give MinDateTime 09:30 and
                // MaxDateTime 12:00, which become the default picker range.
                this.MaxDateTime = eventLogItems.Select(x => x.TimeStamp).Max();
                this.MinDateTime = eventLogItems.Select(x => x.TimeStamp).Min();

                this.dtpFromDateTime.Value = this.MinDateTime;
                this.dtpToDateTime.Value = this.MaxDateTime;

                this.AllEventLogList = eventLogItems.ToList();
                SelectedEventLogList = new List<VAEventLogItem>();
                // SelectedEventLogList holds the result of Clone on each item rather than the
                // items themselves.
                foreach (VAEventLogItem item in AllEventLogList)
                {
                    SelectedEventLogList.Add((VAEventLogItem)item.Clone());
                }
            }
            // Saved criteria override the defaults just set; a null saved date falls back to the
            // computed bound.
            if (FilterValues != null)
            {
                if (FilterValues.FromDateTime != null)
                {
                    Debug.Assert(FilterValues.FromDateTime != null, "_filterVariables.FromDateTime != null");
                    this.dtpFromDateTime.Value = FilterValues.FromDateTime;
                }
                else if (this.MinDateTime != null)
                {
                    this.dtpFromDateTime.Value = this.MinDateTime;
                }
                if (FilterValues.ToDateTime != null)
                {
                    Debug.Assert(FilterValues.ToDateTime != null, "_filterVariables.ToDateTime != null");
                    this.dtpToDateTime.Value = FilterValues.ToDateTime;
                }
                else if (this.MaxDateTime != null)
                {
                    this.dtpToDateTime.Value = this.MaxDateTime;
                }
                if (!string.IsNullOrEmpty(FilterValues.SearchString))
                {
                    this.txtWildCardTextBox.Text = FilterValues.SearchString;
                }
                // Zero counts as no saved number, so a saved 0 leaves the box empty.
                if (FilterValues.FromEventNumber != 0)
                {
                    this.txtFromEventNumber.Text = Convert.ToString(FilterValues.FromEventNumber);
                }
                if (FilterValues.ToEventNumber != 0)
                {
                    this.txtToEventNumber.Text = Convert.ToString(FilterValues.ToEventNumber);
                }
            }
            // _Device must be set before ApplyLables, which returns early without it.
            this._Device = device;
            this.ApplyLables();
            this.EventLogItemsAllCatagories = new ObservableCollection<VAEventLogItem>();

            // Keeps the first item seen for each category, so categories A, B, A yield the first A
            // and B. Each check scans the list built so far, so the cost grows with items times
            // categories.
            foreach (VAEventLogItem item in eventLogItems)
            {
                if (this.EventLogItemsAllCatagories.Where(EI => EI.EventCategory == item.EventCategory).FirstOrDefault() == null)
                {
                    this.EventLogItemsAllCatagories.Add(item);
                }
            }
            // Saved category names are matched with case-sensitive Equals, and names with no
            // matching category are ignored.
            if (FilterValues != null && FilterValues.SelectedEventCategories != null)
            {
                foreach (string faultCategory in FilterValues.SelectedEventCategories)
                {
                    foreach (VAEventLogItem item in this.EventLogItemsAllCatagories)
                    {
                        if (item.EventCategory.Equals(faultCategory))
                        {
                            item.IsSelected = true;
                        }

                    }
                }
            }
            // Select-all starts checked only when every category is selected; with no categories
            // both counts are 0, so it is checked.
            this.chkSelectAll.IsChecked = this.EventLogItemsAllCatagories.Count == (this.EventLogItemsAllCatagories.Where(EI => EI.IsSelected == true).Count());
            this.lstEventName.ItemsSource = this.EventLogItemsAllCatagories.ToList();
            // ShowDialog blocks, so the constructor returns only after the window closes, with the
            // result fields already set.
            this.ShowDialog();

        }

        /// <summary>
        /// Replaces the title and button texts with localized strings looked up by the enum member
        /// names. Without a device or resource provider, the existing texts stay.
        /// </summary>
        private void ApplyLables()
        {
            if (this._Device == null || this._Device.ResourceProvider == null)
            {
                return;
            }
            this.Title = this._Device.ResourceProvider.GetString(ResourceProviderDictionary.StringItems.res_EventLogFilter.ToString());
            this.btnApply.Content = this._Device.ResourceProvider.GetString(ResourceProviderDictionary.StringItems.res_Apply.ToString());
            this.btnClose.Content = this._Device.ResourceProvider.GetString(ResourceProviderDictionary.StringItems.res_Close.ToString());
            this.btnHelp.Content = this._Device.ResourceProvider.GetString(ResourceProviderDictionary.StringItems.res_Help.ToString());
            this.chkSelectAll.Content = this._Device.ResourceProvider.GetString(ResourceProviderDictionary.StringItems.res_SelectAllCategory.ToString());
        }

        public bool FilterItemResult()
        {
            return this._Result;
        }

        /// <summary>
        /// _Result is set before validation, so a rejected event-number range keeps the dialog open
        /// with _Result already true.
        /// </summary>
        private void OnApplyClick(object sender, RoutedEventArgs e)
        {
            this._Result = true;
            if (!this.ValidateFilters())
            {
                return;
            }
            this.SetFilterCriteriaVariables();
            this.Close();
        }

        /// <summary>
        /// Copies the pickers into MinDateTime and MaxDateTime, the parsed event numbers into
        /// _fromEventNum and _toEventNum, and the search text into _wildCardSearchText. An empty
        /// picker, an empty box or an unparsable number leaves the matching field as it was.
        /// </summary>
        private void SetFilterCriteriaVariables()
        {
            FilterVariables FilterVariables = new FilterVariables();
            if (this.dtpToDateTime.Value != null)
            {
                FilterVariables.ToDateTime = this.MaxDateTime = this.dtpToDateTime.Value;
            }
            if (this.dtpFromDateTime.Value != null)
            {
                FilterVariables.FromDateTime = this.MinDateTime = this.dtpFromDateTime.Value;
            }
            if (!string.IsNullOrEmpty(this.txtFromEventNumber.Text))
            {
                int fromEventNumber = 0;
                // Input filtering admits only digits, but a value beyond int range such as
                // 99999999999 still fails TryParse and is skipped.
                if (int.TryParse(this.txtFromEventNumber.Text, out fromEventNumber))
                {
                    FilterVariables.FromEventNumber = this._fromEventNum = fromEventNumber;
                }
            }
            if (!string.IsNullOrEmpty(this.txtToEventNumber.Text))
            {
                int toEventNumber = 0;
                if (int.TryParse(this.txtToEventNumber.Text, out toEventNumber))
                {
                    FilterVariables.ToEventNumber = this._toEventNum = toEventNumber;
                }
            }
            if (!string.IsNullOrEmpty(this.txtWildCardTextBox.Text))
            {
                FilterVariables.SearchString = this._wildCardSearchText = this.txtWildCardTextBox.Text;
            }
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this._Result = false;
            this.Close();
        }

        /// <summary>
        /// Opens the help topic keyed by this name through HelpProvider.
        /// </summary>
        private void OnHelpClick(object sender, RoutedEventArgs e)
        {
            HelpProvider.ShowHelp("EventLogViewerWindow");
        }

        /// <summary>
        /// When checked, selects every category, enables Apply, resets the pickers to the current
        /// bounds (or to extreme DateTime text when a bound is null) and rebuilds
        /// SelectedEventLogList from clones of every item. When unchecked, clears all selections,
        /// the pickers and the list, and disables Apply.
        /// </summary>
        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked ?? false)
            {
                this.EventLogItemsAllCatagories.ToList().ForEach(EI => EI.IsSelected = true);
                this.chkSelectAll.IsChecked = true;
                this._IsChecked = true;

                btnApply.IsEnabled = true;

                // These bounds hold whatever the constructor or the last category click computed;
                // they are not recomputed from the fresh clone list built below.
                if (this.MinDateTime != null)
                {
                    this.dtpFromDateTime.Value = this.MinDateTime;
                }
                else
                {
                    this.dtpFromDateTime.Text = DateTime.MinValue.ToString();
                }
                if (this.MaxDateTime != null)
                {
                    this.dtpToDateTime.Value = this.MaxDateTime;
                }
                else
                {
                    this.dtpToDateTime.Text = DateTime.MaxValue.ToString();
                }
                this.SelectedEventLogList = new List<VAEventLogItem>();
                if (this.AllEventLogList != null && this.AllEventLogList.Count > 0)
                {
                    this.AllEventLogList.ForEach(item => this.SelectedEventLogList.Add((VAEventLogItem)item.Clone()));
                }

            }
            else if ((chk.IsChecked == false) && this._IsChecked)
            {
                this.EventLogItemsAllCatagories.ToList().ForEach(EI => EI.IsSelected = false);
                this.chkSelectAll.IsChecked = false;
                this.dtpFromDateTime.Text = string.Empty;
                this.dtpToDateTime.Text = string.Empty;

                this.btnApply.IsEnabled = false;
                this.SelectedEventLogList.Clear();
            }
        }

        /// <summary>
        /// Keeps select-all in step with the category checkboxes: it is checked only when every
        /// category's IsSelected is true.
        /// </summary>
        private void OnItemChecked(object sender, RoutedEventArgs e)
        {
            if (this.EventLogItemsAllCatagories != null)
            {
                if ((this.EventLogItemsAllCatagories.Where(EI => EI.IsSelected == true).Count()) == this.EventLogItemsAllCatagories.Count)
                {
                    this.chkSelectAll.IsChecked = true;
                }
                else
                {
                    this.chkSelectAll.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Runs the same test as OnItemChecked, so either event leaves select-all checked exactly
        /// when all categories are selected.
        /// </summary>
        private void OnItemUnchecked(object sender, RoutedEventArgs e)
        {
            if (this.EventLogItemsAllCatagories != null)
            {
                if ((this.EventLogItemsAllCatagories.Where(EI => EI.IsSelected == true).Count()) == this.EventLogItemsAllCatagories.Count)
                {
                    this.chkSelectAll.IsChecked = true;
                }
                else
                {
                    this.chkSelectAll.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// The sender's Content is taken as the category name and compared to EventCategory in
        /// lower case, so "Fault" matches "fault". Example: A has items at 08:00 and 09:00 and B
        /// one at 12:00, with all three selected. Unchecking B leaves the A items and the range
        /// 08:00 to 09:00; checking B again appends its item and widens the end to 12:00.
        /// </summary>
        private void chkEventCategory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox chkSender = sender as CheckBox;
                if (chkSender != null)
                {
                    if (chkSender.IsChecked ?? false)
                    {
                        if (this.AllEventLogList != null && this.AllEventLogList.Count > 0)
                        {
                            // Equal counts are taken to mean everything is already selected, so
                            // nothing is appended and the bounds come from the full list.
                            if (this.AllEventLogList.Count != this.SelectedEventLogList.Count)
                            {
                                var allManualEvents = this.AllEventLogList.Where(z => z.EventCategory.ToLower().Equals(chkSender.Content.ToString().ToLower())).ToList();
                                this.SelectedEventLogList.AddRange(allManualEvents);
                                if (this.SelectedEventLogList != null && this.SelectedEventLogList.Count > 0)
                                {
                                    this.MaxDateTime = this.SelectedEventLogList.Select(x => x.TimeStamp).Max();
                                    this.MinDateTime = this.SelectedEventLogList.Select(x => x.TimeStamp).Min();

                                    this.dtpFromDateTime.Value = this.MinDateTime;
                                    this.dtpToDateTime.Value = this.MaxDateTime;
                                }
                            }
                            else
                            {
                                this.MaxDateTime = this.AllEventLogList.Select(x => x.TimeStamp).Max();
                                this.MinDateTime = this.AllEventLogList.Select(x => x.TimeStamp).Min();

                                this.dtpFromDateTime.Value = this.MinDateTime;
                                this.dtpToDateTime.Value = this.MaxDateTime;
                            }
                        }
                    }
                    else
                    {
                        // If removal empties the list, the pickers are not changed here; the check
                        // below clears them once no category is selected.
                        if (chkSender.Content != null)
                        {
                            if (this.SelectedEventLogList.Count > 0)
                            {
                                this.SelectedEventLogList.RemoveAll(x => x.EventCategory.ToLower().Equals(chkSender.Content.ToString().ToLower()));
                                if (this.SelectedEventLogList != null && this.SelectedEventLogList.Count > 0)
                                {
                                    this.MaxDateTime = this.SelectedEventLogList.Select(x => x.TimeStamp).Max();
                                    this.MinDateTime = this.SelectedEventLogList.Select(x => x.TimeStamp).Min();

                                    this.dtpFromDateTime.Value = this.MinDateTime;
                                    this.dtpToDateTime.Value = this.MaxDateTime;
                                }
                            }
                            else
                            {
                                // When nothing was selected before this click, the pickers are
                                // simply cleared.
                                this.dtpFromDateTime.Text = string.Empty;
                                this.dtpToDateTime.Text = string.Empty;
                            }
                        }
                    }

                    // Apply stays enabled only while at least one category's IsSelected is true;
                    // with none, the pickers are emptied and Apply is disabled.
                    if (this.EventLogItemsAllCatagories != null)
                    {
                        int selectedCategoryCount = this.EventLogItemsAllCatagories.Where(item => item.IsSelected == true).Count();

                        if (selectedCategoryCount > 0)
                        {
                            btnApply.IsEnabled = true;
                        }
                        else
                        {
                            this.dtpFromDateTime.Text = string.Empty;
                            this.dtpToDateTime.Text = string.Empty;
                            btnApply.IsEnabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the assembly, type and method name and then swallowed,
                // so the selection and pickers may stay partly updated.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name +
                    "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised after clicking on checkbox.", ex);
            }
        }

        /// <summary>
        /// Empties and drops the category collection, releases the device reference and clears
        /// window resources before the base class disposes.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {

                if (this.EventLogItemsAllCatagories != null)
                {
                    this.EventLogItemsAllCatagories.Clear();
                    this.EventLogItemsAllCatagories = null;
                }
                this._Device = null;
                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Blocks typed input unless every character is a digit or a control character, so "-" or
        /// "5a" is rejected.
        /// </summary>
        private void textBoxValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.TextBoxTextAllowed(e.Text);
        }

        /// <summary>
        /// Pasted text must pass the same rule; non-text data and text containing any other
        /// character cancel the paste.
        /// </summary>
        private void textBoxValue_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));
                if (this.TextBoxTextAllowed(text))
                {
                    return;
                }
                e.CancelCommand();
            }
            else
            {
                e.CancelCommand();
            }
        }

        private bool TextBoxTextAllowed(string Text2)
        {
            // An empty string passes, since TrueForAll over no characters is true.
            return Array.TrueForAll(Text2.ToCharArray(), (char c) => char.IsDigit(c) || char.IsControl(c));
        }

        /// <summary>
        /// Flags only a To number below the From number when both boxes hold parsable values. From
        /// 50 and To 20 shows the localized message and fails, while equal numbers or one empty box
        /// pass.
        /// </summary>
        private bool ValidateFilters()
        {
            bool isValid = true;
            if (!string.IsNullOrEmpty(this.txtToEventNumber.Text) && !string.IsNullOrEmpty(this.txtFromEventNumber.Text))
            {
                int toEventNumber;
                int fromEventNumber;
                if (int.TryParse(this.txtToEventNumber.Text, out toEventNumber) && int.TryParse(this.txtFromEventNumber.Text, out fromEventNumber) && toEventNumber < fromEventNumber)
                {
                    VAMessageBox.Show(this._Device.ResourceProvider, string.Format(ResourceProviderDictionary.StringItems.res_EventNumberValidationMessage.ToString(), new object[0]), ResourceProviderDictionary.StringItems.res_ApplicationTitle.ToString(), MessageIcon.InformationIcon, true);
                    isValid = false;
                }
            }
            return isValid;
        }
    }
}

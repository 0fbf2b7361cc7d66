/*
 * Shows a modal dialog that lets the user filter history log entries by timestamp range, event ID
 * range and event name, filling its inputs from the log entries and from any earlier filter. The
 * parameterised constructor derives the ranges and the distinct event-name list, applies the
 * previous conditions on top, then blocks in ShowDialog, so the caller reads FilterItemResult and
 * the internal fields only after the constructor returns. Apply validates the inputs, copies them
 * into a new FilterConditions and closes; Close leaves the result false. The select-all box and
 * the per-item handlers keep the category flags and that box in step, and the text handlers keep
 * the ID boxes numeric.
 */
using DPI.Globals;
using DPI.Network;
using DPI.Network.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using PRINENOR.Controls.ViewModels;
using VA.Core.Extensions;
using QuickCharts;
using VALicenseManager.Globals;
using System.Resources;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VA.RTSACP;
using VALicenseManager;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for HistoryLogFilterWindow.xaml
    /// </summary>
    public partial class HistoryLogsFilterWindow : VAWindowControl
    {
        /// <summary>
        /// Assigned only after the inputs are filled in the constructor; its resource provider
        /// supplies the labels and the validation messages.
        /// </summary>
        IDevice _Device;
        /// <summary>
        /// One entry per distinct EventName, namely the first log item seen with that name; the
        /// list box shows these same objects, and their IsSelected flags carry the user's choice.
        /// </summary>
        internal ObservableCollection<HistoryLogInfo> EventNameCatagories;
        /// <summary>
        /// Becomes true only when Apply passes validation; FilterItemResult reports it.
        /// </summary>
        bool _Result = false;
        /// <summary>
        /// Start as the newest and oldest log timestamps and are overwritten with the picker values
        /// on Apply, so a later Select All resets the pickers to the last applied range.
        /// </summary>
        internal DateTime? MaxDateTime;
        internal DateTime? MinDateTime;
        bool _IsChecked = true;
        /// <summary>
        /// Holds clones of the log items, refilled by Select All and emptied when Select All is
        /// cleared.
        /// </summary>
        internal List<HistoryLogInfo> SelectedHistoryLogList;
        /// <summary>
        /// A new list holding the same item references as the caller's list.
        /// </summary>
        internal List<HistoryLogInfo> AllHistoryLogList;
        /// <summary>
        /// Lowest and highest log IDs, replaced by the parsed text-box values on Apply.
        /// </summary>
        internal int _FromEventID;
        internal int _ToEventID;
        /// <summary>
        /// Null until Apply succeeds; it is the same type the constructor accepts as previous
        /// conditions.
        /// </summary>
        internal FilterConditions ObjFilterConditionSet;
        
        #region Constructor
        /// <summary>
        /// Leaves EventNameCatagories null and does not show the window; the item handlers guard
        /// against that null.
        /// </summary>
        public HistoryLogsFilterWindow()
        {
            InitializeComponent();
            SelectedHistoryLogList = new List<HistoryLogInfo>();
            AllHistoryLogList = new List<HistoryLogInfo>();
        }

        /// <summary>
        /// Returns right after InitializeComponent, without showing the window, when the items or
        /// the device are null; otherwise it blocks in ShowDialog until the window closes.
        /// </summary>
        public HistoryLogsFilterWindow(List<HistoryLogInfo> HistoryLogItems,IDevice device,FilterConditions PreviousFilterConditions)
        {
            InitializeComponent();

            if (HistoryLogItems == null || device == null)
                return;

            EventNameCatagories = new ObservableCollection<HistoryLogInfo>();

            // An empty list skips the range and category setup, leaving the pickers blank and the
            // category list empty; the select-all box then shows checked because zero of zero
            // items are selected.
            if (HistoryLogItems != null && HistoryLogItems.Count > 0)
            {
                MaxDateTime = HistoryLogItems.Select(x => x.EventTimeStamp).Max();
                MinDateTime = HistoryLogItems.Select(x => x.EventTimeStamp).Min();

                this.dtpFromDateTime.CultureInfo = CultureInfo.InvariantCulture;
                this.dtpToDateTime.CultureInfo = CultureInfo.InvariantCulture;

                this.dtpFromDateTime.Value = MinDateTime;
                this.dtpToDateTime.Value = MaxDateTime;

                // For example, IDs 7, 3 and 12 give a From box of 3 and a To box of 12.
                _FromEventID = HistoryLogItems.Select(x => x.ID).Min();
                _ToEventID = HistoryLogItems.Select(x => x.ID).Max();

                this.Txt_FromEventID.Text = Convert.ToString(_FromEventID);
                this.Txt_ToEventID.Text = Convert.ToString(_ToEventID);

                AllHistoryLogList = HistoryLogItems.ToList();

                SelectedHistoryLogList = new List<HistoryLogInfo>();
                foreach (var HistoryLog in AllHistoryLogList)
                {
                    // Each entry is a Clone of the matching item, not the item itself.
                    SelectedHistoryLogList.Add((HistoryLogInfo)HistoryLog.Clone());
                }

                // Keeps the first item for each EventName, so names A, B, A yield two categories;
                // IsSelected is set on the caller's own item object.
                EventNameCatagories = new ObservableCollection<HistoryLogInfo>();
                foreach (var item in HistoryLogItems)
                {
                    if (EventNameCatagories.Where(HL => HL.EventName == item.EventName).FirstOrDefault() == null)
                    {
                        item.IsSelected = true;
                        EventNameCatagories.Add(item);
                    }
                }
            }
            // Previous conditions override the defaults derived above; a null date falls back to
            // the log range, and an ID of 0 counts as unset, so that box keeps the log's minimum
            // or maximum.
            if (PreviousFilterConditions != null)
            {
                if (PreviousFilterConditions.FromDateTime  != null)
                {
                    if (PreviousFilterConditions.FromDateTime.Value != null)
                    {
                        this.dtpFromDateTime.Value = PreviousFilterConditions.FromDateTime; 
                    }
                }
                else
                {
                    if (MinDateTime != null)
                    {
                        this.dtpFromDateTime.Value = MinDateTime; 
                    }
                }
                if (PreviousFilterConditions.ToDateTime != null)
                {
                    if (PreviousFilterConditions.ToDateTime.Value != null)
                    {
                        this.dtpToDateTime.Value = PreviousFilterConditions.ToDateTime; 
                    }
                }
                else
                {
                    if (MaxDateTime != null)
                    {
                        this.dtpToDateTime.Value = MaxDateTime; 
                    }
                }
                if (PreviousFilterConditions.FromEventID != 0)
                {
                    this.Txt_FromEventID.Text = Convert.ToString(PreviousFilterConditions.FromEventID);
                }
                if (PreviousFilterConditions.ToEventID != 0)
                {
                    this.Txt_ToEventID.Text = Convert.ToString(PreviousFilterConditions.ToEventID);
                }
                // When names were saved, only categories whose name is in that list stay selected;
                // saved names with no matching category have no effect.
                if (PreviousFilterConditions.SelectedEventNames != null)
                {
                    foreach (var item in EventNameCatagories)
                    {
                        if (PreviousFilterConditions.SelectedEventNames.Contains(item.EventName))
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }

                    }

                }
            }
            // Must be assigned before ApplyLables, which returns early on a null device.
            _Device = device;
            ApplyLables();
            // Checked only when every category is selected.
            this.chkSelectAll.IsChecked = (EventNameCatagories.Count == EventNameCatagories.Where(item => item.IsSelected == true).Count());
            // ToList gives the list box a separate list of the same category objects, so later Add
            // or Clear on EventNameCatagories does not change the displayed rows.
            LstBx_EventNames.ItemsSource = EventNameCatagories.ToList();
            //Show Filter Window
            this.ShowDialog();
        }

        /// <summary>
        /// Leaves the texts defined in XAML in place when there is no device or resource provider.
        /// </summary>
        void ApplyLables()
        {
            if (_Device == null || _Device.ResourceProvider == null)
                return;

            this.Title = _Device.ResourceProvider.GetString("res_HistoryLogFilter");
            this.grpEventCategories.Header = _Device.ResourceProvider.GetString("res_EventNames");
            this.btnApply.Content = _Device.ResourceProvider.GetString("res_Apply");
            this.btnClose.Content = _Device.ResourceProvider.GetString("res_Close");
            this.chkSelectAll.Content = _Device.ResourceProvider.GetString("res_SelectAllCategory");
        }
        #endregion

        #region Public
        /// <summary>
        /// True only after a successful Apply; false after Close or any other way of closing the
        /// window.
        /// </summary>
        public bool FilterItemResult()
        {
            return _Result;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// When validation fails the window stays open so the user can correct the inputs;
        /// ValidateFilters has already shown the message.
        /// </summary>
        void OnApplyClick(object sender, RoutedEventArgs e)
        {
            if (ValidateFilters())
            {
                SetFilterCriteriaVariables();
                _Result = true;
            }
            else
            {
                return;
            }
            this.Close();
        }

        /// <summary>
        /// Builds a fresh FilterConditions from the current state of the controls, replacing any
        /// earlier set.
        /// </summary>
        void SetFilterCriteriaVariables()
        {
            ObjFilterConditionSet = new FilterConditions();
            ObjFilterConditionSet.SelectedEventNames = new List<String>();
            // Collects the names of the selected categories, in category order.
            foreach (var item in EventNameCatagories)
            {
                if (item.IsSelected == true)
                {
                    ObjFilterConditionSet.SelectedEventNames.Add(item.EventName);
                }
            }
            // The picker values also overwrite MaxDateTime and MinDateTime, which Select All uses
            // when it resets the pickers.
            if (dtpFromDateTime.Value != null)
            {
                MaxDateTime = ObjFilterConditionSet.ToDateTime = dtpToDateTime.Value;
            }
            if (dtpToDateTime.Value != null)
            {
                MinDateTime = ObjFilterConditionSet.FromDateTime = dtpFromDateTime.Value;
            }
            // Text that fails to parse, such as a number above int.MaxValue, leaves both the ID
            // field and the condition's ID unassigned here.
            if (!string.IsNullOrEmpty(Txt_FromEventID.Text))
            {
                int Result=0;
                if (int.TryParse(Txt_FromEventID.Text, out Result))
                {
                    _FromEventID = ObjFilterConditionSet.FromEventID = Result;
                }
            }
            if (!string.IsNullOrEmpty(Txt_ToEventID.Text))
            {
                int Result = 0;
                if (int.TryParse(Txt_ToEventID.Text, out Result))
                {
                    _ToEventID = ObjFilterConditionSet.ToEventID = Result;
                }
            }
        }
        /// <summary>
        /// Closing this way makes FilterItemResult report false and leaves ObjFilterConditionSet
        /// unchanged.
        /// </summary>
        void OnCloseClick(object sender, RoutedEventArgs e)
        {
            _Result = false;
            this.Close();
        }

        /// <summary>
        /// Checking resets the dates to the stored range, or to DateTime.MinValue or MaxValue as
        /// text when there is none, and refills the selected log list with clones; unchecking
        /// deselects every category and empties that list.
        /// </summary>
        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            CheckBox SelectAllCatagories = sender as CheckBox;
            if (SelectAllCatagories.IsChecked == true)
            {
                EventNameCatagories.ToList().ForEach(EI => { EI.IsSelected = true; });
                chkSelectAll.IsChecked = true;
                _IsChecked = true;
                btnApply.IsEnabled = true;
                if (MinDateTime != null)
                {
                    dtpFromDateTime.Value = MinDateTime;
                }
                else
                    dtpFromDateTime.Text = DateTime.MinValue.ToString();
                if (MaxDateTime != null)
                {
                    dtpToDateTime.Value = MaxDateTime;
                }
                else
                    dtpToDateTime.Text = DateTime.MaxValue.ToString();

                SelectedHistoryLogList = new List<HistoryLogInfo>();
                if (AllHistoryLogList != null && AllHistoryLogList.Count > 0)
                {
                    AllHistoryLogList.ForEach(item =>
                    {
                        SelectedHistoryLogList.Add((HistoryLogInfo)item.Clone());
                    });
                }
            }
            else if (SelectAllCatagories.IsChecked == false)
            {
                if (_IsChecked == false)
                {
                    return;
                }
                EventNameCatagories.ToList().ForEach(EI => { EI.IsSelected = false; });
                chkSelectAll.IsChecked = false;
                SelectedHistoryLogList.Clear();
            }
        }
        /// <summary>
        /// Recomputes the select-all state from the categories' IsSelected flags, so the box is
        /// checked only when every category is selected.
        /// </summary>
        private void OnItemChecked(object sender, RoutedEventArgs e)
        {
            if (EventNameCatagories != null)
            {
                if ((EventNameCatagories.Where(EI => EI.IsSelected == true).Count()) == EventNameCatagories.Count)
                {
                    chkSelectAll.IsChecked = true;
                }
                else
                {
                    chkSelectAll.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// Uses the same test as OnItemChecked, so the box follows the flags whichever way an item
        /// changed.
        /// </summary>
        private void OnItemUnchecked(object sender, RoutedEventArgs e)
        {
            if (EventNameCatagories != null)
            {
                if ((EventNameCatagories.Where(EI => EI.IsSelected == true).Count()) == EventNameCatagories.Count)
                {
                    chkSelectAll.IsChecked = true;
                }
                else
                {
                    chkSelectAll.IsChecked = false;
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// On explicit disposal, releases the category list, the device reference and the window
        /// resources before the base class disposes.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (EventNameCatagories != null)
                {
                    EventNameCatagories.Clear();
                    EventNameCatagories = null;
                }
                _Device = null;
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        #endregion

        #region Date Validation
        /// <summary>
        /// Rejects typed input that contains anything other than digits or control characters,
        /// which keeps the ID boxes numeric.
        /// </summary>
        private void textBoxValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !TextBoxTextAllowed(e.Text);
        }

        /// <summary>
        /// Pasted strings get the same check, and pasting non-text data is always cancelled.
        /// </summary>
        private void textBoxValue_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!TextBoxTextAllowed(text)) e.CancelCommand();
            }
            else e.CancelCommand();
        }

        /// <summary>
        /// An empty string passes, because TrueForAll over no characters is true; "42" is allowed
        /// and "-5" is rejected, so negative IDs cannot be typed.
        /// </summary>
        private bool TextBoxTextAllowed(String Text2)
        {
            return Array.TrueForAll(Text2.ToCharArray(),
                delegate(char c) { return Char.IsDigit(c) || Char.IsControl(c); });
        }
        /// <summary>
        /// Checks run in order and stop at the first failure; each failure passes a resource key
        /// and the device's resource provider to VAMessageBox.
        /// </summary>
        private bool ValidateFilters()
        {
            if (string.IsNullOrEmpty(Txt_ToEventID.Text) || string.IsNullOrEmpty(Txt_FromEventID.Text) || string.IsNullOrEmpty(this.dtpFromDateTime.Text) || string.IsNullOrEmpty(this.dtpToDateTime.Text))
            {
                VAMessageBox.Show(_Device.ResourceProvider, string.Format("res_EventFilterFieldsEmpty"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return false;
            }
            int ToEventID = 0, FromEventID = 0;
            // The order is compared only when both texts parse; From 50 and To 10 fail, while From
            // 10 and To 10 pass.
            if (int.TryParse(Txt_ToEventID.Text,out ToEventID) && int.TryParse(Txt_FromEventID.Text, out FromEventID) && ToEventID < FromEventID)
            {
                VAMessageBox.Show(_Device.ResourceProvider, string.Format("res_EventNumberValidationMessage"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return false;
            }

            // Convert.ToDateTime turns a null picker value into DateTime.MinValue; equal dates
            // pass the check.
            DateTime FromDate = Convert.ToDateTime(dtpFromDateTime.Value);
            DateTime ToDate = Convert.ToDateTime(dtpToDateTime.Value);
            if (FromDate > ToDate)
            {
                VAMessageBox.Show(_Device.ResourceProvider, string.Format("res_EventDateValidationMessage"), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return false;
            }
            return true;
        }
        #endregion
    }
}

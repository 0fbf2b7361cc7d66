/*
 * Binds a check box to a data item obtained from a CheckBoxDefinition and keeps the two in step.
 * Initialize applies the definition's label, width, margin, enabled and visible settings, then
 * subscribes to the item's PropertyChanged and to the resource provider's LanguageChanged. Dispose
 * removes both subscriptions. Item changes are queued onto the dispatcher before the check box is
 * touched, while the public setters act only when already called on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using DPI;
using DPI.Common;
using DPI.Data;

namespace PRINENOR.Controls
{
    public partial class VACheckBoxControl
    {
        #region Public Methods

        /// <summary>
        /// Writes one value to the check box, the item's Checked and its Value together; when
        /// called from a non-dispatcher thread it silently does nothing.
        /// </summary>
        public void SetDataItemChecked(bool value)
        {
            if (Dispatcher.CheckAccess()) {
                chkControl.IsChecked = value;
                DataItem.Checked = value;
                DataItem.Value = value;
            }
        }

        /// <summary>
        /// Same thread rule as SetDataItemChecked: off the dispatcher thread the call is ignored
        /// without error.
        /// </summary>
        public void SetDataItemEnabled(bool value)
        {
            if (Dispatcher.CheckAccess()) {
                chkControl.IsEnabled = value;
                DataItem.Enabled = value;
            }
        }
        #endregion

        #region Event Handlers

        public override void Initialize()
        {
            try {
                // Any other definition type returns here, leaving DataItem unset, no handlers
                // attached and no DataContext.
                if (!(Definition is CheckBoxDefinition cDefinition)) {
                    return;
                }
                DataItem = Controller.GetOrCreateBindableDataItem(cDefinition.DataItem);
                chkControl.Content = Device.ResourceProvider.GetString(cDefinition.Label);

                if (cDefinition.IsDefault) {
                    chkControl.IsChecked = true;
                }
                if (cDefinition.Width != -1) {
                    Width = cDefinition.Width;
                }
                if (!string.IsNullOrWhiteSpace(cDefinition.Margin)) {
                    // Expects four comma-separated numbers for left, top, right and bottom, so
                    // "5,0,5,0" gives Thickness(5,0,5,0). With fewer than four parts, indexing
                    // throws and the catch below logs it, skipping every step after this one.
                    var margin = cDefinition.Margin.Split(new[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
                    Margin = new Thickness(Convert.ToDouble(margin[0]), Convert.ToDouble(margin[1]),
                        Convert.ToDouble(margin[2]), Convert.ToDouble(margin[3]));
                }
                // The outer IsEnabled stays false here, and WPF keeps children of a disabled
                // element disabled, so the check box stays unusable even though the next line
                // reassigns its own flag from the definition.
                if (!string.IsNullOrWhiteSpace(cDefinition.IncludeIf) &&
                    !Device.IsFeatureSetMatch(cDefinition.IncludeIf)) {
                    IsEnabled = false;
                    chkControl.IsEnabled = false;
                }
                chkControl.IsEnabled = cDefinition.Enabled;
                chkControl.Visibility = cDefinition.Visible ? Visibility.Visible : Visibility.Collapsed;

                if (DataItem != null) {
                    DataItem.PropertyChanged += OnDataItemPropertyChanged;
                }
                Device.ResourceProvider.LanguageChanged += OnLanguageChanged;
                // Bindings in the XAML resolve against the data item, not against the control.
                DataContext = DataItem;
            } catch (Exception exception) {
                // The log source is built as assembly name, class and method, joined with dots.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    "Exception raised:" + exception.Message, exception);
            }
        }

        /// <summary>
        /// Only defers to the base; label text is refreshed separately through OnLanguageChanged.
        /// </summary>
        public override void OnCultureChanged(string culture)
        {
            base.OnCultureChanged(culture);
        }

        private void OnLanguageChanged(string culture)
        {
            // The culture argument is not used: the provider already holds the new language when
            // it raises this event.
            chkControl.Content = Device.ResourceProvider.GetString(Definition.Label);
        }

        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try {
                // PropertyChanged may be raised on any thread, so the work is queued
                // asynchronously on the control's dispatcher and this handler returns without
                // waiting.
                Dispatcher.BeginInvoke(new PropertyChangedEventHandler(OnProcessPropertyChanged), sender, e);
            } catch (Exception exception) {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    "Exception captured in dataItem property changed event", exception);
            }
        }

        private void OnProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try {
                var unPackedData = sender as DataItem;

                if (unPackedData == null) {
                    return;
                }
                // A null Value stops processing here, so an IsHot change is also ignored while
                // Value is null.
                if (unPackedData.Value == null) {
                    return;
                }
                if (e.PropertyName.Equals("Value") && unPackedData.Value != null && chkControl != null) {
                    // Convert.ToBoolean maps "True"/"False" strings and nonzero/zero numbers; any
                    // other string throws and is logged by the catch below.
                    unPackedData.Checked = Convert.ToBoolean(unPackedData.Value);
                    chkControl.IsChecked = unPackedData.Checked;
                }

                // An IsHot notification re-reads the item's Visible flag into the control's
                // Visible.
                if (e.PropertyName.Equals("IsHot")) {
                    Visible = unPackedData.Visible;
                }
            } catch (Exception exception) {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name,
                    "Exception raised:" + exception.Message, exception);
            }
        }
        #endregion

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable) {
                if (DataItem != null) {
                    // Detaching before disposing keeps a late notification from reaching this
                    // handler through a disposed item.
                    DataItem.PropertyChanged -= OnDataItemPropertyChanged;
                    DataItem.Dispose();
                }
                if (Device != null && Device.ResourceProvider != null) {
                    Device.ResourceProvider.LanguageChanged -= OnLanguageChanged;
                }
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}

/*
 * A WPF data control that pairs a label and a dataset combo box with a Go button. It keeps the
 * combo selection in step with a bound DataItem and runs a configured action when Go is clicked.
 * Initialize applies settings from the definition (background, widths, margin and label
 * visibility), makes the control its own DataContext and subscribes to the DataItem's property
 * changes. Those changes are queued onto the UI dispatcher and then mapped to the matching
 * EnumItem in the combo's list. Dispose removes that subscription and disposes the DataItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Reflection;
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.Configuration;
using DPI.Util;
using System.ComponentModel;
using DPI.Client;
using System.Threading;
using DPI.Enums;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VASelectWriteControl.xaml
    /// </summary>
    public partial class VASelectWriteControl : DataControl
    {
        #region Constructors

        /// <summary>
        /// InitializeComponent creates cmbDatasetValue, txtLabel and btnGo from the XAML, so every
        /// other member that touches them depends on it having run.
        /// </summary>
        public VASelectWriteControl()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Maps straight onto WPF IsEnabled, which also disables the child combo box and button.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return this.IsEnabled;
            }
            set
            {
                this.IsEnabled = value;
            }
        }

        /// <summary>
        /// Returns whatever the combo currently holds, which is null when nothing is selected;
        /// after UpdateValue it is the EnumItem whose Value text matches DataItem.UserValue.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return this.cmbDatasetValue.SelectedItem;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Chooses the definition class from ControlType: Line gives LineTextDefinition, Wave gives
        /// WaveTextDefinition, Write gives TextDefinition. Any other style returns null and copies
        /// nothing.
        /// </summary>
        public override ControlDefinition CreateControlDefinition()
        {
            ControlDefinition definitionItem = null;
            switch (this.ControlType)
            {
                case ControlStyle.Line:
                    definitionItem = new LineTextDefinition();
                    break;
                case ControlStyle.Wave:
                    definitionItem = new WaveTextDefinition();
                    break;
                case ControlStyle.Write:
                    definitionItem = new TextDefinition();
                    break;
                default:
                    break;
            }
            if (definitionItem != null)
            {
                definitionItem.Name = this.ControlName;
                definitionItem.Label = this.ControlLabel;
                definitionItem.Enabled = this.Enabled;
                definitionItem.Visible = this.Visible;
                definitionItem.IncludeIf = this.IncludeIf;
            }
            return definitionItem;
        }

        /// <summary>
        /// Acts only when Definition is a TextDefinition. Type is lower-cased first, so "LineLabel"
        /// and "linelabel" both match; unknown types leave the label visibility as set in XAML.
        /// </summary>
        protected override void ApplyControlState()
        {
            TextDefinition Definition = this.Definition as TextDefinition;
            if (Definition == null) return;
            
            if (!string.IsNullOrEmpty(this.Definition.Type))
            {
                switch (this.Definition.Type.ToLower())
                {
                    case "enumlabel":
                        this.txtLabel.Visibility = Visibility.Visible;
                        break;
                    case "linelabel":
                        this.txtLabel.Visibility = Visibility.Visible;
                        this.cmbDatasetValue.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        break ;
                }
            }
        }

        /// <summary>
        /// The base initialization and converter setup run before the DataItem check, so they run
        /// even for an unbound control; without a DataItem no styling or subscription happens.
        /// Exceptions are logged and not rethrown, so a bad setting leaves every step after it
        /// unapplied.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                base.Initialize();
                base.InitializeConverter();

                if (this.DataItem == null) return;
                if (!string.IsNullOrEmpty(this.Definition.Background))
                {
                    // Background is text parsed by BrushConverter, for example "Red" or
                    // "#FF00FF00"; text it cannot parse throws, and the catch block skips the rest
                    // of setup.
                    BrushConverter converter = new BrushConverter();
                    Brush brush = (Brush)converter.ConvertFrom(this.Definition.Background);
                    this.cmbDatasetValue.Background = brush;
                }

                // -1 means "not configured", so the width from the XAML is kept.
                if (this.Definition.Width != -1)
                {
                    cmbDatasetValue.Width = this.Definition.Width;
                }
                if (this.Definition.LabelWidth != -1)
                {
                    this.txtLabel.Width = this.Definition.LabelWidth;
                }
                if (!string.IsNullOrWhiteSpace(this.Definition.Margin))
                {
                    // Margin must hold four comma-separated numbers in left, top, right, bottom
                    // order; "5,0,5,0" gives Thickness(5,0,5,0). Fewer than four parts throw and
                    // are caught below.
                    string[] margin = this.Definition.Margin.Split(',');
                    this.Margin = new Thickness(Convert.ToDouble(margin[0]), Convert.ToDouble(margin[1]), Convert.ToDouble(margin[2]), Convert.ToDouble(margin[3]));
                }

                this.ApplyControlState();
                // The XAML bindings resolve against this control's own properties, such as
                // SelectedItem.
                this.DataContext = this;
                if (this.DataItem != null)
                {
                    // The same handler is removed in Dispose; without that removal the DataItem
                    // would keep this control reachable.
                    this.DataItem.PropertyChanged += new PropertyChangedEventHandler(OnDataItemPropertyChanged);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,Assembly.GetExecutingAssembly().GetName().Name + "."
                            + MethodInfo.GetCurrentMethod().DeclaringType.Name + "."
                            + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        public override void Close()
        {
            base.Close();
        }

        public override void SetStatus(IOStatus status)
        {
            base.SetStatus(status);
        }

        /// <summary>
        /// Walks up the Parent chain and returns the name of the first ancestor that is a
        /// TabItemDefinition; it returns an empty string when the chain ends without one. For
        /// example, Text → Group → TabItem "Setup" yields "Setup".
        /// </summary>
        private string GetWidgetName(IConfigurationElement Definition)
        {
            if (Definition == null)
            {
                return string.Empty;
            }
            else if (Definition.Parent is TabItemDefinition)
            {
                return Definition.Parent.Name;
            }

            // rekursiver Aufruf des Hilfsfunktion, falls die direkte Elternelement keine Widget ist
            return GetWidgetName(Definition.Parent);
        }

        /// <summary>
        /// After the base labels, the Go button's caption is reloaded from the "res_Go" resource.
        /// </summary>
        protected override void ApplyLabels()
        {
            base.ApplyLabels();
            this.btnGo.Content = Device.ResourceProvider.GetString("res_Go");
        }

        /// <summary>
        /// Calls ApplyLabels again so that the Go caption follows the new culture.
        /// </summary>
        public override void OnCultureChanged(string culture)
        {
            base.OnCultureChanged(culture);
            ApplyLabels();
        }

        /// <summary>
        /// BeginInvoke only queues the work, so this handler returns before the selection changes;
        /// sender and args are passed through unchanged.
        /// </summary>
        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // DataItem on property changed are not called on UI thread. 
                // Throws invalidoperationexception & UI elements will not get updated. 
                Application.Current.Dispatcher.BeginInvoke(new PropertyChangedEventHandler(OnProcessPropertyChanged), new object[] { sender, e });
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,Assembly.GetExecutingAssembly().GetName().Name + "."
                            + MethodInfo.GetCurrentMethod().DeclaringType.Name + "."
                            + MethodInfo.GetCurrentMethod().Name, "Exception captured while dataitem property changed in ReadWriteRangeControl", ex);
            }
        }

        /// <summary>
        /// Ignores senders that are not DataItems and combos whose ItemsSource is not an
        /// ObservableCollectionEx&lt;EnumItem&gt;. Only "DeviceValue" and "Value" changes trigger
        /// an update, and the update reads this.DataItem, not sender.
        /// </summary>
        private void OnProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DataItem))
            {
                return;
            }
            ObservableCollectionEx<EnumItem> enumeration = null;
            enumeration = this.cmbDatasetValue.ItemsSource as ObservableCollectionEx<EnumItem>;
            if (enumeration == null)
            {
                return;
            }
            if (e.PropertyName.Equals("DeviceValue") || e.PropertyName.Equals("Value"))
            {
                UpdateValue(this.DataItem, enumeration);
            }
        }

        /// <summary>
        /// Values are matched as strings, so UserValue 3 matches an item whose Value is "3". The
        /// first branch covers the case where no EnumItem is selected yet or OldValue is null. The
        /// second branch runs only when UserValue and OldValue differ; for example, UserValue 3 and
        /// OldValue 2 over items 1, 2 and 3 select item 3. If no item matches, the current
        /// selection stays.
        /// </summary>
        private void UpdateValue(DataItem dataItem, ObservableCollectionEx<EnumItem> enumeration)
        {
            try
            {
                if (dataItem == null) return;
                if (!(this.cmbDatasetValue.SelectedItem is EnumItem) || dataItem.OldValue == null)
                {
                    if (dataItem.UserValue != null)
                    {
                        EnumItem item = enumeration.ToList().Where<EnumItem>(delegate(EnumItem EI) { return EI.Value.ToString() == dataItem.UserValue.ToString(); }).FirstOrDefault();
                        if (item == null)
                        {
                            return;
                        }
                        this.cmbDatasetValue.SelectedItem = item;
                    }
                }
                else if ((dataItem.UserValue != null) && (dataItem.OldValue != null) && !dataItem.UserValue.ToString().Equals(dataItem.OldValue.ToString()))
                {
                    EnumItem changedItem = enumeration.ToList().Where<EnumItem>(delegate(EnumItem EI) { return EI.Value.ToString() == dataItem.UserValue.ToString(); }).FirstOrDefault();
                    if (changedItem == null)
                    {
                        return;
                    }
                    this.cmbDatasetValue.SelectedItem = changedItem;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,Assembly.GetExecutingAssembly().GetName().Name + "."
                            + MethodInfo.GetCurrentMethod().DeclaringType.Name + "."
                            + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Does nothing unless the definition is a LineSelectDefinition and both Device and
        /// Controller exist. An abnormal communication status or data monitoring being off shows
        /// the "res_NotMonitor" message instead. When an item is selected, the case-sensitive
        /// ActionType picks the action: "UseCase" launches Action, while "Event" and "Operation"
        /// pass the whole definition to the controller. Any other type does nothing.
        /// </summary>
        private void OnGoClick(object sender, RoutedEventArgs e)
        {
            // Get LineSelectDefinition
            LineSelectDefinition lineSelectDefinition = this.Definition as LineSelectDefinition;
            if (lineSelectDefinition == null || this.Device == null || this.Controller == null)
            {
                return;
            }
            if (this.Device.DataSource.GetCommunicationStatus() != CommunicationStatus.Normal || !(this.Device as DeviceUI).IsDataMonitoring)
            {
                VAMessageBox.Show(Device.ResourceProvider, "res_NotMonitor", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }
            else
            {
                if (this.cmbDatasetValue.SelectedItem != null)
                {
                    if (!string.IsNullOrEmpty(((ControlDefinition)lineSelectDefinition).ActionType) && ((ControlDefinition)lineSelectDefinition).ActionType.Equals("UseCase"))
                    {
                        this.Device.LaunchUseCase(((ControlDefinition)lineSelectDefinition).Action);
                    }
                    else if ("Event".Equals(((ControlDefinition)lineSelectDefinition).ActionType))
                    {
                        this.Controller.ExecuteEvent(lineSelectDefinition);
                    }
                    else if ("Operation".Equals(((ControlDefinition)lineSelectDefinition).ActionType))
                    {
                        this.Controller.ExecuteOperation(lineSelectDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// With isDisposable true, the DataItem is disposed as well as unsubscribed, so it must not
        /// be shared with anything that outlives this control.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            #region Dispose Managed Resources

            if (isDisposable)
            {
                // Dispose Data Item handlers and related objects
                if (this.DataItem != null)
                {                    
                    this.DataItem.PropertyChanged -= new PropertyChangedEventHandler(OnDataItemPropertyChanged);
                    this.DataItem.Dispose();
                }
               
                // Dispose Control's event handlers
                this.btnGo.Click -= new RoutedEventHandler(OnGoClick);

                // Resource Dictionary
                this.Resources.Clear();
            }

            #endregion

            // The base is called for both values of isDisposable, after this control's own
            // cleanup.
            base.Dispose(isDisposable);
        }
        #endregion
    }
}

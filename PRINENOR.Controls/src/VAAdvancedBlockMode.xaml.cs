/*
 * Shows and edits a block's mode parameters as a WPF data control. Initialize reads an
 * AdvancedBlockDefinition, applies its margin and visibility flags, and asks the Controller by
 * name for up to five data items: target, normal, actual, permitted and found-target. Each item's
 * PropertyChanged handler reacts only to Value or DeviceValue, re-queues itself onto the UI thread
 * when needed, and updates a bound text property, a combo selection or a background colour. The
 * found-target text is captured from the first device value and then kept, and the target and
 * actual handlers compare against it when choosing colours. Picks in the target combo are written
 * back through SetUserValue, and the command button runs the definition's action. Dispose detaches
 * the PropertyChanged handlers and disposes the items.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.Controls;
using VA.Core;
using VA.Core.Utils;
using DPI.Data;
using DPI.Common.Validation;
using DPI.SerialMaster.Client;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAAdvancedBlockMode.xaml
    /// </summary>
    public partial class VAAdvancedBlockMode : DataControl
    {
        #region Data Members

        
        /// <summary>
        /// Each field holds the item that Controller.GetOrCreateBindableDataItem returned for the
        /// matching name in the definition. It stays null when that name is empty or Controller is
        /// null, and Dispose sets it back to null.
        /// </summary>
        private DataItem _NormalModeDataItem = null;
        private DataItem _ActualModeDataItem = null;
        private DataItem _PermitedModeDataItem = null;
        private DataItem _TargetModeDataItem = null;
        private DataItem _FoundTargetModeDataItem = null;
       
        /// <summary>
        /// The handlers fill these texts on the UI thread. _FoundTargetMode stays null until the
        /// found-target item first reports a value, and the target and actual handlers compare
        /// against it.
        /// </summary>
        private string _NormalMode = null;
        private string _ActualMode = null;
        private string _PermitedMode = null;
        private string _TargetMode = null;
        private string _FoundTargetMode = null;
        /// <summary>
        /// Before Initialize runs, the block button is Hidden, so it still takes layout space. The
        /// header template is Collapsed, so it takes none.
        /// </summary>
        private Visibility _BlockVisibility = Visibility.Hidden;
        private Visibility _TemplateVisibility = Visibility.Collapsed;
        /// <summary>
        /// Assigned from the target item's Enumeration on each of its value changes and disposed in
        /// Dispose.
        /// </summary>
        private Enumeration _TargetModeEnumeration = null;
        /// <summary>
        /// Within this class these public fields are read and written only through the
        /// TargetModeEnumDataValue and PermittedEnumDataValue accessors.
        /// </summary>
        public EnumItem _TargetModeEnumDataValue = null;
        public EnumItem _PermittedEnumDataValue = null;

        #endregion

        #region Properties
        /// <summary>
        /// Defines the Normal Mode Dataitem
        /// </summary>
        public DataItem NormalModeDataItem
        {
            get { return this._NormalModeDataItem; }
            // The setter is protected, so only this control or a subclass replaces the item. It
            // raises the change notification on every assignment, even when the reference is
            // unchanged, so bindings reread it.
            protected set {
                this._NormalModeDataItem = value;
                OnPropertyChanged("NormalModeDataItem");
            }
        }

        /// <summary>
        /// Defines the Actual Mode Dataitem
        /// </summary>
        public DataItem ActualModeDataItem
        {
            get { return this._ActualModeDataItem; }
            protected set
            {
                this._ActualModeDataItem = value;
                OnPropertyChanged("ActualModeDataItem");
            }
        }

        /// <summary>
        /// Defines the Permited Mode Dataitem
        /// </summary>
        public DataItem PermitedModeDataItem
        {
            get { return this._PermitedModeDataItem; }
            protected set
            {
                this._PermitedModeDataItem = value;
                OnPropertyChanged("PermitedModeDataItem");
            }
        }


        /// <summary>
        /// Defines the Target Mode DataItem
        /// </summary>
        public DataItem TargetModeDataItem
        {
            get { return this._TargetModeDataItem; }
            protected set
            {
                this._TargetModeDataItem = value;
                OnPropertyChanged("TargetModeDataItem");
            }
        }

        /// <summary>
        /// Defines the Found Target Mode Dataitem
        /// </summary>
        public DataItem FoundTargetModeDataItem
        {
            get { return this._FoundTargetModeDataItem; }
            protected set
            {
                this._FoundTargetModeDataItem = value;
                OnPropertyChanged("FoundTargetModeDataItem");
            }
        }

        /// <summary>
        /// Defines the function string for normal MODE
        /// </summary>
        public string NormalMode
        {
            get { return this._NormalMode; }
            protected set
            {
                this._NormalMode = value;
                OnPropertyChanged("NormalMode");
            }
        }

        /// <summary>
        /// Defines the function string for ActualMode
        /// </summary>
        public string ActualMode
        {
            get { return this._ActualMode; }
            protected set
            {
                this._ActualMode = value;
                OnPropertyChanged("ActualMode");
            }
        }

        /// <summary>
        /// Defines the function string for Permitted
        /// </summary>
        public string PermitedMode
        {
            get { return this._PermitedMode; }
            protected set
            {
                this._PermitedMode = value;
                OnPropertyChanged("PermitedMode");
            }
        }

        /// <summary>
        /// Defines the function string for Target Mode
        /// </summary>
        public string TargetMode
        {
            get { return this._TargetMode; }
            protected set
            {
                this._TargetMode = value;
                OnPropertyChanged("TargetMode");
            }
        }

        /// <summary>
        /// defines the function string for Found Target Mode
        /// </summary>
        public string FoundTargetMode
        {
            get { return this._FoundTargetMode; }
            protected set
            {
                this._FoundTargetMode = value;
                OnPropertyChanged("FoundTargetMode");
            }
        }

        /// <summary>
        /// defines the Visibility of Block
        /// </summary>
        public Visibility BlockVisibility
        {
            get { return this._BlockVisibility; }
            // Initialize sets this from the definition's IsContainsBlockButton flag, but callers
            // may also set it directly.
            set
            {
                _BlockVisibility = value;
                OnPropertyChanged("BlockVisibility");
            }
        }

        /// <summary>
        /// defines the Visibility of Template
        /// </summary>
        public Visibility TemplateVisibility
        {
            get { return this._TemplateVisibility; }
            // Initialize sets this from IsHeaderVisibility. Visible shows the header, and
            // otherwise it is Collapsed with no space kept.
            set
            {
                _TemplateVisibility = value;
                OnPropertyChanged("TemplateVisibility");
            }
        }

        /// <summary>
        /// defines the Targetmode enumeration
        /// </summary>
        public Enumeration TargetModeEnumeration
        {
            get { return this._TargetModeEnumeration; }
            // Exposed so the XAML can bind to the target item's enumeration. It is replaced with a
            // fresh reference on each target value change.
            protected set
            {
                _TargetModeEnumeration = value;
                OnPropertyChanged("TargetModeEnumeration");
            }
        }

        /// <summary>
        /// for setting the target Mode
        /// </summary>
        public EnumItem TargetModeEnumDataValue
        {
            get { return this._TargetModeEnumDataValue; }

            set
            {
                _TargetModeEnumDataValue = value;
                OnPropertyChanged("TargetModeEnumDataValue");
            }

        }

        public EnumItem PermittedEnumDataValue
        {
            get { return this._PermittedEnumDataValue; }

            set
            {
                _PermittedEnumDataValue = value;
                OnPropertyChanged("PermittedEnumDataValue");
            }

        }

        /// <summary>
        /// Combo box Source Mode
        /// </summary>
        public object TargetModeSelectedItem
        {
            // There is no backing field and no change notification; the property passes straight
            // through to cmbTargetMode. OnSelectionChanged reads it, and
            // OnTargetModeDataItemUserChangedDataItem writes it.
            get { return this.cmbTargetMode.SelectedItem; }
            set { this.cmbTargetMode.SelectedItem = value; }
        }
        #endregion

        #region Constructors

        public VAAdvancedBlockMode()
        {

            // Creates the XAML-named elements (cmbTargetMode, cmbDatasetValue, bdAsfound,
            // bdActualval) that the Set methods and handlers below use.
            this.InitializeComponent();

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initialize the Mode 
        /// </summary>
        public override void Initialize()
        {
            // Base initialization runs first. Everything below reads Definition, DataItem and
            // Controller as they stand afterwards.
            base.Initialize();
            if (Definition == null)
            {
                Log.Debug("VAAdvancedBlockMode::Initialize:failed to load defination.Defination is null");
                return;
            }

            if (!string.IsNullOrWhiteSpace(Definition.Margin))
            {
                string[] margin = Definition.Margin.Split(',');
                this.Margin = new Thickness(Convert.ToDouble(margin[0]), Convert.ToDouble(margin[1]), Convert.ToDouble(margin[2]), Convert.ToDouble(margin[3]));
            }

            // The control's own DataItem must exist even though the mode items are resolved by
            // name. Without it nothing below runs, and DataContext is not set to this control.
            if (DataItem == null)
                return;

            // A definition of any other type ends initialization here, after the margin has
            // already been applied.
            AdvancedBlockDefinition blockScaling = Definition as AdvancedBlockDefinition;

            if (blockScaling == null)
                return;

            BlockVisibility = blockScaling.IsContainsBlockButton ? Visibility.Visible : Visibility.Hidden;

            TemplateVisibility = blockScaling.IsHeaderVisibility ? Visibility.Visible : Visibility.Collapsed;


            // The mode items are wired before DataContext is assigned, so the bindings read the
            // properties as they are set at that point.
            SetModeVariable(blockScaling);

            this.DataContext = this;
        }

        /// <summary>
        /// set the Mode Value variable
        /// </summary>
        /// <param name="advancedBlockDefinition"></param>
        private void SetModeVariable(AdvancedBlockDefinition advancedBlockDefinition)
        {
            // Items are created in the order target, normal, actual, permitted, found-target. A
            // null or empty name leaves that item null with no handler attached, so its text
            // property stays null.
            if (!string.IsNullOrEmpty(advancedBlockDefinition.TargetMode))
            {
                SetTargetModeItem(advancedBlockDefinition.TargetMode);
            }
            if (!string.IsNullOrEmpty(advancedBlockDefinition.NormalMode))
            {
                SetNormalModeItem(advancedBlockDefinition.NormalMode);
            }
            if (!string.IsNullOrEmpty(advancedBlockDefinition.ActualMode))
            {
                SetActualModeItem(advancedBlockDefinition.ActualMode);
            }
            if (!string.IsNullOrEmpty(advancedBlockDefinition.PermitedMode))
            {
                SetPermitedModeItem(advancedBlockDefinition.PermitedMode);
            }
            if (!string.IsNullOrEmpty(advancedBlockDefinition.FoundTargetMode))
            {
                SetFoundTargetModeItem(advancedBlockDefinition.FoundTargetMode);
            }
        }

        /// <summary>
        /// Set the Normal Mode Enum 
        /// </summary>
        /// <param name="normalMode"></param>
        private void SetNormalModeItem(string normalMode)
        {

            // Each Set method repeats this guard. It logs at Info level and returns with the item
            // left null and unsubscribed.
            if (this.Controller == null)
            {
                Log.Info("VAAdvancedBlockMode :: SetNormalModeItem : Controller is Null.");
                return;
            }

            // The handler is attached only when the Controller returns an item. No initial value
            // is read here, so NormalMode stays null until the item first raises a Value or
            // DeviceValue change.
            this.NormalModeDataItem = this.Controller.GetOrCreateBindableDataItem(normalMode);

            if (_NormalModeDataItem != null)
            {
                _NormalModeDataItem.PropertyChanged += this.OnNormalModePropertyChanged;
            }
        }

        /// <summary>
        /// Set the Actual Mode Enum 
        /// </summary>
        /// <param name="actualMode"></param>
        private void SetActualModeItem(string actualMode)
        {

            if (this.Controller == null)
            {
                Log.Info("VAAdvancedBlockMode :: SetNormalModeItem : Controller is Null.");
                return;
            }

            // Handled like the normal item. ActualMode and the bdActualval colour change only when
            // this item raises a change.
            this.ActualModeDataItem = this.Controller.GetOrCreateBindableDataItem(actualMode);

            if (_ActualModeDataItem != null)
            {
                _ActualModeDataItem.PropertyChanged += this.OnActualModePropertyChanged;
            }
        }

        /// <summary>
        /// Set the Permitted Mode Enum 
        /// </summary>
        /// <param name="permitedMode"></param>
        private void SetPermitedModeItem(string permitedMode)
        {
            if (this.Controller == null)
            {
                Log.Info("VAAdvancedBlockMode :: SetNormalModeItem : Controller is Null.");
                return;
            }

            this.PermitedModeDataItem = this.Controller.GetOrCreateBindableDataItem(permitedMode);
            // The multi-select combo is given the permitted item, the definition and the device
            // before any handler is attached to the item.
            cmbDatasetValue.Initialize(PermitedModeDataItem, base.Definition, base.Device);
            

            if (_PermitedModeDataItem != null)
            {
                // PropertyChanged rebuilds the combo's items and selection. UserChangedDataItem
                // only recolours the combo.
                _PermitedModeDataItem.PropertyChanged += OnPermitedModePropertyChanged;
                _PermitedModeDataItem.UserChangedDataItem += OnPermitedModeDataItemUserChangedDataItem;
            }
        }

        /// <summary>
        /// Set the Target Mode Enum 
        /// </summary>
        /// <param name="targetMode"></param>
        private void SetTargetModeItem(string targetMode)
        {

            if (this.Controller == null)
            {
                Log.Info("VAAdvancedBlockMode :: SetNormalModeItem : Controller is Null.");
                return;
            }

            this.TargetModeDataItem = this.Controller.GetOrCreateBindableDataItem(targetMode);
            
            // The target combo is bound to the target item together with the definition and the
            // device.
            cmbTargetMode.Initialize(TargetModeDataItem, base.Definition, base.Device);

            if (this._TargetModeDataItem != null)
            {
                // UserChangedDataItem syncs the combo and may notify the device. PropertyChanged
                // refreshes the enumeration and the as-found colour.
                this._TargetModeDataItem.UserChangedDataItem += OnTargetModeDataItemUserChangedDataItem;
                this._TargetModeDataItem.PropertyChanged += OnTargetModePropertyChanged;
            }
        }

        private void OnTargetModeDataItemUserChangedDataItem(object sender, DataItemEventArgs eventArgs)
        {

           // The selection and EnumText are taken from the control's own DataItem, cast to
           // VAEnumDataItem, and not from the sender.
           this.TargetModeSelectedItem = (this.DataItem as VAEnumDataItem).CurrentEnumDataValue;
            this.EnumText = this.DataItem.GetDeviceEnumText();

            // The dataset change event is sent to the DeviceUI only when its operation has
            // completed and its dataset values are loaded. While either flag is false, a user
            // change raises nothing.
            if (this.Device != null && (this.Device as DeviceUI).IsOperationCompleted && (this.Device as DeviceUI).IsDataSetValueLoaded)
            {
                (this.Device as DeviceUI).UpdateEventChanges(new WidgetInfo() { EventName = "OnDatasetValueChangeEvent" });
            }
        }
        /// <summary>
        /// Set the Found Target Mode Enum 
        /// </summary>
        /// <param name="foundTargetMode"></param>
        private void SetFoundTargetModeItem(string foundTargetMode)
        {

            if (this.Controller == null)
            {
                Log.Info("VAAdvancedBlockMode :: SetNormalModeItem : Controller is Null.");
                return;
            }

            this.FoundTargetModeDataItem = this.Controller.GetOrCreateBindableDataItem(foundTargetMode);

            if (_FoundTargetModeDataItem != null)
            {
                _FoundTargetModeDataItem.PropertyChanged += this.OnFoundTargetModePropertyChanged;
            }
        }
        /// <summary>
        /// OnFoundTargetModePropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFoundTargetModePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any property other than Value and DeviceValue are ignored.
            if (e.PropertyName == "Value" || e.PropertyName == "DeviceValue")
            {
                // The item can raise this event off the UI thread. BeginInvoke queues the same
                // call on the dispatcher, where CheckAccess passes and the UI properties are
                // updated.
                if (this.Dispatcher.CheckAccess())
                {
                    var dataItem = sender as DataItem;
                    FoundTargetMode = (dataItem as VAEnumDataItem).GetDeviceEnumText();

                    if (FoundTargetModeDataItem != null && FoundTargetModeDataItem.DeviceValue != null)
                    {
                        // Once the item has a DeviceValue, the handler detaches itself, so
                        // FoundTargetMode keeps that first device-read text and later changes no
                        // longer update it. If an event arrives while DeviceValue is still null,
                        // the text is updated and the handler stays attached.
                        _FoundTargetModeDataItem.PropertyChanged -= OnFoundTargetModePropertyChanged;
                    }
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() => OnFoundTargetModePropertyChanged(sender, e)));
                }
            }

            
        }
        /// <summary>
        /// OnTargetModePropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTargetModePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value" || e.PropertyName == "DeviceValue")
            {
                if (this.Dispatcher.CheckAccess())
                {
                    var dataItem = sender as DataItem;
                    this.TargetModeEnumeration = (dataItem as VAEnumDataItem).Enumeration;
                    string targetModeText = (dataItem as VAEnumDataItem).GetDeviceEnumText();

                    // Example: found text "A" and target text "B" gives Magenta, and equal texts
                    // give White. A null FoundTargetMode against any non-null target text also
                    // gives Magenta. The colour is only recomputed when the target item changes,
                    // not when FoundTargetMode is later set.
                    bdAsfound.Background = (FoundTargetMode != targetModeText) ? new SolidColorBrush(System.Windows.Media.Colors.Magenta) : new SolidColorBrush(System.Windows.Media.Colors.White);
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() => OnTargetModePropertyChanged(sender, e)));
                }
            }
        }
        /// <summary>
        /// OnPermitedModeDataItemUserChangedDataItem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>

        private void OnPermitedModeDataItemUserChangedDataItem(object sender, DataItemEventArgs eventArgs)
        {
            // Yellow marks a permitted item that is IsHot and has a non-null Value, and White is
            // used otherwise. The same rule is repeated after each rebuild of the selection.
            if (PermitedModeDataItem.IsHot && PermitedModeDataItem.Value != null)
            {
                cmbDatasetValue.Background = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
            }
            else
            {
                cmbDatasetValue.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
            }
        }
        /// <summary>
        /// ///OnPermitedModePropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPermitedModePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value" || e.PropertyName == "DeviceValue")
            {
                if (Dispatcher.CheckAccess())
                {
                    var dataItem = sender as DataItem;
                    // The combo lists the whole enumeration. The selection is then narrowed to the
                    // items whose bit is set in the item's numeric value.
                    cmbDatasetValue.ItemsSource = (dataItem as VAEnumDataItem).Enumeration;
                    ObservableCollection<EnumItem> permittedModes = new ObservableCollection<EnumItem>();
                    foreach (var item in (dataItem as VAEnumDataItem).Enumeration)
                    {
                        long position;
                        // Value is parsed when it is non-null, and otherwise DeviceValue is. The
                        // parse repeats on every iteration with the same result. If the text is
                        // not an integer, the handler returns with ItemsSource already replaced
                        // but SelectedItems and the background unchanged. An empty enumeration
                        // skips the loop and yields an empty selection.
                        if (!((dataItem.Value == null) ? long.TryParse(dataItem.DeviceValue.ToString(), out position) : long.TryParse(dataItem.Value.ToString(), out position)))
                        {
                            return;
                        }
                        // Only the low 32 bits of the value are kept before each bit test.
                        position = 0xFFFFFFFF & position;
                        // 1 << Position is an int shift, so C# uses only the low five bits of
                        // Position; for example, 33 tests bit 1. Example with value 5 (binary
                        // 101): Position 0 gives 5&1=1 and is kept, Position 1 gives 5&2=0 and is
                        // dropped, Position 2 gives 5&4=4 and is kept. For Position 31 the shift
                        // is negative and sign-extends, but the earlier mask leaves only bit 31 to
                        // test.
                        position &= 1 << item.Position;
                       
                        if (position != 0)
                        {
                            permittedModes.Add(item);
                        }
                    }
                    // Each rebuild assigns a new collection rather than editing the previous one.
                    cmbDatasetValue.SelectedItems = permittedModes;
                    if (PermitedModeDataItem.IsHot && PermitedModeDataItem.Value != null)
                    {
                        cmbDatasetValue.Background = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
                    }
                    else
                    {
                        cmbDatasetValue.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
                    }
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() => OnPermitedModePropertyChanged(sender, e)));
                }
            }
        }
        /// <summary>
        /// OnActualModePropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnActualModePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value" || e.PropertyName == "DeviceValue")
            {
                if (this.Dispatcher.CheckAccess())
                {
                    var dataItem = sender as DataItem;
                    ActualMode = (dataItem as VAEnumDataItem).GetDeviceEnumText();
                    
                    // Because && binds tighter than ||, the colour is Red when both items have a
                    // DeviceValue whose string forms differ, or whenever FoundTargetMode differs
                    // from the actual item's Text, whatever the null checks found. Example:
                    // DeviceValues 2 and 3 give Red. Values both 2 with FoundTargetMode equal to
                    // Text give White. The colour is recomputed only when the actual item changes.
                    if (TargetModeDataItem != null && TargetModeDataItem.DeviceValue != null &&
                       ActualModeDataItem != null && ActualModeDataItem.DeviceValue != null &&
                       ((TargetModeDataItem.DeviceValue).ToString() != (ActualModeDataItem.DeviceValue).ToString()) || (FoundTargetMode != ActualModeDataItem.Text)
                        )
                    {
                        bdActualval.Background = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    }
                    else
                    {
                        bdActualval.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
                    }
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() => OnActualModePropertyChanged(sender, e)));
                }
            }
        }
        /// <summary>
        /// OnNormalModePropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNormalModePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DeviceValue" || e.PropertyName == "Value")
            {
                if (this.Dispatcher.CheckAccess())
                {
                    var dataItem = sender as DataItem;
                    // Unlike the other handlers, this one uses the plural GetDeviceEnumsText
                    // accessor.
                    NormalMode = (dataItem as VAEnumDataItem).GetDeviceEnumsText();
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() => OnNormalModePropertyChanged(sender, e)));
                }
            }
        }

        /// <summary>
        /// Event raised when command mode is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOpenMode(object sender, RoutedEventArgs e)
        {
            AdvancedBlockDefinition BlockDefinition = Definition as AdvancedBlockDefinition;

            // Without an AdvancedBlockDefinition, a Device and a Controller, the click does
            // nothing.
            if (BlockDefinition == null || Device == null || Controller == null)
            {
                return;
            }

            // ActionType is compared case-sensitively. "UseCase" passes only the Action name to
            // Device.LaunchUseCase, while "Event" and "Operation" pass the whole definition to the
            // Controller. Null or any other value does nothing.
            if (!string.IsNullOrEmpty(BlockDefinition.ActionType) && BlockDefinition.ActionType.Equals("UseCase"))
            {
                Device.LaunchUseCase(BlockDefinition.Action);
            }
            else if ("Event".Equals(BlockDefinition.ActionType))
            {
                Controller.ExecuteEvent(BlockDefinition);
            }
            else if ("Operation".Equals(BlockDefinition.ActionType))
            {
                Controller.ExecuteOperation(BlockDefinition);
            }
        }

        /// <summary>
        /// Event raised when selection changed in target mode combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EnumItem targetModeEnum = this.TargetModeSelectedItem as EnumItem;

            // The write-back is skipped when the selection is not an EnumItem, for example when it
            // is cleared, or when the target item has no Value yet. Selection changes made before
            // the first value arrives are therefore not written.
            if (targetModeEnum == null || this.TargetModeDataItem.Value == null)
            {
                return;
            }

            // The chosen enum item's Value is written as the target item's user value.
            this.TargetModeDataItem.SetUserValue(targetModeEnum.Value);
        }

        #endregion
        /// <summary>
        /// Dispose object
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            // Item cleanup runs only when disposing is true. base.Dispose is called in both cases.
            if (isDisposable)
            {
                if (this._NormalModeDataItem != null)
                {
                    // Each handler is removed before the item is disposed, so the disposed item
                    // holds no reference back to this control through PropertyChanged.
                    this._NormalModeDataItem.PropertyChanged -= this.OnNormalModePropertyChanged;
                    this._NormalModeDataItem.Dispose();
                    this._NormalModeDataItem = null;
                }
                if (this._ActualModeDataItem != null)
                {
                    this._ActualModeDataItem.PropertyChanged -= this.OnActualModePropertyChanged;
                    this._ActualModeDataItem.Dispose();
                    this._ActualModeDataItem = null;
                }
                if (this._PermitedModeDataItem != null)
                {
                    this._PermitedModeDataItem.PropertyChanged -= this.OnPermitedModePropertyChanged;
                    this._PermitedModeDataItem.Dispose();
                    this._PermitedModeDataItem = null;
                }
                if (this._TargetModeDataItem != null)
                {
                    this._TargetModeDataItem.PropertyChanged -= this.OnTargetModePropertyChanged;
                    this._TargetModeDataItem.Dispose();
                    this._TargetModeDataItem = null;
                }
                if (this._FoundTargetModeDataItem != null)
                {
                    this._FoundTargetModeDataItem.PropertyChanged -= this.OnFoundTargetModePropertyChanged;
                    this._FoundTargetModeDataItem.Dispose();
                    this._FoundTargetModeDataItem = null;
                }
                // The enumeration taken from the target item is disposed here as well.
                if (this._TargetModeEnumeration != null)
                {
                    this._TargetModeEnumeration.Dispose();
                    this._TargetModeEnumeration = null;
                }
            }

            // Base disposal runs last, after this control's items are released.
            base.Dispose(isDisposable);
        }
    }
}

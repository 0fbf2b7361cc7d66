/*
 * Shows a table of value text boxes twice: once as editable dataset values and once as read-back
 * actuator values. It writes the dataset values to the device in chunks on a background thread.
 * Initialize builds both tables from the same TableLayout definition, hides the opposite text box
 * in each, and subscribes UpdateEvent to the shared UpdateControlEvent. UpdateEvent then enables
 * the download button whenever a dataset item is hot. A download click starts a BackgroundWorker
 * whose DoWork calls WriteAllItems; that method copies each text into its DataItem on the UI
 * thread, groups the writable values twenty at a time with SplitList, and passes each group to
 * WriteModbusVariableCollection. Dispose releases the worker and the subscription that Initialize
 * set up.
 */
namespace PRINENOR.Controls
{
    #region Namespaces

    using System;
    using System.Collections.ObjectModel;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using SOLRELIO;
    using SOLRELIO.Common;
    using SOLRELIO.Communication.Common;
    using SOLRELIO.Configuration;
    using SOLRELIO.Controls;
    using SOLRELIO.HART.Common;
    using SOLRELIO.UI;
    using Microsoft.Practices.Composite.Events;
    using PRINENOR.Controls.Events;

    using Convert = System.Convert;
    using Double = System.Double;
    using System.Collections.Generic;
    using System.Linq;
    using SOLRELIO.Data;
    using SOLRELIO.Core;
    using SOLRELIO.Network;
    using System.ComponentModel;
    using SOLRELIOSystemException = SOLRELIO.Common.SOLRELIOSystemException;
    using VA.Database;
    #endregion

    /// <summary>
    /// Interaction logic for VAReadWriteGridControl.xaml
    /// </summary>
    public partial class VAReadWriteGridControl : DataControl
    {
        #region Members

        /// <summary>
        /// Set in Initialize only when both a container and an event aggregator are available;
        /// stays null otherwise, and both the publish in OnWriteToActuatorClick and the unsubscribe
        /// in Dispose check for that.
        /// </summary>
        private UpdateControlEvent _UpdateControlEvent;
        /// <summary>
        /// Resolved from Container in Initialize and used only to fetch UpdateControlEvent; cleared
        /// in Dispose.
        /// </summary>
        private IEventAggregator _EventAggregator;
        /// <summary>
        /// Replaced by a new BackgroundWorker on every download click, so it refers only to the
        /// most recently started write; Dispose cancels and releases that one.
        /// </summary>
        private BackgroundWorker _WorkerThread;
        #endregion

        #region Properties

        #region Specific To This Widget
        #endregion

        #endregion

        #region <ctor>
        /// <summary>
        /// Initializes a new instance of the <see cref="VAReadWriteGridControl"/> class.
        /// </summary>
        public VAReadWriteGridControl() : base()
        {
            InitializeComponent();
        }

        #endregion

        #region Custom methods
        /// <summary>
        /// Looks the texts up through Device.ResourceProvider, so Device must already be assigned
        /// when Initialize reaches this call.
        /// </summary>
        private void ApplyTooltip()
        {
            btnToDataSet.ToolTip = Device.ResourceProvider.GetString("res_ActuatorToDataset");
            btnToActuator.ToolTip = Device.ResourceProvider.GetString("res_DownloadToActuator");
        }

        #endregion

        #region Overrides

        #region UI.Control

        /// <summary>
        /// Create the definition object from control
        /// </summary>
        /// <returns>returns the configuration definition, this can be assigned to DTM project</returns>
        public override ControlDefinition CreateControlDefinition()
        {
            ControlDefinition def = null;
            // Picks the definition type from ControlType, then copies the common name, label,
            // enable, visibility and IncludeIf settings onto it.
            switch (ControlType)
            {
                case ControlStyle.LineText:
                    def = new LineTextDefinition();
                    break;
                case ControlStyle.WaveText:
                    def = new WaveTextDefinition();
                    break;
                case ControlStyle.Text:
                    def = new TextDefinition();
                    break;
            }

            def.Name = ControlName;
            def.Label = ControlLabel;
            def.Enabled = Enabled;
            def.Visible = Visible;
            def.IncludeIf = IncludeIf;
            return def;
        }

        /// <summary>
        /// Applies the state of the control to the UI.
        /// </summary>
        protected override void ApplyControlState()
        {
        }

        /// <summary>
        /// Executes on initializing the SOLRELIO control, applying widget xml configuration to create UI
        /// </summary>
        public override void Initialize()
        {
            try
            {
                base.Initialize();
                base.InitializeConverter();

                #region Background
                // Background and Width are applied only to the dataset table, not to the actuator
                // table. The background string goes through WPF's BrushConverter, so it accepts
                // forms such as a named color or a hex value like #FF336699.
                if (!string.IsNullOrEmpty(Definition.Background))
                {
                    BrushConverter bc = new BrushConverter();
                    Brush brush = (Brush)bc.ConvertFrom(Definition.Background);
                    tblDatasetValue.Background = brush;
                }
                #endregion

                #region Width
                // A Width of -1 means no width was configured, so the table keeps its
                // layout-determined width.
                if (Definition.Width != -1)
                {
                    tblDatasetValue.Width = (double)Definition.Width;
                }

                #endregion

                if (!string.IsNullOrWhiteSpace(Definition.Margin))
                {

                    string[] margin = Definition.Margin.Split(',');
                    this.Margin = new Thickness(Convert.ToDouble(margin[0]), Convert.ToDouble(margin[1]), Convert.ToDouble(margin[2]), Convert.ToDouble(margin[3]));
                }
                ApplyControlState();

                // XAML bindings in this control resolve against the control itself.
                DataContext = this;

                //Get container instance.
                if (Container != null)
                {
                    _EventAggregator = Container.Resolve<IEventAggregator>();
                }

                //Register events
                if (_EventAggregator != null)
                {
                    // UpdateEvent receives every WidgetInfo published on this shared event,
                    // including the OnWriteToActuatorEvent this control publishes itself, and
                    // filters by EventName.
                    _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
                }

                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Subscribe(UpdateEvent);
                }

                //this will be specific to the requirement
                InitializeTBL(this.tblDatasetValue, Definition.GetElement("TableLayout") as SOLRELIO.Common.TableLayoutDefinition, Container, Controller);

                // Both tables get the same TableLayout definition, so they hold the same set of
                // child controls. The loops below read each table's ControlList only after
                // InitializeTBL has run for it.
                InitializeTBL(this.tblActuatorValue, Definition.GetElement("TableLayout") as SOLRELIO.Common.TableLayoutDefinition, Container, Controller);
               
                // Change the Txtboxes Corrosponding to Actuator value Textbox

                if (tblDatasetValue.ControlList != null)
                {
                    // In the dataset table each VAValueTextBoxControl shows only its dataset box,
                    // the value that will be written. In the actuator table below, the same
                    // control type shows only its actuator box.
                    foreach (SOLRELIO.UI.IControl CItem in tblDatasetValue.ControlList)
                    {

                        if (CItem is VAValueTextBoxControl)
                        {
                            var valueTextBox = CItem as VAValueTextBoxControl;


                            valueTextBox.txtActuatorValue.Visibility = Visibility.Hidden;// to others
                            valueTextBox.txtDatasetValue.Visibility = Visibility.Visible;//to Be Write
                        }
                    }
                }

                if (tblActuatorValue.ControlList != null)
                {
                    foreach (SOLRELIO.UI.IControl CItem in tblActuatorValue.ControlList)
                    {

                        if (CItem is VAValueTextBoxControl)
                        {
                            var valueTextBox = CItem as VAValueTextBoxControl;


                            valueTextBox.txtActuatorValue.Visibility = Visibility.Visible;
                            valueTextBox.txtDatasetValue.Visibility = Visibility.Hidden;
                        }
                    }
                }
                
                //Apply Tooltip
                ApplyTooltip();
            }
            catch (System.Exception e)
            {
                // Any exception here stops the remaining setup (later table initialization,
                // textbox visibility, tooltips) and is only logged, so the control may be left
                // partly initialized.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + e.Message, e);
            }
        }

        /// <summary>
        /// Executes before disposing the UI by called.
        /// </summary>
        /// <example>
        /// This sample shows how to call the Close method.
        /// <code>ControlElement.Close();</code>
        /// </example>
        public override void Close()
        {
            //Call base to close all child and perform other dispose(UnSubscribe events and clean cache)
            base.Close();
        }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="status">The status.</param>
        public override void SetStatus(IOStatus status)
        {
            base.SetStatus(status);
        }
        #endregion

        #region Helper methods to get Tooltip
        /// <summary>
        /// Gets the name of the widget.
        /// </summary>
        /// <param name="Definition">The definition.</param>
        /// <returns>Widget name</returns>
        private string GetWidgetName(IConfigurationElement Definition)
        {
            // Returns an empty string once the parent chain ends without reaching a
            // WidgetDefinition.
            if (Definition == null)
            {
                return string.Empty;
            }

            // Walks up one parent per call. For a text box inside a table inside a widget, the
            // first call moves to the table, and the second call finds the widget as the table's
            // parent and returns the widget's name.
            if ((Definition.Parent != null) && Definition.Parent is WidgetDefinition)
            {
                return Definition.Parent.Name;
            }
            return GetWidgetName(Definition.Parent);
        }
        #endregion
        public void InitializeTBL(TableLayoutControl tbl, SOLRELIO.Common.TableLayoutDefinition layout, IDPIContainer SOLRELIOContainer, SOLRELIO.UI.IWidgetController widget)
        {
            if (tbl != null)
            {
                // Container is assigned before Definition and Initialize below, so it is already
                // in place when the table initializes its children.
                IControlEx uiElement = (IControlEx)tbl;

                if (SOLRELIOContainer != null)
                {
                    uiElement.Container = SOLRELIOContainer;
                }
            }

            if (tbl != null)
            {
                IControl uiElement = (IControl)tbl;

                // The table is wired to the definition, the widget controller and this control's
                // Device. It is then added to the controller and initialized, and only afterwards
                // registered for the device's enable/visible rules.
                uiElement.Definition = layout;
                uiElement.Controller = widget;
                uiElement.Device = Device;


                // widget must not be null; Initialize passes its own Controller here.
                widget.AddControl(uiElement);

                uiElement.Initialize();

                //Register the controls with Enabled/Visible rule
                uiElement.Device.RegisterControlWithRule(uiElement);

                // apply enable/visible rule
                ApplyEnableRule(uiElement);


                // The enable and visible rules are applied once here, right after registration.
                ApplyVisibleRule(uiElement);
            }
        }

        /// <summary>
        /// Applies the enable rule if exists.
        /// </summary>
        /// <param name="SOLRELIOControl">The SOLRELIO control.</param>
        public virtual void ApplyEnableRule(IControl SOLRELIOControl)
        {
            if (SOLRELIOControl == null)
            {
                return;
            }

            if (SOLRELIOControl.Definition == null)
            {
                return;
            }

            // Precedence runs from weakest to strongest: the definition's Enabled flag, then
            // Access, then EnableIf. For example, Enabled=true with Access "Read" gives false, and
            // adding an EnableIf that matches the device's feature set turns it back to true.
            SOLRELIOControl.Enabled = SOLRELIOControl.Definition.Enabled;

            if (!string.IsNullOrEmpty(SOLRELIOControl.Definition.Access))
            {
                // The Access comparison is exact and case-sensitive; any value other than "Read"
                // or "ReadWrite" leaves the Enabled flag as it was.
                if (SOLRELIOControl.Definition.Access.Equals("Read"))
                {
                    SOLRELIOControl.Enabled = false;
                }

                if (SOLRELIOControl.Definition.Access.Equals("ReadWrite"))
                {
                    SOLRELIOControl.Enabled = true;
                }
            }

            if (!string.IsNullOrWhiteSpace(SOLRELIOControl.Definition.EnableIf))
            {
                // When EnableIf is set, the device's feature-set match decides the result alone,
                // overriding both Enabled and Access.
                SOLRELIOControl.Enabled = SOLRELIOControl.Device.IsFeatureSetMatch(SOLRELIOControl.Definition.EnableIf);
            }
        }

        /// <summary>
        /// Applies the visible rule if exists.
        /// </summary>
        public void ApplyVisibleRule(IControl SOLRELIOControl)
        {
            if (SOLRELIOControl == null)
            {
                return;
            }

            if (SOLRELIOControl.Definition == null)
            {
                return;
            }

            // Starts from the definition's Visible flag. A non-blank VisibleIf then replaces it
            // with the device's feature-set match, whatever Visible said.
            SOLRELIOControl.Visible = SOLRELIOControl.Definition.Visible;

            if (!string.IsNullOrWhiteSpace(SOLRELIOControl.Definition.VisibleIf))
            {
                SOLRELIOControl.Visible = SOLRELIOControl.Device.IsFeatureSetMatch(SOLRELIOControl.Definition.VisibleIf);
            }
        }

        /// <summary>
        /// Ons the culture changed.
        /// </summary>
        /// <param name="culture">The culture.</param>
        public override void OnCultureChanged(string culture)
        {
            // The base culture handling runs first, then this control's labels are applied.
            base.OnCultureChanged(culture);
            ApplyLabels();
        }
        #endregion

        #region Private methods

        private void OnWriteToActuatorClick(object sender, RoutedEventArgs e)
        {
            // Only the first entry of the device's widget collection is checked. If it is not a
            // WidgetControl with both Content and Container set, the click does nothing: no write
            // and no event.
            WidgetControl widgetControl = Device.WidgetCollection[0].Widget as SOLRELIO.Controls.WidgetControl;

            if (widgetControl == null || widgetControl.Content == null || widgetControl.Container == null)
            {
                return;
            }

            // The write runs on a thread-pool thread so the UI stays responsive. The event below
            // is published right away, before that write has finished.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += DoWork;
            _WorkerThread.RunWorkerCompleted += WorkerCompleted;
            _WorkerThread.RunWorkerAsync();

            string widgetName = GetWidgetName(Definition);
            if (!string.IsNullOrEmpty(widgetName))
            {
                // This publishes through _UpdateControlEvent, which is set only when Initialize
                // found a container and an event aggregator; without it nothing is published.
                if (_UpdateControlEvent != null)
                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnWriteToActuatorEvent", WidgetName = widgetName });
            }
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. Any exception from WriteAllItems is logged as fatal here
            // instead of reaching RunWorkerCompleted.
            try
            {
                WriteAllItems();
            }
            catch (System.Exception exception)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises this on the context that called RunWorkerAsync, the UI
            // thread for a button click. It only logs an error the worker reported.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }
        }
       
        // this Function write All Data Items
        private bool WriteAllItems()
        {          
            (Device as DeviceUI).SetCommunicationStatus((int)CommunicationStatus.Ok);
            // The communication status is reset to Ok before every download. The method returns
            // false unless splitting succeeds and every chunk is written without an unexpected
            // status.
            bool returnValue = false;
            var result = StatusCode.Bad;

            //Create ItemValueCollection withTextboxes 
            ItemValueCollection itemValueCollection = new ItemValueCollection();
            // The control collection is filled in lockstep with itemValueCollection, so index n in
            // both refers to the same text box; SplitList and WriteModbusVariableCollection rely
            // on that pairing.
            SOLRELIO.UI.ControlCollection DtColl = new SOLRELIO.UI.ControlCollection();

            try
            {
                // first Start loading the itemvalue collection with customized items to create a batch write.
                if (tblDatasetValue.ControlList != null)
                {
                    //To write all the child control within layout
                    foreach (SOLRELIO.UI.IControl CItem in tblDatasetValue.ControlList)
                    {
                        // those which are DataItems & VA-Widget
                        if (CItem is VAValueTextBoxControl)
                        {
                            // Only VAValueTextBoxControl children take part. Any other control
                            // type in the table is skipped and never written.
                            var valueTextBox = CItem as VAValueTextBoxControl;


                            // The text-to-UserValue copy runs on the UI thread and is awaited,
                            // so GetWritableValue below runs on the worker thread only after
                            // this update has run.
                            Application.Current.Dispatcher.Invoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                               new Action(() =>
                               {
                                   valueTextBox.DataItem.UserValue = valueTextBox.txtDatasetValue.Text;
                               }));

                            // writing the values to device

                            itemValueCollection.Add(valueTextBox.DataItem.GetWritableValue());

                            // load all thoseitems to A collection to track changes.
                            DtColl.Add(valueTextBox);
                        }

                    }
                }
                #region "Write by banking algorithm"
                // bankingAlgorithm
                // To split the container into 20 items

                List<ItemValueCollection> lst_ItemValueCollection;
                List<ControlCollection> lst_controlCollection = new List<ControlCollection>();

                // The chunks keep the original order. For example, 45 text boxes give chunks of
                // 20, 20 and 5 items, each paired with its 20, 20 and 5 controls.
                returnValue = SplitList(20, itemValueCollection, DtColl, out lst_ItemValueCollection, out lst_controlCollection);


                // thereafter perform write in bunch of Items
                if (returnValue)
                {
                    // Chunks are written one after another. A stop in a later chunk does not undo
                    // items already written in earlier chunks.
                    for (int i = 0; i < lst_ItemValueCollection.Count; i++)
                    {
                        result = WriteModbusVariableCollection(lst_ItemValueCollection[i], lst_controlCollection[i]);

                        //if //Unexpected status 
                        if (!StatusCode.IsGood(result) && !StatusCode.IsDeviceBusy(result))
                        {
                            // A status that is neither good nor device-busy marks the
                            // communication Bad, but only if it is still Ok. The remaining chunks
                            // are then skipped and the method returns false.
                            if (Device.DataSource.GetCommunicationStatus() == (int)CommunicationStatus.Ok)
                            {
                                (Device as DeviceUI).SetCommunicationStatus((int)CommunicationStatus.Bad);
                            }

                            Log.Error(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while writting characterization points."); //Log error
                            returnValue = false;
                            break;
                        }


                        //Check for device disconnected. If disconnected stop writing.

                        if (Device.DataSource.GetCommunicationStatus() != (int)CommunicationStatus.Ok)
                        {
                            // This check runs after every chunk, including a busy one. It catches
                            // a communication status that left Ok during the write, shows the
                            // disconnect message, and skips the rest without changing returnValue.
                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            break;
                        }

                        //Stop writing queue if applicaiton closed abruptly.
                        if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
                        {
                            // When the IsServiceRunning setting reads false, the remaining chunks
                            // are dropped silently.
                            break;
                        }
                    }
                }
                #endregion

            }
            catch (System.Exception e)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + e.Message, e);
            }
            return returnValue;
        }
        // To apply Banking algorithm  
        private bool SplitList(int itemsPerGroup, ItemValueCollection itemValueCollection, SOLRELIO.UI.ControlCollection DtColl, out List<ItemValueCollection> lst_ItemValueCollection, out List<SOLRELIO.UI.ControlCollection> lst_ControlCollection)
        {
            // status stays false only when an exception occurs during splitting. An empty input
            // gives two empty lists and true, and the caller then writes nothing.
            bool status = false;
            ItemValueCollection TempitemValueCollection;
            SOLRELIO.UI.ControlCollection TempDtColl;

            lst_ItemValueCollection = new List<ItemValueCollection>();
            lst_ControlCollection = new List<SOLRELIO.UI.ControlCollection>();

            try
            {
                for (int i = 0; i < itemValueCollection.Count; i += itemsPerGroup)
                {
                    TempitemValueCollection = new ItemValueCollection();
                    TempDtColl = new SOLRELIO.UI.ControlCollection();

                    // The inner loop stops at whichever comes first, the group size or the end of
                    // the input. With 45 items and groups of 20, the third pass starts at i=40 and
                    // copies j=40..44.
                    for (int j = i; j < itemsPerGroup + i && j < itemValueCollection.Count; j++)
                    {
                        TempitemValueCollection.Add(itemValueCollection[j]);
                        TempDtColl.Add(DtColl[j]);
                    }
                    lst_ItemValueCollection.Add(TempitemValueCollection);
                    lst_ControlCollection.Add(TempDtColl);
                }
                status = true;
            }
            catch (System.Exception e)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while splitting ItemValueCollection. " + e.Message, e);
                status = false;
            }
            return status;
        }
        //this function perform write modbus variables
        private StatusCode WriteModbusVariableCollection(ItemValueCollection itemValueCollection, SOLRELIO.UI.ControlCollection controlCollection)
        {
            // Bad is returned if Device.Write throws before assigning a status.
            StatusCode statusCode = StatusCode.Bad;
            try
            {
                ItemResultCollection results;
                DiagnosticInfoCollection diagnosticInfos;
                //operation context is created with priority 1, this will drop request for requests raised from control
                //by user's action.
                statusCode = Device.Write(new OperationContext { Priority = 1 }, itemValueCollection, out results, out diagnosticInfos);
                // A fixed 30 ms pause follows every chunk write whatever its outcome, so 45 items
                // in three chunks add at least 90 ms.
                System.Threading.Thread.Sleep(30);

                if (StatusCode.IsGood(statusCode))
                {
                    // Results are matched to controls by position, so results[count] is taken to
                    // belong to controlCollection[count] from the same chunk.
                    for (int count = 0; count < results.Count; count++)
                    {
                        //set the item value into item 
                        if (StatusCode.IsGood(results[count].StatusCode))
                        {

                            //to make the DataItem is hot as false

                            var itm = (controlCollection[count]) as VAValueTextBoxControl;

                            // An accepted item that was hot takes its current Value as the
                            // DeviceValue and is no longer hot. This is what UpdateEvent later
                            // checks to decide whether the download button stays enabled.
                            if (itm.DataItem.IsHot)
                            {
                                itm.DataItem.DeviceValue = itm.DataItem.Value;
                                itm.DataItem.IsHot = false;
                            }
                          
                            
                        }
                        else
                        {
                            // The first rejected item's status replaces the overall good status,
                            // so the caller treats the chunk as failed. Items after it keep their
                            // hot flag even if the device accepted them.
                            statusCode = results[count].StatusCode;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while writting modbus Variable Collection. " + e.Message, e);
            }
            return statusCode;
        }
        #endregion

        #region Delete

        #endregion

        #region Copy Cut and Paste
        // this is the download to Dataset buttion click event

        private void OnWriteToDataSetClick(object sender, RoutedEventArgs e)
        {
            // Only the text boxes change here; no DataItem is updated and nothing is sent to the
            // device until the next download click.
            try
            {
                // just change the value of textbox to textbox
               
                ////To write all the child control within layout
                if (tblDatasetValue.ControlList != null)
                {
                    ////To write all the child control within layout
                    foreach (SOLRELIO.UI.IControl CItem in tblDatasetValue.ControlList)
                    {
                        //To add those which are DataItems & VA-Widget to write
                        if (CItem is VAValueTextBoxControl)
                        {
                            var valueTextBox = CItem as VAValueTextBoxControl;
                            // Each control holds both boxes, so the hidden actuator text of the
                            // same control is copied into its visible dataset box.
                            valueTextBox.txtDatasetValue.Text = valueTextBox.txtActuatorValue.Text;
                        }
                    }
                }
              
                
            }
            catch (System.Exception ex)
            { 
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Updates the event.
        /// </summary>
        /// <param name="widgetInfo">The widget info.</param>
        public void UpdateEvent(WidgetInfo widgetInfo)
        {
            try
            {
                if (widgetInfo == null)
                {
                    return;
                }

                // Every other event name is ignored, including the OnWriteToActuatorEvent this
                // control publishes.
                if (widgetInfo.EventName == "OnDatasetValueChangedEvent")
                {
                    // The button starts disabled and is re-enabled as soon as one dataset item is
                    // hot. The loop stops at the first hot item.
                    btnToActuator.IsEnabled = false;
                    if (tblDatasetValue.ControlList != null)
                    {
                        foreach (SOLRELIO.UI.IControl CItem in tblDatasetValue.ControlList)
                        {

                            if (CItem is VAValueTextBoxControl)
                            {
                                var valueTextBox = CItem as VAValueTextBoxControl;

                                if (valueTextBox.DataItem.IsHot)
                                {
                                    btnToActuator.IsEnabled = true;
                                    break;
                                }
                            }
                        }
                    }
                    // An ObjectInfo of exactly "true" enables the button even when no item is hot.
                    if (widgetInfo.ObjectInfo.Equals("true"))
                    {

                        btnToActuator.IsEnabled = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        #endregion

        private void btnToActuator_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The copy-to-dataset button follows whatever state the download button just took.
            if (btnToDataSet != null)
            {
                btnToDataSet.IsEnabled = btnToActuator.IsEnabled;
            }

            // While WriteProtect.IsWriteEnabled() returns true, the download button is forced back
            // off. That change raises this handler again, which then disables btnToDataSet as
            // well.
            if (WriteProtect.IsWriteEnabled())
            {
                this.btnToActuator.IsEnabled = false;
            }
        }

        #region IDisposable implementation.
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {

                // A running write is asked to cancel. The handlers are then detached and the
                // worker disposed and cleared, so no later completion calls back into this control
                // through them.
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }

                    _WorkerThread.DoWork -= DoWork;
                    _WorkerThread.RunWorkerCompleted -= WorkerCompleted;
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }

                // Release the DataItem object events if exists.
                if (DataItem != null)
                {
                    // Releases the control's own DataItem, separate from the DataItems of the text
                    // boxes in the two tables.
                    DataItem.Dispose();
                }

                //Clean event subcription.
                if (_UpdateControlEvent != null)
                {
                    // Unsubscribing stops the shared event from calling UpdateEvent on this
                    // disposed control.
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }

                _EventAggregator = null;

                // The control's resources are cleared before the base class finishes its own
                // disposal.
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion       
    }
}

/*
 * Plots the data points listed under a chart item definition as a fixed-size dataset and keeps
 * that dataset in step with live device variables. Initialize reads the definition. BuildLayout
 * then sizes the X and Y arrays by device model, protocol and chart name, wraps them in
 * TimeSimpleDataset and subscribes OnVariableValueChanged to each point's variable.
 * InitializeChart sets the coordinate ranges and drawing attributes. Each later value change is
 * marshalled to the UI thread and written into the dataset slot whose index was assigned when the
 * point list was built. Dispose detaches those subscriptions before dropping the definition,
 * device and chart objects, so Definition and Device must still be set when it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SOLRELIO;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Data;
using SOLRELIO.Diagnostics;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.UI;
using SOLRELIO.Windows.Controls;
using com.quinncurtis.chart2dwpf;
using SOLRELIO.UI.xaml;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Static chart control that plots the data points of a chart item definition.
    /// </summary>
    public class VAStaticChartItemControl : System.Windows.Controls.UserControl, IControl, IDisposable, IContainerControl, SOLRELIO.Controls.IControlEx, ILocalizable
    {
        #region Member Variables
        /// <summary>
        /// Points built from the definition's children in order. Each point's ID is its position
        /// and so its slot in the dataset arrays, and the value handler finds a point here by
        /// variable name.
        /// </summary>
        private List<DataPoint> _DataPoints = null;
        /// <summary>
        /// Y-value array handed to TimeSimpleDataset; its length, chosen in BuildLayout, fixes how
        /// many slots the chart holds.
        /// </summary>
        private double[] GraphDataPoints;
        /// <summary>
        /// X-value array paired with GraphDataPoints and always allocated with the same length in
        /// every BuildLayout branch.
        /// </summary>
        private double[] XAxisValues;
        /// <summary>
        /// Upper end of the PST travel window; it starts at 70 and BuildLayout lowers it to 30 when
        /// the stroke starts at position 0.
        /// </summary>
        private int PSTMaxEndPosition=70;
        /// <summary>
        /// Distance between the PST start position and the travel limit, e.g. start 100 and limit
        /// 30 give 70.
        /// </summary>
        private int PSTEndPosition;
        /// <summary>
        /// How far PSTEndPosition lies from PSTMaxEndPosition; this many slots, plus 31, are taken
        /// off the child count when sizing a PST chart.
        /// </summary>
        private int pointsToRemove;
        /// <summary>
        /// Held as object because Device.Read and the application properties supply untyped values;
        /// converted with Convert.ToInt32 wherever it is used.
        /// </summary>
        private Object PSTStartPosition;
        private Object PSTTravelLimit;
        /// <summary>
        /// Read only for a data logger widget on the listed models that is not a database node;
        /// while it stays null the handler plots nothing for data logger charts.
        /// </summary>
        private Object _DataLoggerSampleInterval;
        #endregion

        /// <summary>
        /// Exposes the list itself, so callers share the same instance that the value handler
        /// searches; setting it replaces what the handler looks in.
        /// </summary>
        public List<DataPoint> DataPoints
        {
            get
            {
                return _DataPoints;
            }
            set
            {
                _DataPoints = value;
            }
        }
        #region Public Methods

        public VAStaticChartItemControl()
        {
            // Both collections are created here so BuildLayout can add points without creating the
            // list first.
            ControlList = new ControlCollection();
            _DataPoints = new List<DataPoint>();
        }

        /// <summary>
        /// Initializes all inner this.Content of the widget.
        /// </summary>
        public void Initialize()
        {
            // Definition must already hold a ChartItemDefinition with at least one child;
            // otherwise nothing is built and the chart has no dataset or coordinates. Device must
            // also be set, as both steps below read it.
            ChartItemDefinition chartItemDefinition = Definition as ChartItemDefinition;

            if (chartItemDefinition == null || chartItemDefinition.Children == null || chartItemDefinition.Children.Count <= 0)
                return;
            
            Name = Definition.Name;
            // Layout comes first because InitializeChart autoscales against the TimeSimpleDataset
            // that BuildLayout creates.
            BuildLayout(chartItemDefinition);          
            InitializeChart(chartItemDefinition);
        }

        /// <summary>
        /// Subscribes the shared value handler for one more point; the handler ignores names that
        /// are not in DataPoints, so the point must also be in that list to be plotted.
        /// </summary>
        public void RegisterDataChangedEvent(DataPoint datapoint)
        {
            IVariable variable = Device.GetOrCreateVariable(datapoint.Name);

            if (variable == null) return;

            variable.ValueChanged += new ValueChangedDelegate(OnVariableValueChanged);
        }
        /// <summary>
        /// Sizes the data set of the graph for the device, builds the data point list and 
        /// registers to the value changed events of the data point variables.  
        /// </summary>
        /// <param name="chartItemDefinition">chart item definition.</param>
        private void BuildLayout(ChartItemDefinition chartItemDefinition)
        {
            #region Create the Data Set for graph for components corresponding to DataPoints element

            if (Device != null)
            {
                bool isPSTLayoutBuilt = false;

                // These models size a PST chart from a start position and a travel limit; other
                // models go to the protocol check below or to the default sizing.
                if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500") || Device.Identity.DeviceModel.Equals("M2CP") || Device.Identity.DeviceModel.Equals("EHO"))
                {
                    if (chartItemDefinition.Name.Contains("PST"))
                    {
                        // An archive upload takes the archived start and travel values;
                        // Convert.ToBoolean gives false when the property is absent.
                        if (Convert.ToBoolean(Application.Current.Properties["IsPSTUplaodArchiveOperation"]))
                        {
                            Device.Read("VA_PSTArchiveStartPosition", out PSTStartPosition);
                            Device.Read("VA_PSTArchiveTravelLimit", out PSTTravelLimit);
                        }
                        else if (!(Convert.ToBoolean(Application.Current.Properties[false])) && !((DeviceUI)Device).IsDataBaseNodeSelected)
                        {
                            // Live device values are read when no database node is selected.
                            Device.Read("VA_PSTStartPosition", out PSTStartPosition);
                            Device.Read("VA_PSTTravelLimit", out PSTTravelLimit);
                        }
                        else
                        {
                            // Otherwise the values come from application properties, where a
                            // missing entry converts to 0.
                            PSTStartPosition = Convert.ToInt32(Application.Current.Properties["PSTStartPosition"]);
                            PSTTravelLimit = Convert.ToInt32(Application.Current.Properties["PSTTravelLimit"]);

                            // The profile chart counts as initialized only when a stored travel
                            // limit is nonzero and a database node is selected.
                            if (Convert.ToInt32(PSTTravelLimit) != 0 && ((DeviceUI)Device).IsDataBaseNodeSelected)
                            {
                                ((DeviceUI)Device).IsProfileChartInitialized = true;
                            }
                            else
                            {
                                ((DeviceUI)Device).IsProfileChartInitialized = false;
                            }
                        }

                        // Only a stroke starting at 0 or 100 uses the computed size; any other
                        // start gives a fixed 31 slots. With start 0 the max end becomes 30, so a
                        // travel limit of 80 gives end 80, 50 points to remove, and 150 children
                        // give 150 - 31 - 50 = 69 slots. With start 100 and limit 30, end is 70,
                        // nothing is removed and the size is the child count minus 31.
                        if (Convert.ToInt32(PSTStartPosition) == 0 || Convert.ToInt32(PSTStartPosition) == 100)
                        {
                            if(Convert.ToInt32(PSTStartPosition) == 0)
                            {
                                PSTMaxEndPosition = 30;
                            }
                            PSTEndPosition = Math.Abs(Convert.ToInt32(PSTStartPosition) - Convert.ToInt32(PSTTravelLimit));
                            pointsToRemove = Math.Abs(PSTEndPosition- PSTMaxEndPosition);
                            GraphDataPoints = new double[chartItemDefinition.Children.Count - 31 - pointsToRemove];
                            XAxisValues = new double[chartItemDefinition.Children.Count - 31 - pointsToRemove];
                        }
                        else
                        {
                            GraphDataPoints = new double[31];
                            XAxisValues = new double[31];
                        }
                        // Marks the arrays as sized so the default sizing below is skipped.
                        isPSTLayoutBuilt = true;
                    }
                    
                }
                else if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                {
                    // For these models only serial, Bluetooth serial, HART and Modbus connections
                    // get a PST size from the stored point count.
                    if (Device.Identity.ProtocolType.Equals("RS232") || Device.Identity.ConnectionType.Equals("solrelio.xters232.serial.bluetooth") || Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus"))
                    {
                        if (chartItemDefinition.Name.Contains("PST"))
                        {
                            int totalDataPoints = 0;
                            // The count comes from an application property; a value that does not
                            // parse leaves totalDataPoints at 0 and so gives empty arrays. Without
                            // the property, 40 slots are used.
                            if (Application.Current.Properties["PSTTotalDataPointCount"] != null)
                            {
                                int.TryParse(Convert.ToString(Application.Current.Properties["PSTTotalDataPointCount"]), out totalDataPoints);
                                GraphDataPoints = new double[Convert.ToInt32(totalDataPoints)];
                                XAxisValues = new double[Convert.ToInt32(totalDataPoints)];                               
                            }
                            else
                            {
                                GraphDataPoints = new double[40];
                                XAxisValues = new double[40];                                
                            }
                            isPSTLayoutBuilt = true;
                        }
                    }
                }

                // Default sizing gives one slot per child definition. All three branches allocate
                // that same size; the data logger branch also reads the sample interval that the
                // value handler multiplies X values by.
                if (!isPSTLayoutBuilt)
                {
                    if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                    {
                        if (((DeviceUI)Device).WidgetSetName.Equals("DataLoggerWidget") && !((DeviceUI)Device).IsDataBaseNodeSelected)
                        {
                            Device.Read("VA_DataLoggerSampleInterval", out _DataLoggerSampleInterval);
                            GraphDataPoints = new double[chartItemDefinition.Children.Count];
                            XAxisValues = new double[chartItemDefinition.Children.Count];
                        }
                        else
                        {
                            GraphDataPoints = new double[chartItemDefinition.Children.Count];
                            XAxisValues = new double[chartItemDefinition.Children.Count];
                        }
                    }
                    else
                    {
                        GraphDataPoints = new double[chartItemDefinition.Children.Count];
                        XAxisValues = new double[chartItemDefinition.Children.Count];
                    }
                }
            }
            
            // The dataset wraps the arrays chosen above, so its length is fixed here and the
            // handler only overwrites existing slots.
            TimeSimpleDataset = new TimeSimpleDataset(Definition.Name, this.GraphDataPoints, this.XAxisValues);
            #endregion

            #region Add all components corresponding to Datapoints element to Data Point List

            // i follows the order of Children, so a point's ID equals its child index and its
            // dataset slot.
            int i = 0;
            foreach (IConfigurationElement element in chartItemDefinition.Children)
            {
                DataPointDefinition dataPointDefinition = (DataPointDefinition)element;

                // create the variable for the data point
                IVariable variable = Device.GetOrCreateVariable(dataPointDefinition.Name);

                // A null variable ends the method at once, leaving later children without a point
                // or a subscription.
                if (variable == null) return;

                //add to DataPointList
                DataPoint currentDataPoint = new DataPoint()
                {
                    ID = i,
                    Name = dataPointDefinition.Name,
                    XAxisValue = Convert.ToDouble(dataPointDefinition.Value)
                };

                _DataPoints.Add(currentDataPoint);

                //attach event handler to the variable
                variable.ValueChanged += new ValueChangedDelegate(OnVariableValueChanged);

                i++;

            }

            #endregion

        }

        /// <summary>
        /// Initializes the settings related to the graph creation. 
        /// Sets the cartesian coordinates system , the chart attributes and the panel creation. 
        /// </summary>
        /// <param name="chartItemDefinition">chart item defintion</param>
        private void InitializeChart(ChartItemDefinition chartItemDefinition)
        {
            //Initialize the Cartesian coordinates system.
            //set the Xmin, Ymin, Xmax and Ymax for the Cartesian values on the chart. 
            double lowerYAxisLimit = -5;
            // The default Y range runs 5 below 0 and 5 above 100. For EHO the range follows the
            // pressure unit, reaching 5 percent of a full span below 0 and above it: a span of
            // 5000 gives -250 to 5250, 400 gives -20 to 420, and 35000 gives -1750 to 36750. Any
            // other unit code keeps -5 to 105.
            double upperYAxisLimit = 105;
            if(Device.Identity.DeviceModel.Equals("EHO"))
            {
                switch(((DeviceUI)Device).GetPressureUnit())
                {
                    case 0:
                        //psi
                        lowerYAxisLimit = -250;
                        upperYAxisLimit = 5250;
                        break;
                    case 1:
                        lowerYAxisLimit = -20;
                        upperYAxisLimit = 420;
                        //bar
                        break;
                    case 3:
                        lowerYAxisLimit = -1750;
                        upperYAxisLimit = 36750;
                        //kPa
                        break;
                    default:
                        break;

                } 

                // The X range stays -5 to 105 for every model; only Y varies.
                TimeCoordinate = new CartesianCoordinates(-5, lowerYAxisLimit, 105, upperYAxisLimit);
            }
            else
            {
                TimeCoordinate = new CartesianCoordinates(-5, -5, 105, 105);
            }
            

            //Autoscale the coordinates to the dataset.
            TimeCoordinate.AutoScale(TimeSimpleDataset); 

            //Set the graph area within the panel.
            TimeCoordinate.SetGraphBorderDiagonal(0.14, 0.1, 0.94, 0.80);

            //Create the background color and dash style (solid in this case) for the chart 
            System.Windows.Media.Color color = (System.Windows.Media.Color)
                System.Windows.Media.ColorConverter.ConvertFromString(Definition.Background);
            // Definition.Background is parsed as a WPF color string into the line color, drawn one
            // unit wide and solid; a string ColorConverter cannot parse throws.
            ChartAttrib = new ChartAttribute(color,1, System.Windows.Media.DashStyles.Solid);

            //set the symbol size of the chart 
            ChartAttrib.SetSymbolSize(2);


        }


   
        #region IDisposable

        /// <summary>
        /// Dispose all resources. After dispose called, this object is useless.
        /// </summary>
        public void Dispose()
        {
            // Runs the cleanup, then tells the garbage collector that no finalization is needed
            // for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposable)
        {
            // check if resources should be clean up
            if (isDisposable)
            {
                // Events are cleared before Definition is set to null because ClearChartEvents
                // walks the definition's children and needs Device to look up each variable.
                if (Definition != null && Device != null)
                {
                    this.ClearChartEvents();
                    Definition = null;
                }

                if (this._DataPoints != null)
                {
                    this._DataPoints.Clear();
                    // Because the list is nulled, a handler call that still arrives returns at its
                    // null check on this list.
                    this._DataPoints = null;
                }

                if (this.ControlList != null)
                {
                    // Disposes the child control collection before dropping the reference.
                    this.ControlList.Dispose();
                    this.ControlList = null;
                }

                Controller = null;
                Device = null;
                Container = null;
                ChartAttrib = null;
                TimeSimpleDataset = null;
                // Drops the chart objects so this control no longer holds the dataset, coordinates
                // or attributes.
                TimeCoordinate = null;               
            }
        }


        #endregion
        
        /// <summary>
        /// Clears charting controls events
        /// </summary>
        private void ClearChartEvents()
        {
            ChartItemDefinition chartItemDefinition = Definition as ChartItemDefinition;

            //Clear chart component events
            if ((chartItemDefinition != null) && (chartItemDefinition.Children != null))
            {
                // Walks the same children that BuildLayout subscribed, so each handler added there
                // is removed here.
                foreach (IConfigurationElement element in chartItemDefinition.Children)
                {
                    DataPointDefinition dataPointDefinition = (DataPointDefinition)element;

                    //clear the datapoint change event, for the datapoint corresponding to each dynamic graph component. 
                    IVariable variable = Device.GetOrCreateVariable(dataPointDefinition.Name);

                    // A null variable stops the walk, so later children keep their subscriptions.
                    if (variable == null) return;

                    // Removal works with a new delegate instance because delegates compare equal
                    // when they share target and method.
                    variable.ValueChanged -= new ValueChangedDelegate(OnVariableValueChanged);

                }
            }

        }

        #endregion

        #region IControl Implementation


        /// <summary>
        /// Gets or sets the definition.
        /// </summary>
        /// <value>The definition.</value>
        public ControlDefinition Definition{get;set;}

        /// <summary>
        /// Gets or sets the control collection.
        /// </summary>
        /// <value>The control list.</value>
        public ControlCollection ControlList{get;set;}

        /// <summary>
        /// Gets or sets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public IWidgetController Controller {get;set;}

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>The device.</value>
        public IDevice Device{get;set;}

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            // Asks the device to drop this control; Device must be set.
            Device.RemoveControl(this);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled{get;set;}       

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible{get;set;}

        /// <summary>
        /// Gets or sets the chart attribute.
        /// </summary>
        /// <value>The chart attribute.</value>
        public ChartAttribute ChartAttrib{get;set;}

        /// <summary>
        /// Gets or sets the dataset of the chart.
        /// </summary>
        /// <value>The time simple dataset.</value>
        public TimeSimpleDataset TimeSimpleDataset{get;set;}

        /// <summary>
        /// Gets or sets the coordinates system of the chart.
        /// </summary>
        /// <value>The time coordinate.</value>
        public CartesianCoordinates TimeCoordinate{get;set;}

        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>The container.</value>
        public IDPIContainer Container{get;set;}

        /// <summary>
        /// Adds the child control.
        /// </summary>
        /// <param name="controlDefinition">The control definition.</param>
        public void AddControl(ControlDefinition controlDefinition)
        {

        }

        /// <summary>
        /// Removes the control.
        /// </summary>
        /// <param name="name">The name.</param>
        public void RemoveControl(string name)
        {

        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        /// <param name="dataItem"></param>
        public void Reset(DataItem dataItem)
        {
        }

        /// <summary>
        /// Sets the data context to UI
        /// </summary>
        /// <param name="dataSetValue">The data object</param>
        public void UpdateDataSetValue(object dataSetValue)
        {
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handle the value changed event for the datapoints corresponding to the Chart Component.
        /// </summary>
        /// <param name="sender">Datapoint/variable interface</param>
        /// <param name="args">Value changed event argument which contains the current value</param>
        private void OnVariableValueChanged(object sender, ValueChangedEventArgs args)
        {
            // Invoke runs the update on the UI thread and waits for it; an exception inside the
            // lambda comes back through Invoke and is logged below.
            try
            {
                // get device UI thread to modify UI content
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, 
                    new Action(() =>
                        {         
                            IVariable variable = sender as IVariable;

                            // Null or empty values are ignored, so a slot keeps its last plotted
                            // value.
                            if (variable == null || variable.Value == null || variable.Value.ToString() == string.Empty)
                                return;

                            if (this._DataPoints == null)
                                return;

                            // The lookup by name takes the first match, so with duplicate names
                            // only the first point is updated.
                            DataPoint dataPoint =
                            
                                _DataPoints.Where(DP => DP.Name == variable.Name ).FirstOrDefault();

                            if (dataPoint == null) return;
                            // PST and EFS curve widgets on these models and connections pass the
                            // variable value as the second argument and the configured X value as
                            // the third, the reverse order of the general call at the end, and
                            // then stop.
                            if(Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                            {
                                if (Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus") || Device.Identity.ProtocolType.Equals("RS232") ||
                               Device.Identity.ConnectionType == "solrelio.xters232.serial.bluetooth")
                                {
                                    if (((DeviceUI)Device).WidgetSetName.Equals("PSTCurveWidget") || ((DeviceUI)Device).WidgetSetName.Equals("EFSCurveWidget"))
                                    {
                                        TimeSimpleDataset.SetDataPoint(dataPoint.ID, Convert.ToDouble(variable.Value), dataPoint.XAxisValue);
                                        return;
                                    }
                                }                                
                            }

                            // Data logger widgets on these models scale X by the sample interval;
                            // an X value of 3 with an interval of 10 is plotted at 30.
                            if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                            {
                                if (((DeviceUI)Device).WidgetSetName.Equals("DataLoggerWidget"))
                                {
                                    // Without a sample interval nothing is plotted and the handler
                                    // returns.
                                    if (_DataLoggerSampleInterval != null)
                                    {
                                        // Open torque arrives as one byte. A byte of 128 or more
                                        // (top bit set) is read as signed and plotted by
                                        // magnitude, so 200 becomes -56 and is plotted as 56,
                                        // while smaller bytes plot as 0. A value that is not a
                                        // byte plots nothing.
                                        if (variable.Name.Contains("OpenTorqueAt"))
                                        {
                                            byte torqueValue;
                                            {
                                                if (byte.TryParse(Convert.ToString(variable.Value), out torqueValue))
                                                {
                                                    if ((torqueValue >> 7) == 1)
                                                    {
                                                        sbyte absoluteTorqueValue = (sbyte)(torqueValue);
                                                        TimeSimpleDataset.SetDataPoint(dataPoint.ID, (dataPoint.XAxisValue * Convert.ToInt16(_DataLoggerSampleInterval)), Math.Abs(absoluteTorqueValue));
                                                    }
                                                    else
                                                        TimeSimpleDataset.SetDataPoint(dataPoint.ID, (dataPoint.XAxisValue * Convert.ToInt16(_DataLoggerSampleInterval)), 0);
                                                }
                                            }
                                        }
                                        else if (variable.Name.Contains("CloseTorqueAt"))
                                        {
                                            // Close torque uses the opposite rule: a byte with the
                                            // top bit set plots 0, and a byte below 128 plots as
                                            // it is.
                                            byte torqueValue;
                                            {
                                                if (byte.TryParse(Convert.ToString(variable.Value), out torqueValue))
                                                {
                                                    if ((torqueValue >> 7) == 1)
                                                    {
                                                        TimeSimpleDataset.SetDataPoint(dataPoint.ID, (dataPoint.XAxisValue * Convert.ToInt16(_DataLoggerSampleInterval)), 0);
                                                    }
                                                    else
                                                        TimeSimpleDataset.SetDataPoint(dataPoint.ID, (dataPoint.XAxisValue * Convert.ToInt16(_DataLoggerSampleInterval)), torqueValue);
                                                }
                                            }
                                        }
                                        else
                                            TimeSimpleDataset.SetDataPoint(dataPoint.ID, (dataPoint.XAxisValue * Convert.ToInt16(_DataLoggerSampleInterval)), Convert.ToDouble(variable.Value));
                                        return;
                                    }
                                    return;
                                }
                            }

                            // Update the dataset with the datapoint value and the corresponding XAxisValue.
                            TimeSimpleDataset.SetDataPoint(dataPoint.ID, dataPoint.XAxisValue, Convert.ToDouble(variable.Value));
                        }));                          
            }
            catch (Exception exception)
            {
                // Logs any failure while updating the chart; the exception does not reach the
                // variable's event source.
                SOLRELIO.Log.ErrorException("Exception captured while adding value to StaticChartItemControl",exception);
            }
        }
        #endregion

        #region IUILocalizable Members

        public void OnCultureChanged(string culture)
        {
           
        }
        #endregion
    }

    /// <summary>
    /// Plain holder for an index, a name and an X value, the same fields set on the points built in
    /// BuildLayout; it has no behavior of its own.
    /// </summary>
    public class VADataPoint
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public double XAxisValue { get; set; }

    }
}

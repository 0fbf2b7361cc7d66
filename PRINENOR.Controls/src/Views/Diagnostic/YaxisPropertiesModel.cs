/*
 * Holds the values and allowed ranges for a Y axis settings dialog and previews them on a small
 * sample chart. SetProperty takes the ranges from a ChartItemDefinition and the current values
 * from an existing axis, stores the chart view, then InitilizeChart rebuilds the sample chart with
 * new X and Y axes and labels. After that, setting MinimumValue, MaximumValue, AxisTickSpaceValue,
 * MinorTicksPerMajorValue or LineThicknessValue raises PropertyChanged and redraws the preview
 * through UpdateScale. The lower and upper limit properties only raise notifications, and nothing
 * in this class keeps the values inside them.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using com.quinncurtis.chart2dwpf;
using DPI.Configuration;
using DPI.Common;

namespace PRINENOR.Controls.Views.Diagnostic
{
    /// <summary>
    /// View model of the Yaxis Property window.
    /// </summary>
    public class YaxisPropertiesModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Assigned by SetProperty and drawn into by InitilizeChart and UpdateScale.
        /// </summary>
        private ChartView _sampleChartView;
        /// <summary>
        /// Stays null until InitilizeChart runs, so the value setters use it to tell whether a
        /// preview exists to redraw.
        /// </summary>
        private LinearAxis _sampleYAxis;
        /// <summary>
        /// Shares its coordinates object with the Y axis, so UpdateScale recalculates it whenever
        /// the Y scale changes.
        /// </summary>
        private LinearAxis _sampleXAxis;

        /// <summary>
        /// Together with MinUpperLimit, the allowed range for MinimumValue as given by the chart
        /// item definition.
        /// </summary>
        private int _minLowerLimit;
        public int MinLowerLimit
        {
            get
            {
                return _minLowerLimit;
            }
            set
            {
                _minLowerLimit = value;
                OnPropertyChanged("MinLowerLimit");
            }
        }

        private int _minUpperLimit;
        public int MinUpperLimit
        {
            get
            {
                return _minUpperLimit;
            }
            set
            {
                _minUpperLimit = value;
                OnPropertyChanged("MinUpperLimit");
            }
        }

        private double _minimumValue;
        public double MinimumValue
        {
            get
            {
                return _minimumValue;
            }
            set
            {
                _minimumValue = value;
                OnPropertyChanged("MinimumValue");
                // On the first SetProperty call the axis is still null, so no redraw happens here,
                // and InitilizeChart later reads this value directly. On a later call the old axis
                // exists, so the redraw runs against the previous sample chart before
                // InitilizeChart replaces it.
                if (null != _sampleYAxis)
                {
                    UpdateScale();
                }
            }
        }

        /// <summary>
        /// Together with MaxUpperLimit, the allowed range for MaximumValue.
        /// </summary>
        private int _maxLowerLimit;
        public int MaxLowerLimit
        {
            get
            {
                return _maxLowerLimit;
            }
            set
            {
                _maxLowerLimit = value;
                OnPropertyChanged("MaxLowerLimit");
            }
        }

        private int _maxUpperLimit;
        public int MaxUpperLimit
        {
            get
            {
                return _maxUpperLimit;
            }
            set
            {
                _maxUpperLimit = value;
                OnPropertyChanged("MaxUpperLimit");
            }
        }

        private double _maximumValue;
        public double MaximumValue
        {
            get
            {
                return _maximumValue;
            }
            set
            {
                _maximumValue = value;
                OnPropertyChanged("MaximumValue");
                if (null != _sampleYAxis)
                {
                    UpdateScale();
                }
            }
        }

        /// <summary>
        /// Together with AxisTickSpaceMax, the allowed range for AxisTickSpaceValue.
        /// </summary>
        private double _axisTickSpaceMin;
        public double AxisTickSpaceMin
        {
            get
            {
                return _axisTickSpaceMin;
            }
            set
            {
                _axisTickSpaceMin = value;
                OnPropertyChanged("AxisTickSpaceMin");
            }
        }

        private double _axisTickSpaceMax;
        public double AxisTickSpaceMax
        {
            get
            {
                return _axisTickSpaceMax;
            }
            set
            {
                _axisTickSpaceMax = value;
                OnPropertyChanged("AxisTickSpaceMax");
            }
        }

        private double _axisTickSpaceValue;
        public double AxisTickSpaceValue
        {
            get
            {
                return _axisTickSpaceValue;
            }
            set
            {
                _axisTickSpaceValue = value;
                OnPropertyChanged("AxisTickSpaceValue");
                if (null != _sampleYAxis)
                {
                    UpdateScale();
                }
            }
        }

        /// <summary>
        /// Together with MinorTicksPerMajorUpperLimit, the allowed range for
        /// MinorTicksPerMajorValue.
        /// </summary>
        private int _minorTicksPerMajorLowerLimit;
        public int MinorTicksPerMajorLowerLimit
        {
            get
            {
                return _minorTicksPerMajorLowerLimit;
            }
            set
            {
                _minorTicksPerMajorLowerLimit = value;
                OnPropertyChanged("MinorTicksPerMajorLowerLimit");
            }
        }

        private int _minorTicksPerMajorUpperLimit;
        public int MinorTicksPerMajorUpperLimit
        {
            get
            {
                return _minorTicksPerMajorUpperLimit;
            }
            set
            {
                _minorTicksPerMajorUpperLimit = value;
                OnPropertyChanged("MinorTicksPerMajorUpperLimit");
            }
        }

        private int _minorTicksPerMajorValue;
        public int MinorTicksPerMajorValue
        {
            get
            {
                return _minorTicksPerMajorValue;
            }
            set
            {
                _minorTicksPerMajorValue = value;
                OnPropertyChanged("MinorTicksPerMajorValue");
                if (null != _sampleYAxis)
                {
                    UpdateScale();
                }
            }
        }

        /// <summary>
        /// Together with LineThicknessMax, the allowed range for LineThicknessValue.
        /// </summary>
        private double _lineThicknessMin;
        public double LineThicknessMin
        {
            get
            {
                return _lineThicknessMin;
            }
            set
            {
                _lineThicknessMin = value;
                OnPropertyChanged("LineThicknessMin");
            }
        }

        private double _lineThicknessMax;
        public double LineThicknessMax
        {
            get
            {
                return _lineThicknessMax;
            }
            set
            {
                _lineThicknessMax = value;
                OnPropertyChanged("LineThicknessMax");
            }
        }

        private double _lineThicknessValue;
        public double LineThicknessValue
        {
            get
            {
                return _lineThicknessValue;
            }
            set
            {
                _lineThicknessValue = value;
                OnPropertyChanged("LineThicknessValue");
                if (null != _sampleYAxis)
                {
                    UpdateScale();
                }
            }
        }

        /// <summary>
        /// InitilizeChart reads LineColor from this, so SetProperty must run before InitilizeChart
        /// is called on its own.
        /// </summary>
        public ChartItemDefinition ChartItemDefinition { get; private set; }

        /// <summary>
        /// Set the properties for yaxis
        /// </summary>
        /// <param name="yAxis">Y axis folat for sample chart</param>
        /// <param name="chartItemDefinition">Selected chart item definition</param>
        /// <param name="sampleChartView">Sample chart view</param>
        public void SetProperty(LinearAxis yAxis, ChartItemDefinition chartItemDefinition, ChartView sampleChartView)
        {
            // The definition has to be stored before the limit properties are read from it just
            // below.
            ChartItemDefinition = chartItemDefinition;
            MinLowerLimit = ChartItemDefinition.MinimumScaleMinValue;
            MinUpperLimit = ChartItemDefinition.MinimumScaleMaxValue;
            // The current values come from the passed axis, not from the definition, so the dialog
            // opens showing what that chart uses now.
            MinimumValue = yAxis.GetAxisMin();
            MaxLowerLimit = ChartItemDefinition.MaximumScaleMinValue;
            MaxUpperLimit = ChartItemDefinition.MaximumScaleMaxValue;
            MaximumValue = yAxis.GetAxisMax();
            AxisTickSpaceMin = ChartItemDefinition.AxisTickMin;
            AxisTickSpaceMax = ChartItemDefinition.AxisTickMax;
            AxisTickSpaceValue = yAxis.AxisTickSpace;
            MinorTicksPerMajorLowerLimit = ChartItemDefinition.MinorTicksPerMajorMin;
            MinorTicksPerMajorUpperLimit = ChartItemDefinition.MinorTicksPerMajorMax;
            MinorTicksPerMajorValue = yAxis.AxisMinorTicksPerMajor;
            LineThicknessMin = ChartItemDefinition.LineThicknessMin;
            LineThicknessMax = ChartItemDefinition.LineThicknessMax;
            LineThicknessValue = yAxis.LineWidth;
            // The view is stored only now, just before InitilizeChart dereferences it.
            _sampleChartView = sampleChartView;
            InitilizeChart();
        }

        /// <summary>
        /// Initilize the chart
        /// </summary>
        public void InitilizeChart()
        {
            // Clears the previous axes and labels, so calling this again replaces the preview
            // instead of stacking a second set on top.
            _sampleChartView.ResetChartObjectList();
            ChartFont axisLabelfont = new ChartFont("Calibri", 18, FontStyles.Normal, FontWeights.Bold);
            // The Y scale runs from MinimumValue to MaximumValue, for example 0 to 100, while the
            // X scale is fixed at 0 to 5 because the preview has no data along X.
            CartesianCoordinates coordinates = new CartesianCoordinates(0, 0);
            coordinates.SetScaleStartY(MinimumValue);
            coordinates.SetScaleStopY(MaximumValue);
            coordinates.SetScaleStartX(0);
            coordinates.SetScaleStopX(5);
            coordinates.SetGraphBorderDiagonal(0.1, 0.01, 0.5, 1);

            // WPF's ColorConverter parses the stored color string, such as a color name or hex
            // value, and throws FormatException when it cannot parse it, so a bad LineColor stops
            // the preview from being built.
            ChartAttribute plotAttributes = new ChartAttribute((Color)ColorConverter.ConvertFromString(ChartItemDefinition.LineColor), 1,
                                                               System.Windows.Media.DashStyles.Solid);
            plotAttributes.SetSymbolSize(2);

            // The X axis gets no custom attributes, so it keeps the library defaults and shows
            // only the frame.
            _sampleXAxis = new LinearAxis(coordinates, 0);
            _sampleChartView.AddChartObject(_sampleXAxis);

            _sampleYAxis = new LinearAxis(coordinates, 1);
            _sampleYAxis.SetChartObjAttributes(plotAttributes);
            // The edited values are copied onto the new axis here, because the setters skipped
            // UpdateScale while this axis did not yet exist.
            _sampleYAxis.SetAxisMin(MinimumValue);
            _sampleYAxis.SetAxisMax(MaximumValue);
            _sampleYAxis.SetAxisTickSpace(AxisTickSpaceValue);
            _sampleYAxis.SetAxisMinorTicksPerMajor(MinorTicksPerMajorValue);
            _sampleYAxis.SetLineWidth(LineThicknessValue);
            _sampleChartView.AddChartObject(_sampleYAxis);

            // The labels are tied to the Y axis, so they follow its tick spacing and share its
            // color.
            NumericAxisLabels labels = new NumericAxisLabels(_sampleYAxis);
            labels.SetChartObjAttributes(plotAttributes);
            labels.SetTextFont(axisLabelfont);
            _sampleChartView.AddChartObject(labels);

            // Nothing built above appears on screen until the view is redrawn.
            _sampleChartView.UpdateDraw();
        }

        /// <summary>
        /// Update the scale for Y Axis tick space, minor ticks per major and line thickness
        /// </summary>
        private void UpdateScale()
        {
            // Resets the shared Y scale from the current bounds, for example 10 to 50 after
            // MinimumValue is set to 10. The tick space, minor ticks and width are applied after
            // CalcAutoAxis, so the user's settings end up on the axis rather than the
            // automatically computed ones. Only the Y axis is checked by the callers, but
            // SetProperty sets the X axis and view whenever the Y axis exists.
            _sampleYAxis.ChartObjScale.SetScaleY(MinimumValue, MaximumValue);
            _sampleYAxis.CalcAutoAxis();
            _sampleYAxis.SetAxisTickSpace(AxisTickSpaceValue);
            _sampleYAxis.SetAxisMinorTicksPerMajor(MinorTicksPerMajorValue);
            _sampleYAxis.SetLineWidth(LineThicknessValue);
            _sampleXAxis.CalcAutoAxis();
            _sampleChartView.UpdateDraw();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property so bound dialog controls refresh. With no
        /// subscribers, nothing happens.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

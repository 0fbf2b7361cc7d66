/*
 * Binds one data item as a chart series. Initialize names the control after its definition,
 * attaches the data item, and builds a solid line attribute of width 1 and symbol size 2 from the
 * definition's Background colour string. InitializeDataSet then seeds a time dataset with a single
 * point, named after the data item. Dispose also disposes the data item, so that item's lifetime
 * ends with the control.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Media;

namespace PRINENOR.Controls
{
    using com.quinncurtis.chart2dwpf;
    using DPI.Controls;

    public class VAChartItemControl : DataControl
    {
        public int Index { get; set; }

        public ChartAttribute ChartAttrib { get; set; }

        public bool ChartInitialized { get; set; }

        public VAChartItemControl()
        {
        }

        public override void Initialize()
        {
            try
            {
                Name = Definition.Name;

                //  Set up data item
                //
                SetDataItem(Definition.DataItem);

                base.Initialize();

                if (DataItem == null || Definition == null)
                {
                    return;
                }

                // Background must be a string that the WPF ColorConverter accepts, such as
                // "#FF0000" or "Red". A string it rejects throws, the catch block logs it, and
                // ChartAttrib and DataContext stay unset.
                Color mycolor = (Color)ColorConverter.ConvertFromString(Definition.Background);
                ChartAttrib = new ChartAttribute(mycolor, 1, DashStyles.Solid);
                ChartAttrib.SetSymbolSize(2);

                // Data Context
                //
                DataContext = this;
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Relies on Initialize having set DataItem; the dataset starts with exactly one time/value
        /// pair.
        /// </summary>
        public TimeSimpleDataset InitializeDataSet(double value, ChartCalendar chartCalendar)
        {
            double[] x_value = { value };
            ChartCalendar[] x_time = { chartCalendar };
            return new TimeSimpleDataset(DataItem.Name, x_time, x_value);
        }

        public override void OnCultureChanged(string culture)
        {
            // Only refreshes the labels; base culture handling is not called.
            ApplyLabels();
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable && DataItem != null)
            {
                DataItem.Dispose();
            }

            base.Dispose(isDisposable);
        }
    }
}

// Types of part 002 (PRINENOR.Controls.Views.Diagnostic) that its files use and none of them declares; members as the callers use them.
//
using System.Collections.Generic;
using com.quinncurtis.chart2dwpf;
using DPI.Common;

namespace PRINENOR.Controls.Views.Diagnostic
{
    /// <summary>
    /// The dialog that edits the y axes' properties: one YaxisPropertiesModel per axis, filled from the axis and its chart item.
    /// </summary>
    public partial class SetAxisProperties : System.Windows.Window
    {
        private readonly YaxisPropertiesModel _yAxisProperty;

        public SetAxisProperties(DeviceUI device, ChartItemDefinition chartItemDefinition, LinearAxis yAxis)
        {
            _yAxisProperty = CreateModel(chartItemDefinition, yAxis);
        }

        public SetAxisProperties(DeviceUI device, GraphControlDefinition graphControlDefinition, Dictionary<string, LinearAxis> yAxises)
        {
            YaxisPropertyModelDictionary = new Dictionary<string, YaxisPropertiesModel>();
            foreach (ChartItemDefinition item in graphControlDefinition.Children)
            {
                LinearAxis axis;
                if (item != null && yAxises.TryGetValue(item.Name, out axis))
                    YaxisPropertyModelDictionary[item.Name] = CreateModel(item, axis);
            }
        }

        public Dictionary<string, YaxisPropertiesModel> YaxisPropertyModelDictionary { get; private set; }

        public YaxisPropertiesModel GetYAxisProperty()
        {
            return _yAxisProperty;
        }

        private static YaxisPropertiesModel CreateModel(ChartItemDefinition chartItemDefinition, LinearAxis yAxis)
        {
            var model = new YaxisPropertiesModel();
            model.SetProperty(yAxis, chartItemDefinition, new ChartView());
            return model;
        }
    }
}

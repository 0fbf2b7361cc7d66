/*
 * Opens DetailedSetUpWidget on the device UI with the view-editor flag set to true. Before that,
 * it clears any application-wide property stored under the key false. The method returns true on
 * every path that completes.
 */
using System.Windows;
using DPI.Controls;
using DPI.Configuration;
using DPI.UI;
using DPI.DeviceUI;

namespace PRINENOR.Controls {
    public class ConfigureOperation : OperationBase, IOperation
    {
        public ConfigureOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration) { }

        public bool Execute()
        {
            bool isFromViewEditor = true;
            if (Application.Current.Properties[false] != null)
            {
                Application.Current.Properties[false] = null;
            }

            (Device as DeviceUI).LaunchWidget("DetailedSetUpWidget", isFromViewEditor);
            return true;
        }
    }
}

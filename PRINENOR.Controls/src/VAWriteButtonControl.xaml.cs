/*
 * Button control that sizes and labels itself from its definition and, when clicked, performs the
 * definition's action against the device. Initialize runs the base setup, then applies background,
 * size, margin, control state, localized label and tooltip, and finally enables the button from
 * Definition.Enabled. OnWriteToActuator refuses to act unless the communication status is 0 and
 * data monitoring is on, except inside the widget named "FactorySettingWidget". It then dispatches
 * on ActionType.
 */
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Localization;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PRINENOR.Controls
{
    public partial class VAWriteButtonControl : DPI.Controls.Control
    {
        public VAWriteButtonControl() => InitializeComponent();

        /// <summary>
        /// After a culture change, relocalizes the caption, and the tooltip too but only when one
        /// is defined.
        /// </summary>
        public override void OnCultureChanged(string culture)
        {
            ApplyLabels();
            if (Definition != null && !string.IsNullOrEmpty(Definition.ToolTip))
            {
                ApplyTooltip();
            }
        }

        public override void Initialize()
        {
            try
            {
                base.Initialize();

                if (!string.IsNullOrEmpty(Definition.Background))
                {
                    BrushConverter brushConverter = new BrushConverter();
                    Brush background = (Brush)brushConverter.ConvertFrom(Definition.Background);
                    btnWrite.Background = background;
                }
                if (Definition.MinWidth > 0)
                {
                    btnWrite.MinWidth = Definition.MinWidth;
                }
                // "auto" in any case sets Width to NaN so the button sizes to its content.
                // Otherwise a Width of -1 falls back to 60; for example, Width -1 gives 60 and
                // Width 80 gives 80.
                if (!string.IsNullOrEmpty(Definition.WidthType) && Definition.WidthType.Equals("auto", StringComparison.InvariantCultureIgnoreCase))
                {
                    btnWrite.Width = double.NaN;
                }
                else
                {
                    btnWrite.Width = Definition.Width == -1 ? 60 : Definition.Width;
                }
                if (Definition.Height != -1)
                {
                    btnWrite.Height = Definition.Height;
                }
                if (!string.IsNullOrWhiteSpace(Definition.Margin))
                {
                    // Margin is four comma-separated numbers applied to the control, not the
                    // button. A malformed value throws and is logged, which leaves the rest of
                    // Initialize undone.
                    var usedMargin = base.Definition.Margin.Split(',');
                    base.Margin = new Thickness(Convert.ToDouble(usedMargin[0]), Convert.ToDouble(usedMargin[1]), Convert.ToDouble(usedMargin[2]), Convert.ToDouble(usedMargin[3]));
                }

                ApplyControlState();
                ApplyLabels();

                if (Definition != null && !string.IsNullOrEmpty(Definition.ToolTip))
                {
                    ApplyTooltip();
                }

                DataContext = this;
                // The enabled state from the definition is applied last, after ApplyControlState.
                btnWrite.IsEnabled = base.Definition.Enabled;
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodInfo.GetCurrentMethod().DeclaringType.Name + "." + MethodInfo.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

        private void ApplyLabels()
        {
            btnWrite.Content = Controller.ResourceProvider.GetString(Definition.Label);
        }

        private void ApplyTooltip()
        {
            btnWrite.ToolTip = Controller.ResourceProvider.GetString(Definition.ToolTip);
        }

        private void OnWriteToActuator(object sender, RoutedEventArgs e)
        {
            if (!(Definition is ButtonDefinition buttonDefinition) || Device == null || Controller == null)
            {
                return;
            }

            // Outside the factory settings widget, a nonzero communication status or inactive data
            // monitoring shows the res_NotMonitor error and stops the action.
            if (Controller.Widget.Definition.Name != "FactorySettingWidget")
            {
                if (Device.DataSource.GetCommunicationStatus() != 0 || (Device as DeviceUI).IsDataMonitoring == false)
                {
                    VAMessageBox.Show(Device.ResourceProvider, "res_NotMonitor", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
            }
            // ActionType is matched case-sensitively. A null ActionType or an unknown value
            // does nothing.
            if (!string.IsNullOrEmpty(buttonDefinition.ActionType) && buttonDefinition.ActionType.Equals("UseCase"))
            {
                Device.LaunchUseCase(buttonDefinition.Action);
            }
            else if ("Event".Equals(buttonDefinition.ActionType))
            {
                Controller.ExecuteEvent(buttonDefinition);
            }
            else if ("Operation".Equals(buttonDefinition.ActionType))
            {
                Controller.ExecuteOperation(buttonDefinition);
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Detaches the click handler so the disposed control no longer reacts to button
                // clicks, then clears resources before the base disposal.
                btnWrite.Click -= OnWriteToActuator;
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}

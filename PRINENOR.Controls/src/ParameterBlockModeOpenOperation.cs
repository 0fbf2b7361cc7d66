/*
 * Asks another part of the application to open the parameter popup for an advanced block. It takes
 * the control definition of the first ParameterBlockModeOpenOperation in the widget controller's
 * operation list. When that definition is an AdvancedBlockDefinition, it publishes an
 * UpdateControlEvent named OnVAPopupLaunchEvent that carries the definition's ParameterWidgetName.
 */
using System.Linq;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;
using DPI.UI;
using DPI.Core;
using DPI.Common;
using DPI.DeviceUI;
using VA.Core;

namespace PRINENOR.Controls
{
    public class ParameterBlockModeOpenOperation : OperationBase
    {
        #region Private fields

        /// <summary>
        /// Resolved from the device's Unity container on each call; when the container is null, it
        /// keeps any value from an earlier call.
        /// </summary>
        IEventAggregator _EventAggregator;
        UpdateControlEvent _UpdateControlEvent;
        #endregion Private fields

        #region Constructor

        public ParameterBlockModeOpenOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Always returns true, whether or not the event was published.
        /// </summary>
        public bool Execute()
        {
            if (_WidgetController != null && (_WidgetController as WidgetController).OperationCollection != null
                && (_WidgetController as WidgetController).OperationCollection.Count > 0
                && (_WidgetController as WidgetController).OperationCollection.FirstOrDefault() != null)
            {
                // The definition comes from the first matching operation in the collection, which
                // need not be this instance.
                var controlDefinition = (_WidgetController as WidgetController).OperationCollection.Where<IOperation>(O => O is ParameterBlockModeOpenOperation)
                                                                                    .FirstOrDefault().ControlDefinition;
                if (controlDefinition != null && controlDefinition is AdvancedBlockDefinition)
                {
                    if ((Device as DeviceUI).UnityContainer != null)
                        _EventAggregator = (Device as DPIBase).UnityContainer.Resolve<IEventAggregator>();
                    if (_EventAggregator != null)
                    {
                        _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnVAPopupLaunchEvent", ObjectNode = null, WidgetName = (controlDefinition as AdvancedBlockDefinition).ParameterWidgetName });
                    }
                }
            }
            return true;
        }

        #endregion Public methods
    }
}

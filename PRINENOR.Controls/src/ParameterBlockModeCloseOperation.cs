/*
 * Closes one secondary window of the application. It picks the first active, owned window after
 * the first entry whose Tag is true or that is not topmost.
 */
using System.Windows;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;
using DPI.UI;
using DPI.Core;
using DPI.Common;
using DPI.DeviceUI;

namespace PRINENOR.Controls
{
    public class ParameterBlockModeCloseOperation : OperationBase
    {
        #region Constructor

        public ParameterBlockModeCloseOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {
        }

        #endregion Constructor

        #region Public Methods

        public bool Execute()
        {
            int windowCount = 0;
            // With a single window there is nothing to close, and windowCount greater than zero
            // skips the first entry of Application.Current.Windows.
            if (Application.Current.Windows.Count > 1)
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window != null && windowCount > 0 && window.IsActive)
                    {
                        // A non-null Tag is cast to bool before Topmost is looked at, so the Tag
                        // must hold a bool.
                        if (window.Tag != null && ((bool)window.Tag || (!window.Topmost)))
                        {
                            if (window.Owner != null)
                            {
                                window.Close();
                                break;
                            }
                        }
                    }
                    windowCount++;
                }
            }
            return true;
        }

        #endregion Public methods
    }
}

using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI.Mediators;
using DPI.Network;
using DPI.UI;
using System;
using System.Windows;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Class                 : Com2BaudrateMediator.cs
    /// Description           : Handle COM2 baudrate item
    /// Multilingual Content  : NO
    /// </summary>
    public class Com2BaudrateMediator : WidgetMediatorBase
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dataConfiguration"></param>
        /// <param name="widgetDefinition"></param>
        public Com2BaudrateMediator(string name, IWidgetController dataConfiguration, WidgetDefinition widgetDefinition)
            : base(name, dataConfiguration, widgetDefinition)
        {

        }

        #endregion

        #region Private method

        /// <summary>
        /// Method to check network adapter and update text
        /// </summary>
        private void AddRemoveEnumItem()
        {
            // The adapter value is read fresh on every call, so the text follows the last value
            // held by the device layer rather than a cached copy.
            object dependentValue = null;
            // A failed read leaves the text box unchanged instead of guessing a rate.
            if (StatusCode.IsError(base.Device.Read("VA_NetworkAdaptor", out dependentValue)))
            {
                return;
            }

            if (dependentValue == null)
            {
                return;
            }

            // Only a VAStaticTextBox is handled; any other control type under this name is left
            // alone.
            IControl dependentControl = _DeviceWidget.GetControl("COM2BaudRateValue");
            if (dependentControl == null || !(dependentControl is VAStaticTextBox))
            {
                return;
            }

            // Invoke blocks the calling read thread until the text is set on the UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(
                delegate
                {
                    // Adapter values 0, 1 and 2 show 9600; every other value, including negatives,
                    // shows 19200. A value outside the Int16 range makes Convert throw here.
                    if ((Convert.ToInt16(dependentValue) == 0) || (Convert.ToInt16(dependentValue) == 1) || (Convert.ToInt16(dependentValue) == 2))
                        (dependentControl as VAStaticTextBox).Text = "9600";
                    else
                        (dependentControl as VAStaticTextBox).Text = "19200";
                });
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Before device read the values from the device
        /// </summary>
        /// <param name="itemsToReadCollection">Item collection</param>
        public override void BeforeReadItems(ItemCollection itemsToReadCollection)
        {
            base.BeforeReadItems(itemsToReadCollection);

            // Called both before and after a read so the text reflects the adapter value on either
            // side of the read.
            this.AddRemoveEnumItem();
        }

        /// <summary>
        /// After device read the values from the device
        /// </summary>
        /// <param name="source">Source</param>
        /// <param name="eventArgs">Event arguments</param>
        public override void AfterReadItems(object source, DPI.Client.ResultValueItemsEventArgs eventArgs)
        {
            base.AfterReadItems(source, eventArgs);

            this.AddRemoveEnumItem();
        }

        #endregion
    }
}

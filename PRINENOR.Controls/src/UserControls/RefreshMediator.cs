/*
 * After a write completes, re-reads the child variables of each written variable so the widget can
 * show current device values. AfterWriteItems looks up each written item's name in the device
 * configuration's "variableSection" and collects the names of that variable's
 * FDAVariableDefinition children. It then issues one synchronous Device.Read for all of them and
 * asks the widget to refresh. Nothing is read when the result list is empty, the section is
 * missing or no written item has children. The explicit interface members forward to the base
 * mediator's Name, Device and Dispose.
 */
using DPI.Client;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.DeviceUI.Mediators;
using DPI.UI;
using System;

namespace PRINENOR.Controls.UserControls
{
    public class RefreshMediator : WidgetMediatorBase, IWidgetMediator, IDisposable
    {
        public RefreshMediator(string name, IWidgetController dataConfiguration, WidgetDefinition widgetDefinition) : base(name, dataConfiguration, widgetDefinition)
        {
        }

        public override void AfterWriteItems(object source, ResultItemsEventArgs eventArgs)
        {
            // Null or empty write results mean there is nothing to read back, so the method
            // returns without touching the device.
            if (eventArgs != null && eventArgs.ItemResultCollection != null && eventArgs.ItemResultCollection.Count > 0)
            {
                // Operation is always a write, hence EMPTY. We need to call read to update UserInterface with
                // the latest values
                var configurationSection = base.Device.FDADeviceConfiguration.GetSection("variableSection");
                if (configurationSection == null)
                {
                    return;
                }

                ItemCollection requestItemCollection = new ItemCollection();
                ItemValueResultCollection valueResultCollection = new ItemValueResultCollection();
                DiagnosticInfoCollection diagnosticInfoCollection = new DiagnosticInfoCollection();
                foreach (ItemResult itemResult in eventArgs.ItemResultCollection)
                {
                    // Only written items that resolve to an FDAVariableDefinition with at least
                    // one child contribute, and only their children are queued, not the written
                    // item itself. For example, writing a parent with children A and B queues
                    // reads for A and B.
                    if (configurationSection.GetElement(itemResult.Name) is FDAVariableDefinition fdaVariableDefinition
                        && fdaVariableDefinition.Children != null && fdaVariableDefinition.Children.Count > 0)
                    {
                        foreach (IConfigurationElement baseConfigurationElement in fdaVariableDefinition.Children)
                        {
                            var fdaVariableChildDefinition = (FDAVariableDefinition)baseConfigurationElement;
                            requestItemCollection.Add(new Item
                            {
                                Name = fdaVariableChildDefinition.Name
                            });
                        }
                    }
                }

                if (requestItemCollection != null && requestItemCollection.Count > 0)
                {
                    // The read runs before RefreshAsync, so the widget refresh is requested only
                    // after the child values have been fetched.
                    Device.Read(new OperationContext(), requestItemCollection, out valueResultCollection, out diagnosticInfoCollection);
                    _DeviceWidget.RefreshAsync();
                }
            }
        }

        string IWidgetMediator.Name => base.Name;

        DPI.Network.IDevice IWidgetMediator.Device { get => Device; set => Device = value; }

        void IDisposable.Dispose() => Dispose();
    }
}

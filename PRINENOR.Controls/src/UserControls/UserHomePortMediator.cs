/*
 * Widget mediator that keeps the base mediator's behavior for completed reads and writes, since
 * both overrides only forward to WidgetMediatorBase. It exposes the base Name, Device and Dispose
 * through explicit IWidgetMediator and IDisposable implementations.
 */
using DPI.Client;
using DPI.Common;
using DPI.DeviceUI.Mediators;
using DPI.UI;
using System;

namespace PRINENOR.Controls.UserControls
{
    public class UserHomePortMediator : WidgetMediatorBase, IWidgetMediator, IDisposable
    {
        public UserHomePortMediator(string name, IWidgetController dataConfiguration, WidgetDefinition widgetDefinition) : base(name, dataConfiguration, widgetDefinition)
        {
        }

        public override void AfterWriteItems(object source, ResultItemsEventArgs eventArgs) => base.AfterWriteItems(source, eventArgs);

        public override void AfterReadItems(object source, ResultValueItemsEventArgs eventArgs) => base.AfterReadItems(source, eventArgs);

        string IWidgetMediator.Name => base.Name;

        DPI.Network.IDevice IWidgetMediator.Device { get => Device; set => Device = value; }

        void IDisposable.Dispose() => Dispose();
    }
}

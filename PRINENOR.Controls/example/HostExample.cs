// The host's part: build the container, event aggregator and strings, then the navigation view model.
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Example
{
    public static class HostExample
    {
        public static NavigationViewModel CreateNavigation()
        {
            IDPIContainer container = new DPIContainer();
            IEventAggregator events = new EventAggregator();
            container.RegisterInstance<IEventAggregator>(events);
            var strings = new ResourceProvider();
            strings.Add("res_ApplicationTitle", "Actuator configuration");
            return new NavigationViewModel(container, events, strings);
        }
    }
}

// Types of part 002 (PRINENOR.Controls.ViewModels.RTSActuatorType) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.RTSActuatorType
{
    // RTSActuatorTypeView 的视图模型；Close 与 ResourceProvider 来自 BaseViewModel
    public partial class RTSActuatorTypeViewModel : global::PRINENOR.Controls.BaseViewModel
    {
        public RTSActuatorTypeViewModel(global::DPI.UI.IDPIContainer unityContainer, global::Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, global::DPI.Client.ClientFDADevice device)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
        }
        public virtual void SendCommand(int actuatorType) { }
    }
}

// Types of part 002 (PRINENOR.Controls.ViewModels.Common) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.Common
{
    // SetConnectionPasswordView 的视图模型；Close 与 ResourceProvider 来自 BaseViewModel
    public partial class SetConnectionPasswordViewModel : global::PRINENOR.Controls.BaseViewModel
    {
        public SetConnectionPasswordViewModel(global::DPI.UI.IDPIContainer unityContainer, global::Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, global::DPI.Client.ClientFDADevice device)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
        }
        public virtual string ConnectionPassword { get; set; }
        public virtual bool ShowPasswordEnabled { get; set; }
        public virtual void Save(object parameter) { }
    }
}

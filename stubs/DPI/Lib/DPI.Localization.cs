// Stand-in for DPI.Localization (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Localization
{
    public partial class ActuatorDisplayScreenshotViewModel
    {
        public ActuatorDisplayScreenshotViewModel() { }
        public ActuatorDisplayScreenshotViewModel(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Client.ClientFDADevice p2) { }
        public virtual event global::System.Action Close;
        public virtual void Dispose() { }
        public virtual global::DPI.Localization.ResourceProvider ResourceProvider { get; set; }
        public virtual void StopReadingDisplayData() { }
    }
    public partial class ComputerNode : global::DPI.Windows.INode
    {
        public ComputerNode() { }
        public virtual string Acceleration { get; set; }
        public virtual void AddChild(object p0) { Childrens = global::DPI.Windows.NodeChildren.Add(Childrens, p0, null); }
        public virtual object Address { get; set; }
        public virtual string BaudRate { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Windows.INode> Childrens { get; set; }
        public virtual string ComPort { get; set; }
        public virtual string Delay { get; set; }
        public virtual global::DPI.Common.DeviceTag DeviceTag { get; set; }
        public virtual string DisplayString { get; set; }
        public virtual void Dispose() { }
        public virtual global::System.Guid Guid { get; set; }
        public virtual global::System.Windows.Media.ImageSource Icon { get; set; }
        public virtual string ID { get; set; }
        public virtual string IPAddress { get; set; }
        public virtual string IPPort { get; set; }
        public virtual bool IsDTM { get; set; }
        public virtual bool IsEncrypted { get; set; }
        public virtual bool IsExpanded { get; set; }
        public virtual bool IsMultidropEnabled { get; set; }
        public virtual bool IsSchedulerEnabled { get; set; }
        public virtual bool IsSelected { get; set; }
        public virtual bool IsSupported { get; set; }
        public virtual string Label { get; set; }
        public virtual string MasterType { get; set; }
        public virtual int Mode { get; set; }
        public virtual string MultiplexerAddressRange { get; set; }
        public virtual string Name { get; set; }
        public virtual string Parity { get; set; }
        public virtual int PrimaryKey { get; set; }
        public virtual void RemoveChild(object p0) { Childrens?.Remove(p0 as global::DPI.Windows.INode); }
        public virtual string StopBit { get; set; }
        public virtual object Type { get; set; }
        public virtual string UserName { get; set; }
    }
    public partial class MenuDefinition
    {
        public MenuDefinition() { }
    }
    public partial class MenuGroupDefinition : global::PRINENOR.IConfigurationElement
    {
        public MenuGroupDefinition() { }
        public virtual string Background { get; set; }
        public virtual global::DPI.Configuration.ReadOnlyObservableConfigurationElementCollection Children { get; set; }
        public virtual object DataItem { get; set; }
        public virtual void Dispose() { }
        public virtual string Foreground { get; set; }
        public virtual object GetElement(string p0) => global::DPI.ElementLookup.ByName(Children, p0);
        public virtual string Label { get; set; }
        public virtual string Margin { get; set; }
        public virtual string Name { get; set; }
        public virtual global::PRINENOR.IConfigurationElement Parent { get; set; }
        public virtual bool ShowUnit { get; set; }
        public virtual string TextAlignment { get; set; }
        public virtual object TypeOf { get; set; }
        public virtual object Value { get; set; }
        public virtual int Width { get; set; }
    }
}

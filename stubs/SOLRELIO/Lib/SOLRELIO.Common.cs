// Stand-in for SOLRELIO.Common (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Common
{
    public enum CommState { Monitoring }
    public partial class ControlDefinition
    {
        public ControlDefinition() { }
        public virtual string Access { get; set; }
        public virtual string Background { get; set; }
        public virtual global::System.Collections.Generic.List<global::SOLRELIO.Common.ControlDefinition> Children { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual string EnableIf { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual bool IsCollapsed { get; set; }
        public virtual string Label { get; set; }
        public virtual string Margin { get; set; }
        public virtual string Name { get; set; }
        public virtual bool Visible { get; set; }
        public virtual string VisibleIf { get; set; }
    }
    public partial class CurrentApplicationType
    {
        public CurrentApplicationType() { }
        public static bool ISDTM { get; set; }
        public static bool ISSNAPON { get; set; }
    }
    public partial class DatabaseDirectoryNode
    {
        public DatabaseDirectoryNode() { }
    }
    public delegate void DeviceReadCallback(global::DPI.Client.ReadResponse response);
    public partial class DiagnosticInfo : global::DPI.Common.DiagnosticInfo
    {
        public DiagnosticInfo() { }
        public virtual object StatusCode { get; set; }
    }
    public partial class DiagnosticInfoCollection
    {
        public DiagnosticInfoCollection() { }
    }
    // The mode of a protocol view's child node (INode.Mode holds it as an int).
    public enum FieldbusVersion { MODBUS, RDM, MODBUSOVERTCP, XTERSCP, XTERCP, HARTCLASSICBTXTERCP, XTERP, RTSACP, HART, HARTMULTIPLEXER }
    public partial class ImageDefinition
    {
        public ImageDefinition() { }
        public virtual string ImageSource { get; set; }
        public virtual object NavigationEvent { get; set; }
        public virtual string Value { get; set; }
    }
    public partial class ImageStateDefinition
    {
        public ImageStateDefinition() { }
        public virtual object ActionType { get; set; }
        public virtual global::System.Collections.Generic.List<object> Children { get; set; }
        public virtual string DefaultState { get; set; }
        public virtual int Height { get; set; }
        public virtual string Margin { get; set; }
        public virtual object Type { get; set; }
    }
    public partial class IOStatus
    {
        public IOStatus() { }
    }
    public partial class ItemResult
    {
        public ItemResult() { }
        public virtual global::SOLRELIO.Common.StatusCode StatusCode { get; set; }
    }
    public partial class ItemValue : global::SOLRELIO.ItemValueCollection
    {
        public ItemValue() { }
        public ItemValue(string p0, int p1) { Value = p1; }
        public virtual object Value { get; set; }
    }
    public partial class ItemValueResult : global::DPI.Data.ItemValueResult
    {
        public ItemValueResult() { }
        public virtual object Value { get => base.Value; set => base.Value = value; }
    }
    public partial class LabelDefinition
    {
        public LabelDefinition() { }
        public virtual string Background { get; set; }
        public virtual int LabelWidth { get; set; }
        public virtual string Margin { get; set; }
        public virtual string TextAlignment { get; set; }
        public virtual string Type { get; set; }
        public virtual int Width { get; set; }
    }
    public partial class OperationContext : global::DPI.Common.OperationContext
    {
        public OperationContext() { }
        public virtual int NumberOfRetry { get; set; }
        public virtual int Priority { get; set; }
    }
    public partial class ProgressBarDefinition
    {
        public ProgressBarDefinition() { }
        public virtual double Maximum { get; set; }
        public virtual double Minimum { get; set; }
    }
    public partial class ReadResponse
    {
        public ReadResponse() { }
    }
    public partial class SOLRELIOSystemException : global::System.Exception
    {
        public SOLRELIOSystemException() { }
    }
    public partial class StatusCode : global::DPI.Common.StatusCode
    {
        public StatusCode() { }
        public static global::SOLRELIO.Common.StatusCode Bad { get; set; } = new global::SOLRELIO.Common.StatusCode { Code = global::DPI.Common.StatusCode.Bad.Code };
        public static global::DPI.Common.StatusCode Good { get; set; } = global::DPI.Common.StatusCode.Good;
        public static bool IsDeviceBusy(object p0) => default;
        public static bool IsError(object p0) => global::DPI.Common.StatusCode.IsError(p0);
        public static bool IsGood(object p0) => global::DPI.Common.StatusCode.IsGood(p0);
    }
    public partial class TableLayoutDefinition : global::SOLRELIO.Common.ControlDefinition
    {
        public TableLayoutDefinition() { }
        public virtual string Access { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual string EnableIf { get; set; }
        public virtual object Visible { get; set; }
        public virtual string VisibleIf { get; set; }
    }
    public partial class TextDefinition : global::SOLRELIO.Common.ControlDefinition
    {
        public TextDefinition() { }
        public virtual object Enabled { get; set; }
        public virtual object IncludeIf { get; set; }
        public virtual string Label { get; set; }
        public virtual string Name { get; set; }
        public virtual object Visible { get; set; }
    }
}

// Stand-in for PRINENOR (PRINENOR library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace PRINENOR
{
    public partial class AppLocalizationConverter
    {
        public AppLocalizationConverter() { }
        public static global::DPI.Localization.IResourceProvider AppResourceProvider { get; set; }
    }
    public partial class ChartAttribute
    {
        public ChartAttribute() { }
        public ChartAttribute(global::System.Windows.Media.Color p0, int p1, global::System.Windows.Media.DashStyle p2) { }
        public ChartAttribute(global::System.Windows.Media.Color p0, double p1, global::System.Windows.Media.DashStyle p2, global::System.Windows.Media.Color p3) { }
        public virtual void SetFillFlag(bool p0) { }
        public virtual void SetLineFlag(bool p0) { }
        public virtual void SetSymbolSize(object p0) { }
    }
    public partial class DataItem : global::DPI.Data.IDataItem
    {
        public DataItem() { }
        public virtual bool Checked { get; set; }
        public virtual string DataItemBorderBrushColor { get; set; }
        public virtual string DataItemTooltip { get; set; }
        public virtual bool DataItemTooltipIsEnable { get; set; }
        public virtual global::DPI.IElementDefinition Definition { get; set; }
        public virtual object DeviceValue { get; set; }
        public virtual event global::System.EventHandler<global::DPI.Data.DataItemEventArgs> DeviceValueChanged;
        public virtual void Dispose() { }
        public virtual bool Enabled { get; set; }
        public virtual void ForceSetDeviceValue(global::DPI.Data.ItemValueResult p0) { }
        public virtual string GetDeviceEnumText() => default;
        public virtual bool IsBtnToActuatorEnable { get; set; }
        public virtual bool IsBtnToDataSetEnable { get; set; }
        public virtual bool IsHot { get; set; }
        public virtual string Name { get; set; }
        public virtual object OldValue { get; set; }
        public virtual event global::System.EventHandler<global::System.ComponentModel.PropertyChangedEventArgs> PropertyChanged;
        public virtual void SetCharacterizationValue(object p0) { }
        public virtual void SetDeviceValue(global::DPI.Data.ItemValueResult p0) { }
        public virtual void SetDeviceValueInternal(object p0) { }
        public virtual void SetUserValue(object p0) { }
        public virtual void SetValue(object p0) { }
        public virtual string Text { get; set; }
        public virtual void UpdateRelatedItem(global::DPI.Data.ItemValueResult p0) { }
        public virtual event global::System.EventHandler<global::DPI.Data.DataItemEventArgs> UserChangedDataItem;
        public virtual global::SOLRELIO.ItemValueCollection UserValue { get; set; }
        public virtual bool Value { get; set; }
        public virtual bool Visible { get; set; }
    }
    public partial interface IConfigurationElement
    {
        string Background { get; }
        global::System.Collections.Generic.List<global::PRINENOR.IConfigurationElement> Children { get; }
        object DataItem { get; }
        void Dispose();
        string Foreground { get; }
        object GetElement(string p0);
        string Label { get; }
        string Margin { get; }
        string Name { get; set; }
        global::PRINENOR.IConfigurationElement Parent { get; }
        bool ShowUnit { get; }
        string TextAlignment { get; }
        object TypeOf { get; }
        object Value { get; }
        int Width { get; }
    }
    public partial interface IOperation { }
    public partial class Log
    {
        public Log() { }
        public static void AuditLog(string p0, string p1, string p2, global::DPI.Common.EventCategories p3) { }
        public static void Debug(string p0) { }
        public static void Error(int p0, string p1, string p2) { }
        public static void Error(object p0) { }
        public static void ErrorException(int p0, string p1, string p2, object p3) { }
        public static void ErrorException(int p0, string p1, string p2, global::System.Exception p3, object p4) { }
        public static void ErrorException(object p0, object p1) { }
        public static void Fatal(int p0, string p1, string p2) { }
        public static void Info(string p0) { }
        public static void Info(int p0, string p1, string p2) { }
        public static void WriteMessage(int p0, string p1, string p2) { }
    }
}

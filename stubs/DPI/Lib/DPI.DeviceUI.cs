// Stand-in for DPI.DeviceUI (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.DeviceUI
{
    public partial class CoreConstants
    {
        public CoreConstants() { }
        public virtual string CONNECTIONTYPE { get; set; }
        public virtual string FactorySettingWidget { get; set; }
        public virtual string IsLoadConfiguration { get; set; }
        public virtual string IsServiceRunning { get; set; }
        public virtual string UInt16 { get; set; }
        public virtual string VA_Bus { get; set; }
    }
    public partial class DeviceModel
    {
        public DeviceModel() { }
        public virtual object EFS { get; set; }
        public virtual object F01 { get; set; }
        public virtual object HART_MODEM { get; set; }
        public virtual object HART_MUX { get; set; }
        public virtual object ICON2000 { get; set; }
        public virtual object ICON3000 { get; set; }
        public virtual object RTS { get; set; }
        public virtual object RTSACP { get; set; }
        public virtual object XTE3000 { get; set; }
        public virtual object XTERS232 { get; set; }
    }
    public partial class Enums
    {
        public Enums() { }
        public virtual global::DPI.DeviceUI.StationCommStatus StationCommStatus { get; set; }
    }
    public partial class OperationBase
    {
        public OperationBase() { }
        public OperationBase(global::DPI.UI.IWidgetController p0) { _WidgetController = p0; Device = p0?.Device; ResourceProvider = p0?.ResourceProvider; }
        public virtual global::DPI.UI.IWidgetController _WidgetController { get; set; }
        public virtual global::DPI.Network.CommunicationStatus CommunicationStatus { get; set; }
        public virtual global::DPI.Common.ControlDefinition ControlDefinition { get; set; }
        public virtual global::DPI.DeviceUI.CoreConstants CoreConstants { get; set; }
        public virtual global::DPI.Network.IDevice Device { get; set; }
        public virtual global::DPI.Client.DeviceCommunicationStatus DeviceCommunicationStatus { get; set; }
        public virtual global::DPI.DeviceUI.DeviceModel DeviceModel { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { }
        public virtual global::DPI.DeviceUI.Enums Enums { get; set; }
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
        public virtual global::DPI.DeviceUI.User User { get; set; }
        // An operation is looked up in its controller's collection by its class name.
        public virtual string Name => GetType().Name;
        public virtual global::DPI.DeviceUI.ValveControlConstant ValveControlConstant { get; set; }
        public virtual global::DPI.DeviceUI.ValveControlUtilities ValveControlUtilities { get; set; }
        public virtual global::DPI.DeviceUI.VATextResources VATextResources { get; set; }
        public virtual global::DPI.DeviceUI.VAUIConstants VAUIConstants { get; set; }
        public virtual global::DPI.DeviceUI.WellKnownStatusCodes WellKnownStatusCodes { get; set; }
    }
    public partial class SoftwareVersionIds
    {
        public SoftwareVersionIds() { }
        public virtual int NewProductPositionVariable { get; set; }
        public virtual int NewProductVariable { get; set; }
    }
    public partial class StationCommStatus
    {
        public StationCommStatus() { }
        public virtual int STATUS_INSTALATION_RECORDED_ON_FILE { get; set; }
    }
    public partial class TxtDatasetValue
    {
        public TxtDatasetValue() { }
        public virtual string Text { get; set; }
    }
    public partial class User
    {
        public User() { }
        public enum UserLevel { Undefined, AllUsersOperator, Supervisor }
    }
    public partial class ValveControlConstant
    {
        public ValveControlConstant() { }
        public virtual string CONNECTIONTYPE { get; set; }
        public virtual string DEVICEMODELICON3000 { get; set; }
        public virtual string DEVICEMODELXTE3000 { get; set; }
        public virtual string SOFTWAREVERSIONID { get; set; }
        public virtual string VA_ACTUATOR_COMMAND { get; set; }
        public virtual string VA_ERROR_MODE { get; set; }
        public virtual string VA_LOCALMODE { get; set; }
        public virtual string VA_LOOP_CURRENT_MODE { get; set; }
        public virtual string VA_RESET_ACTIVE_ALARM_WARNING { get; set; }
        public virtual string VA_SETUPMODE { get; set; }
        public virtual string VA_STOPMODE { get; set; }
        public virtual string XTERS232_USERID { get; set; }
    }
    public partial class ValveControlUtilities
    {
        public ValveControlUtilities() { }
        public virtual global::DPI.DeviceUI.SoftwareVersionIds SoftwareVersionIds { get; set; }
    }
    public partial class VATextRangeCommandControl
    {
        public VATextRangeCommandControl() { }
        public virtual global::DPI.DeviceUI.TxtDatasetValue txtDatasetValue { get; set; }
    }
    public partial class VATextResources
    {
        public VATextResources() { }
        public virtual object Label_Active { get; set; }
        public virtual object Label_Inactive { get; set; }
    }
    public partial class VAUIConstants
    {
        public const string EFS = "EFS";
        public const string EHO = "EHO";
        public const string F01 = "F01";
        public const string HQDCM32 = "HQDCM32";
        public const string HQDCM33 = "HQDCM33";
        public const string ICON2000 = "ICON2000";
        public const string ICON3000 = "ICON3000";
        public const string M2CP = "M2CP";
        public const string Model500 = "Model500";
        public const string MPA = "MPA";
        public const string RTS = "RTS";
        public const string TEC2 = "TEC2";
        public const string TEC2000 = "TEC2000";
        public const string XTE3000 = "XTE3000";
    }
    public partial class WellKnownStatusCodes
    {
        public WellKnownStatusCodes() { }
        public virtual int Good { get; set; }
    }
}

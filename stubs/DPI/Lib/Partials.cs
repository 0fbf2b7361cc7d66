// Stand-in for DPI.Common, DPI.Controls, DPI.Localization, DPI.UI (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Common
{
    public partial class VAWindowControl
    {
        public static void ShowHelpFile(string p0) { }
    }
}
namespace DPI.Controls
{
    public partial class Control
    {
        public virtual void ApplyControlState() { }
        public virtual void Close() { }
        public virtual global::DPI.UI.IDPIContainer Container { get; set; }
        public virtual global::DPI.UI.IWidgetController Controller { get; set; }
        public virtual global::DPI.IElementDefinition Definition { get; set; }
        public virtual global::DPI.Network.IDevice Device { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual bool Enabled { get; set; }
        public virtual void Initialize() { }
        public virtual void OnCultureChanged(string culture) { }
        public virtual bool Visible { get; set; }
    }
    public partial class DataControl
    {
        protected virtual void ApplyControlState() { }
        protected virtual void ApplyLabels() { }
        public virtual void Close() { }
        public virtual global::DPI.Network.CommunicationStatus CommunicationStatus { get; set; }
        public virtual global::DPI.UI.IDPIContainer Container { get; set; }
        public virtual string ControlLabel { get; set; }
        public virtual global::DPI.UI.IWidgetController Controller { get; set; }
        public virtual string ControlName { get; set; }
        public virtual global::DPI.Controls.ControlStyle ControlStyle { get; set; }
        public virtual object ControlType { get; set; }
        public virtual global::DPI.Common.ControlDefinition CreateControlDefinition() => default;
        public virtual global::DPI.Data.DataItem DataItem { get; set; }
        public virtual global::DPI.Common.ControlDefinition Definition { get; set; }
        public virtual global::DPI.Network.IDevice Device { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { Dispose(true); }
        public virtual bool Enabled { get; set; }
        public virtual string EnumText { get; set; }
        public virtual global::DPI.Core.GlobalSetting GlobalSetting { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual void Initialize() { }
        public virtual void InitializeConverter() { }
        public virtual global::DPI.Common.IOStatus IOStatus { get; set; }
        public virtual string LabelText { get; set; }
        public virtual void OnCultureChanged(string culture) { }
        public virtual void Reset(global::DPI.Data.DataItem dataItem) { }
        // A data item given by name is the controller's bindable item of that name.
        public virtual void SetDataItem(object p0) { DataItem = p0 as global::DPI.Data.DataItem ?? Controller?.GetOrCreateBindableDataItem(p0?.ToString()); }
        public virtual void SetLabelText(string p0) { LabelText = p0; }
        public virtual void SetStatus(global::DPI.Common.IOStatus p0) { IOStatus = p0; }
        public virtual void SetUnitDataItem(object p0) { }
        public virtual string Text { get; set; }
        public virtual string UnitText { get; set; }
        public virtual void UpdateDataSetValue(object dataSetvalue) { }
        public virtual void UpdateText() { }
        public virtual bool Visible { get; set; }
    }
    public partial class ImageStateControl
    {
        public virtual global::DPI.UI.IDPIContainer Container { get; set; }
        public virtual global::DPI.UI.IWidgetController Controller { get; set; }
        public virtual void DataItem_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e) { }
        public virtual global::DPI.IElementDefinition Definition { get; set; }
        public virtual global::DPI.Network.Device Device { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual global::System.Windows.Controls.Image Icon { get; set; }
        public virtual void Initialize() { }
    }
    public partial class TabItemControl
    {
        public virtual global::DPI.UI.IDPIContainer Container { get; set; }
        public virtual object Controller { get; set; }
        public virtual global::DPI.IElementDefinition Definition { get; set; }
        public virtual global::DPI.Network.Device Device { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { Dispose(true); }
        public virtual void Initialize() { }
        public virtual void InitializeComponent() { }
        public virtual global::DPI.Controls.TxtBlockDcs txtBlockDcs { get; set; }
        public virtual global::DPI.Controls.TxtBlockLoopNum txtBlockLoopNum { get; set; }
        public virtual global::DPI.Controls.TxtBlockMtl txtBlockMtl { get; set; }
        public virtual global::DPI.Controls.TxtBlockMuxAdd txtBlockMuxAdd { get; set; }
        public virtual global::DPI.Controls.TxtBlockNode txtBlockNode { get; set; }
        public virtual global::DPI.Controls.TxtBlockNotes txtBlockNotes { get; set; }
    }
    public partial class WidgetControl
    {
        public virtual global::DPI.Controls.CommunicationStatusTypes CommunicationStatusTypes { get; set; }
        public virtual global::DPI.UI.IDPIContainer Container { get; set; }
        public virtual global::DPI.UI.IWidgetController Controller { get; set; }
        public virtual global::DPI.UI.ControlCollection ControlList { get; set; } = new global::DPI.UI.ControlCollection();
        public virtual global::DPI.Common.WidgetDefinition Definition { get; set; }
        public virtual global::DPI.Client.ClientFDADevice Device { get; set; }
        public virtual bool IsReadOnce { get; set; }
    }
    public partial class WindowControl
    {
        public virtual global::DPI.Controls.BtnAddTask btnAddTask { get; set; }
        public virtual global::DPI.Controls.BtnCancel btnCancel { get; set; }
        public virtual global::DPI.Controls.BtnClose btnClose { get; set; }
        public virtual global::DPI.Controls.BtnDeleteTask btnDeleteTask { get; set; }
        public virtual global::DPI.Controls.BtnFilter btnFilter { get; set; }
        public virtual global::DPI.Controls.BtnGroup btnGroup { get; set; }
        public virtual global::DPI.Controls.BtnHelp btnHelp { get; set; }
        public virtual global::DPI.Controls.BtnOk btnOk { get; set; }
        public virtual global::DPI.Controls.BtnOK btnOK { get; set; }
        public virtual global::DPI.Controls.BtnOpen btnOpen { get; set; }
        public virtual global::DPI.Controls.BtnPrint btnPrint { get; set; }
        public virtual global::DPI.Controls.BtnProperties btnProperties { get; set; }
        public virtual global::DPI.Controls.BtnRefresh btnRefresh { get; set; }
        public virtual global::DPI.Controls.BtnSave btnSave { get; set; }
        public virtual global::DPI.Controls.BtnShowAll btnShowAll { get; set; }
        public virtual global::DPI.Controls.BtnSort btnSort { get; set; }
        public virtual global::DPI.Controls.CFGFileRegion CFGFileRegion { get; set; }
        public virtual global::DPI.Controls.ChkAllowPowredMode chkAllowPowredMode { get; set; }
        public virtual global::DPI.Controls.ChkEmersonFieldbusEnabled chkEmersonFieldbusEnabled { get; set; }
        public virtual global::DPI.Controls.ChkEnableScheduler chkEnableScheduler { get; set; }
        public virtual global::DPI.Controls.ChkMultiDropEnabled chkMultiDropEnabled { get; set; }
        public virtual global::DPI.Controls.ChkNICardEnabled chkNICardEnabled { get; set; }
        public virtual global::System.Windows.Controls.DataGrid dgAuditLog { get; set; }
        public virtual global::DPI.Controls.DgCurrent dgCurrent { get; set; }
        public virtual global::DPI.Controls.DgHistory dgHistory { get; set; }
        public virtual void DisplaySettingsChanged(object sender, global::System.EventArgs e) { }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { Dispose(true); }
        public virtual global::DPI.Common.EventCategories EventCategories { get; set; }
        public virtual global::DPI.Controls.GbDate gbDate { get; set; }
        public virtual global::DPI.Controls.GbEvents gbEvents { get; set; }
        public virtual global::DPI.Controls.GbHartSetting gbHartSetting { get; set; }
        public virtual global::DPI.Controls.GbSortby gbSortby { get; set; }
        public virtual global::DPI.Controls.GbTags gbTags { get; set; }
        public virtual global::DPI.Controls.GbThenby1 gbThenby1 { get; set; }
        public virtual global::DPI.Controls.GbThenby2 gbThenby2 { get; set; }
        public virtual global::DPI.Controls.GbThenby3 gbThenby3 { get; set; }
        public virtual global::DPI.Controls.GbUsers gbUsers { get; set; }
        public virtual global::DPI.Core.GlobalSetting GlobalSetting { get; set; }
        public virtual void InitializeComponent() { }
        public virtual global::DPI.Controls.RbFirstOrderbyAsc rbFirstOrderbyAsc { get; set; }
        public virtual global::DPI.Controls.RbFirstOrderbyDes rbFirstOrderbyDes { get; set; }
        public virtual global::DPI.Controls.RbFourthOrderbyAsc rbFourthOrderbyAsc { get; set; }
        public virtual global::DPI.Controls.RbFourthOrderbyDes rbFourthOrderbyDes { get; set; }
        public virtual global::DPI.Controls.RbSecondOrderbyAsc rbSecondOrderbyAsc { get; set; }
        public virtual global::DPI.Controls.RbSecondOrderbyDes rbSecondOrderbyDes { get; set; }
        public virtual global::DPI.Controls.RbThirdOrderbyAsc rbThirdOrderbyAsc { get; set; }
        public virtual global::DPI.Controls.RbThirdOrderbyDes rbThirdOrderbyDes { get; set; }
        public virtual global::DPI.Controls.RegistryDetails RegistryDetails { get; set; }
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
        public virtual global::DPI.Controls.ResourceProviderDictionary ResourceProviderDictionary { get; set; }
        public virtual global::DPI.Controls.TabCurrent tabCurrent { get; set; }
        public virtual global::DPI.Controls.TabHistory tabHistory { get; set; }
        public virtual global::DPI.Controls.TAGGROUP TAGGROUP { get; set; }
        public virtual global::DPI.Controls.TbPreference tbPreference { get; set; }
        public virtual global::DPI.Controls.TbScheduler tbScheduler { get; set; }
        public virtual global::DPI.Controls.TbTag tbTag { get; set; }
        public virtual global::DPI.Controls.TxtAcceleration txtAcceleration { get; set; }
        public virtual global::DPI.Controls.TxtActuatorModel txtActuatorModel { get; set; }
        public virtual global::DPI.Controls.TxtActuatorSn txtActuatorSn { get; set; }
        public virtual global::DPI.Controls.TxtActuatorType txtActuatorType { get; set; }
        public virtual global::DPI.Controls.TxtAddress txtAddress { get; set; }
        public virtual global::DPI.Controls.TxtBaudRate txtBaudRate { get; set; }
        public virtual global::DPI.Controls.TxtBlockTag txtBlockTag { get; set; }
        public virtual global::System.Windows.Controls.TextBox txtBoxTag { get; set; }
        public virtual global::DPI.Controls.TxtComPort txtComPort { get; set; }
        public virtual global::DPI.Controls.TxtDataBaseTag txtDataBaseTag { get; set; }
        public virtual global::System.Windows.Controls.TextBlock txtDescription { get; set; }
        public virtual global::DPI.Controls.TxtDeviceTag txtDeviceTag { get; set; }
        public virtual global::DPI.Controls.TxtFrom txtFrom { get; set; }
        public virtual global::DPI.Controls.TxtMasterType txtMasterType { get; set; }
        public virtual global::DPI.Controls.TxtMode txtMode { get; set; }
        public virtual global::DPI.Controls.TxtMSec txtMSec { get; set; }
        public virtual global::DPI.Controls.TxtOnlyEventsMatchmsg txtOnlyEventsMatchmsg { get; set; }
        public virtual global::DPI.Controls.TxtParity txtParity { get; set; }
        public virtual global::DPI.Controls.TxtRange txtRange { get; set; }
        public virtual global::DPI.Controls.TxtRestartNote txtRestartNote { get; set; }
        public virtual global::DPI.Controls.TxtScanforMultiplexer txtScanforMultiplexer { get; set; }
        public virtual global::DPI.Controls.TxtStopBits txtStopBits { get; set; }
        public virtual global::DPI.Controls.TxtTagType txtTagType { get; set; }
        public virtual global::DPI.Controls.TxtTimeOutDelay txtTimeOutDelay { get; set; }
        public virtual global::DPI.Controls.TxtTo txtTo { get; set; }
        public virtual global::DPI.UI.IDPIContainer UnityContainer { get; set; }
        public virtual void WindowClosed(object sender, global::System.EventArgs e) { }
        public virtual void WindowClosing(object sender, global::System.ComponentModel.CancelEventArgs e) { }
        public virtual void WindowKeyDown(object sender, global::System.Windows.Input.KeyEventArgs e) { }
    }
    public partial class WindowWithOutClose
    {
        public virtual global::DPI.Controls.BtnCancel btnCancel { get; set; }
        public virtual global::DPI.Controls.BtnHelp btnHelp { get; set; }
        public virtual global::DPI.Controls.BtnOk btnOk { get; set; }
        public virtual global::DPI.Controls.BtnOK btnOK { get; set; }
        public virtual global::DPI.Controls.ChkApply chkApply { get; set; }
        public virtual global::DPI.Controls.ChkBox chkBox { get; set; }
        public virtual global::DPI.UI.IDPIContainer Container { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { Dispose(true); }
        public virtual void InitializeComponent() { }
        public virtual global::System.Windows.IInputElement lstTag { get; set; }
        public virtual global::DPI.Controls.RdChange rdChange { get; set; }
        public virtual global::DPI.Controls.RdMerge rdMerge { get; set; }
        public virtual global::DPI.Controls.RdReplace rdReplace { get; set; }
        public virtual global::DPI.Controls.RdSkip rdSkip { get; set; }
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
        public virtual global::DPI.Controls.TxtDatasets txtDatasets { get; set; }
        public virtual global::DPI.Controls.TxtFile txtFile { get; set; }
        public virtual global::DPI.Controls.TxtIfCreatenewDBMsg txtIfCreatenewDBMsg { get; set; }
        public virtual global::DPI.Controls.TxtNewTag txtNewTag { get; set; }
        public virtual global::System.Windows.Controls.TextBox txtNewTagName { get; set; }
        public virtual global::DPI.Controls.TxtNoTagsinDbmsg txtNoTagsinDbmsg { get; set; }
        public virtual global::DPI.Controls.TxtOneorMoreTagsDBMsg txtOneorMoreTagsDBMsg { get; set; }
        public virtual global::DPI.Controls.TxtTags txtTags { get; set; }
        public virtual void WindowClosed(object sender, global::System.EventArgs e) { }
        public virtual void WindowKeyDown(object sender, global::System.Windows.Input.KeyEventArgs e) { }
    }
}
namespace DPI.Localization
{
    public partial interface IResourceProvider
    {
        string GetCurrentUICulture();
        event global::DPI.Controls.LanguageChangedDelegate LanguageChanged;
    }
    public partial class ResourceProvider
    {
        public virtual string GetCurrentUICulture() => global::System.Globalization.CultureInfo.CurrentUICulture.Name;
        public virtual event global::DPI.Controls.LanguageChangedDelegate LanguageChanged;
    }
}
namespace DPI.UI
{
    public partial interface IDPIContainer
    {
        global::Microsoft.Practices.Unity.IUnityContainer CreateChildContainer();
    }
    public partial class VAWindowControl
    {
        protected virtual void Dispose(bool isDisposable) { }
    }
}

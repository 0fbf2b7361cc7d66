// Stand-in for DPI.Controls (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Controls
{
    public partial class AppLocalizationConverter : global::PRINENOR.AppLocalizationConverter
    {
        public AppLocalizationConverter() { }
        public static global::DPI.Localization.IResourceProvider AppResourceProvider { get; set; }
    }
    public partial class BtnAddTask
    {
        public BtnAddTask() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnCancel
    {
        public BtnCancel() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnClose
    {
        public BtnClose() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnDeleteTask
    {
        public BtnDeleteTask() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnFilter
    {
        public BtnFilter() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnGroup
    {
        public BtnGroup() { }
        public virtual global::System.Collections.Generic.List<object> Children { get; set; }
    }
    public partial class BtnHelp
    {
        public BtnHelp() { }
        public virtual string CommandParameter { get; set; }
        public virtual string Content { get; set; }
    }
    public partial class BtnOk
    {
        public BtnOk() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnOK
    {
        public BtnOK() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnOpen
    {
        public BtnOpen() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnPrint
    {
        public BtnPrint() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnProperties
    {
        public BtnProperties() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnRefresh
    {
        public BtnRefresh() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnSave
    {
        public BtnSave() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnShowAll
    {
        public BtnShowAll() { }
        public virtual string Content { get; set; }
    }
    public partial class BtnSort
    {
        public BtnSort() { }
        public virtual string Content { get; set; }
    }
    public partial class CFGFileRegion
    {
        public CFGFileRegion() { }
        public virtual int Custom { get; set; }
        public virtual int Italy { get; set; }
        public virtual int ROW { get; set; }
    }
    public partial class ChkAllowPowredMode
    {
        public ChkAllowPowredMode() { }
        public virtual string Content { get; set; }
    }
    public partial class ChkApply
    {
        public ChkApply() { }
        public virtual string Content { get; set; }
    }
    public partial class ChkBox
    {
        public ChkBox() { }
        public virtual string Content { get; set; }
    }
    public partial class ChkEmersonFieldbusEnabled
    {
        public ChkEmersonFieldbusEnabled() { }
        public virtual string Content { get; set; }
    }
    public partial class ChkEnableScheduler
    {
        public ChkEnableScheduler() { }
        public virtual string Content { get; set; }
    }
    public partial class ChkMultiDropEnabled
    {
        public ChkMultiDropEnabled() { }
        public virtual string Content { get; set; }
    }
    public partial class ChkNICardEnabled
    {
        public ChkNICardEnabled() { }
        public virtual string Content { get; set; }
    }
    public partial class CommunicationStatusTypes
    {
        public CommunicationStatusTypes() { }
        public virtual int Ready { get; set; }
    }
    public partial class ControlDefinitionData
    {
        public ControlDefinitionData() { }
        public virtual bool CanPrint { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Controls.ControlDefinitionData> Children { get; set; }
        public virtual global::Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object> Command { get; set; }
        public virtual string CommandName { get; set; }
        public virtual string DisabledIconPath { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual string EnableIf { get; set; }
        public virtual object IncludeIf { get; set; }
        public virtual string Label { get; set; }
        public virtual object LaunchModeIf { get; set; }
        public virtual object LicensedIf { get; set; }
        public virtual string MouseoverIconPath { get; set; }
        public virtual string Name { get; set; }
        public virtual object ObjectInfo { get; set; }
        public virtual string PrivilegeIf { get; set; }
        public virtual string ShortCutKey { get; set; }
        public virtual string SmallIconPath { get; set; }
        public virtual object Source { get; set; }
    }
    public enum ControlStyle { Select, LineSelect, WaveSelect, LineStyleControl, WaveStyleControl, Normal, LineText, WaveText, Text, Line, Wave, Write }
    public partial class DeviceControlFactory : global::DPI.ControlFactory
    {
        public DeviceControlFactory() { }
        public virtual object CreateControl(global::DPI.UI.IWidgetController p0, global::DPI.Controls.WidgetControl p1, global::DPI.Common.TabItemDefinition p2) => default;
        public virtual void CreateWidget(global::DPI.UI.IDPIContainer p0, global::DPI.Client.ClientFDADevice p1, object p2, object p3) { }
    }
    // The scheduler window's data grids.
    public partial class DgCurrent : global::System.Windows.Controls.DataGrid
    {
        public DgCurrent() { }
    }
    public partial class DgHistory : global::System.Windows.Controls.DataGrid
    {
        public DgHistory() { }
    }
    public partial class GbDate
    {
        public GbDate() { }
        public virtual string Header { get; set; }
    }
    public partial class GbEvents
    {
        public GbEvents() { }
        public virtual string Header { get; set; }
    }
    public partial class GbHartSetting
    {
        public GbHartSetting() { }
        public virtual string Header { get; set; }
    }
    public partial class GbSortby
    {
        public GbSortby() { }
        public virtual string Header { get; set; }
    }
    public partial class GbTags
    {
        public GbTags() { }
        public virtual string Header { get; set; }
    }
    public partial class GbThenby1
    {
        public GbThenby1() { }
        public virtual string Header { get; set; }
    }
    public partial class GbThenby2
    {
        public GbThenby2() { }
        public virtual string Header { get; set; }
    }
    public partial class GbThenby3
    {
        public GbThenby3() { }
        public virtual string Header { get; set; }
    }
    public partial class GbUsers
    {
        public GbUsers() { }
        public virtual string Header { get; set; }
    }
    public delegate void LanguageChangedDelegate(string culture);
    public partial class RbFirstOrderbyAsc
    {
        public RbFirstOrderbyAsc() { }
        public virtual string Content { get; set; }
    }
    public partial class RbFirstOrderbyDes
    {
        public RbFirstOrderbyDes() { }
        public virtual string Content { get; set; }
    }
    public partial class RbFourthOrderbyAsc
    {
        public RbFourthOrderbyAsc() { }
        public virtual string Content { get; set; }
    }
    public partial class RbFourthOrderbyDes
    {
        public RbFourthOrderbyDes() { }
        public virtual string Content { get; set; }
    }
    public partial class RbSecondOrderbyAsc
    {
        public RbSecondOrderbyAsc() { }
        public virtual string Content { get; set; }
    }
    public partial class RbSecondOrderbyDes
    {
        public RbSecondOrderbyDes() { }
        public virtual string Content { get; set; }
    }
    public partial class RbThirdOrderbyAsc
    {
        public RbThirdOrderbyAsc() { }
        public virtual string Content { get; set; }
    }
    public partial class RbThirdOrderbyDes
    {
        public RbThirdOrderbyDes() { }
        public virtual string Content { get; set; }
    }
    public partial class RdChange
    {
        public RdChange() { }
        public virtual string Content { get; set; }
    }
    public partial class RdMerge
    {
        public RdMerge() { }
        public virtual string Content { get; set; }
    }
    public partial class RdReplace
    {
        public RdReplace() { }
        public virtual string Content { get; set; }
    }
    public partial class RdSkip
    {
        public RdSkip() { }
        public virtual string Content { get; set; }
    }
    public partial class RegistryDetails
    {
        public RegistryDetails() { }
        public virtual global::System.Collections.Generic.Dictionary<string, string> DicRegValues { get; set; }
        public virtual void Read() { }
    }
    public partial class ResourceProviderDictionary
    {
        public ResourceProviderDictionary() { }
        public virtual global::DPI.Controls.StringItems StringItems { get; set; }
    }
    public partial class StringItems
    {
        public StringItems() { }
        public virtual string res_ApplicationTitle { get; set; }
        public virtual object res_Apply { get; set; }
        public virtual object res_Close { get; set; }
        public virtual object res_EventLogFilter { get; set; }
        public virtual string res_EventNumberValidationMessage { get; set; }
        public virtual object res_Help { get; set; }
        public virtual object res_SelectAllCategory { get; set; }
    }
    public partial class TabControlLayout
    {
        public TabControlLayout() { }
        public virtual global::DPI.UI.IWidgetController Controller { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Controls.TabItemControl> ControlList { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Controls.TabItemControl> Items { get; set; }
        public virtual int SelectedIndex { get; set; }
    }
    public partial class TabCurrent
    {
        public TabCurrent() { }
        public virtual string Header { get; set; }
    }
    public partial class TabHistory
    {
        public TabHistory() { }
        public virtual string Header { get; set; }
    }
    public partial class TableControl
    {
        public TableControl() { }
    }
    // A grid of rows of elements (its columns, items and layout are the DataGrid's).
    public partial class TableLayoutControl : global::System.Windows.Controls.DataGrid
    {
        public TableLayoutControl() { }
        public virtual global::DPI.UI.ControlCollection ControlList { get; set; }
        public virtual global::DPI.IElementDefinition Definition { get; set; }
        public virtual void Initialize() { }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::System.Collections.ObjectModel.ObservableCollection<global::System.Windows.UIElement>> TableRows { get; set; } = new global::System.Collections.ObjectModel.ObservableCollection<global::System.Collections.ObjectModel.ObservableCollection<global::System.Windows.UIElement>>();
    }
    public partial class TAGGROUP
    {
        public TAGGROUP() { }
        public virtual int DEVICE { get; set; }
        public virtual int MISCELLANEOUS { get; set; }
        public virtual int NONSTATION { get; set; }
        public virtual int STATION { get; set; }
    }
    public partial class TbPreference
    {
        public TbPreference() { }
        public virtual global::System.Windows.Controls.ItemCollection Items { get; set; }
    }
    public partial class TbScheduler
    {
        public TbScheduler() { }
        public virtual double Height { get; set; }
        public virtual global::System.Windows.Controls.ItemCollection Items { get; set; }
        public virtual double Width { get; set; }
    }
    public partial class TbTag
    {
        public TbTag() { }
        public virtual string Header { get; set; }
    }
    public partial class TxtAcceleration
    {
        public TxtAcceleration() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtActuatorModel
    {
        public TxtActuatorModel() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtActuatorSn
    {
        public TxtActuatorSn() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtActuatorType
    {
        public TxtActuatorType() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtAddress
    {
        public TxtAddress() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtBaudRate
    {
        public TxtBaudRate() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtBlockDcs
    {
        public TxtBlockDcs() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtBlockLoopNum
    {
        public TxtBlockLoopNum() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtBlockMtl
    {
        public TxtBlockMtl() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtBlockMuxAdd
    {
        public TxtBlockMuxAdd() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtBlockNode
    {
        public TxtBlockNode() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtBlockNotes
    {
        public TxtBlockNotes() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtBlockTag
    {
        public TxtBlockTag() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtComPort
    {
        public TxtComPort() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtDataBaseTag
    {
        public TxtDataBaseTag() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtDatasets
    {
        public TxtDatasets() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtDeviceTag
    {
        public TxtDeviceTag() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtFile
    {
        public TxtFile() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtFrom
    {
        public TxtFrom() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtIfCreatenewDBMsg
    {
        public TxtIfCreatenewDBMsg() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtMasterType
    {
        public TxtMasterType() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtMode
    {
        public TxtMode() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtMSec
    {
        public TxtMSec() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtNewTag
    {
        public TxtNewTag() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtNoTagsinDbmsg
    {
        public TxtNoTagsinDbmsg() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtOneorMoreTagsDBMsg
    {
        public TxtOneorMoreTagsDBMsg() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtOnlyEventsMatchmsg
    {
        public TxtOnlyEventsMatchmsg() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtParity
    {
        public TxtParity() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtRange
    {
        public TxtRange() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtRestartNote
    {
        public TxtRestartNote() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtScanforMultiplexer
    {
        public TxtScanforMultiplexer() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtStopBits
    {
        public TxtStopBits() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtTags
    {
        public TxtTags() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtTagType
    {
        public TxtTagType() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtTimeOutDelay
    {
        public TxtTimeOutDelay() { }
        public virtual string Text { get; set; }
    }
    public partial class TxtTo
    {
        public TxtTo() { }
        public virtual string Text { get; set; }
    }
}

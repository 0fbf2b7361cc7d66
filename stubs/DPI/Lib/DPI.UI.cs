// Stand-in for DPI.UI (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.UI
{
    // Orders strings so that runs of digits compare by their number ("Item2" before "Item10").
    public partial class AlphanumComparatorFast : global::System.Collections.Generic.IComparer<string>
    {
        public AlphanumComparatorFast() { }
        public int Compare(string x, string y)
        {
            if (x == null || y == null) return string.CompareOrdinal(x, y);
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                bool xDigit = char.IsDigit(x[i]), yDigit = char.IsDigit(y[j]);
                int iEnd = i, jEnd = j;
                while (iEnd < x.Length && char.IsDigit(x[iEnd]) == xDigit) iEnd++;
                while (jEnd < y.Length && char.IsDigit(y[jEnd]) == yDigit) jEnd++;
                string xRun = x.Substring(i, iEnd - i), yRun = y.Substring(j, jEnd - j);
                int result;
                if (xDigit && yDigit)
                {
                    string xNum = xRun.TrimStart('0'), yNum = yRun.TrimStart('0');
                    result = xNum.Length != yNum.Length ? xNum.Length.CompareTo(yNum.Length) : string.CompareOrdinal(xNum, yNum);
                }
                else
                {
                    result = string.Compare(xRun, yRun, global::System.StringComparison.CurrentCulture);
                }
                if (result != 0) return result;
                i = iEnd; j = jEnd;
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
    public partial class ControlCollection : global::System.Collections.Generic.List<global::DPI.UI.IControl>
    {
        public ControlCollection() { }
        public virtual void Dispose() { }
    }
    public enum DatasetType { TimeMultiAxesDataSet, PositionMultiAxesDataSet, ElapsedTimeMultiAxesDataSet, DedicatedStatusMonitor, DedicatedDetailSetup, DedicatedFacotrySetting, DedicatedProfile, ActiveDatabase, EditDatabase, FactoryDatabase, ProfileDatabase, CommonDatabase, Timestamp, Position, ElapsedTime }
    public partial class DPITask
    {
        public DPITask() { }
        public virtual double ExportedRegisterCount { get; set; }
        public virtual string ID { get; set; }
    }
    public partial class FDIControlViewModel
    {
        public FDIControlViewModel() { }
        public FDIControlViewModel(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Client.ClientFDADevice p2) { }
        public virtual event global::System.Action Close;
        public virtual void Dispose() { }
        public virtual bool IsDeviceConnected { get; set; }
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
    }
    public partial interface IControl
    {
        global::DPI.Common.ControlDefinition Definition { get; }
        void Reset(global::DPI.Data.DataItem dataItem);
        void UpdateDataSetValue(object p0);
        bool Visible { get; set; }
    }
    public partial interface IWidgetController
    {
        global::DPI.Data.DataItemCollection BindableItemCollection { get; }
        void CancelRequests();
        void ClearHotItem(string p0);
        void Close();
        global::DPI.Common.WidgetDefinition Definition { get; set; }
        global::DPI.Client.ClientFDADevice Device { get; set; }
        void Dispose();
        bool ExecuteEvent(object p0);
        bool ExecuteOperation(object p0);
        global::DPI.UI.IControl GetControl(object p0);
        global::DPI.UI.IControl GetControlByControlTtype(string p0, string p1);
        global::DPI.Data.ItemValueCollection GetHotItems();
        global::DPI.Data.DataItem GetItem(object p0);
        global::DPI.Data.ItemCollection GetItemsToReadCollection(bool p0);
        global::DPI.Data.DataItem GetOrCreateBindableDataItem(string p0);
        global::DPI.Data.ItemCollection GetPortAndPositionRawItemsToRead();
        global::DPI.Data.ItemCollection GetPortItemsToRead();
        void Initialize();
        bool IsDirty { get; }
        bool IsSubscribable { get; set; }
        string Name { get; }
        void RefreshAsync();
        void RefreshSync(out global::DPI.Common.StatusCode p0, bool p1);
        void RefreshSync(out global::DPI.Common.StatusCode p0);
        global::DPI.Localization.IResourceProvider ResourceProvider { get; }
        void Subscribe();
        void SubscribeItem(string p0);
        void UnSubscribe();
        // Set to the widget controls of DPI and SOLRELIO, dynamic widgets and tab layouts; read for its IsReadOnce and Definition.
        dynamic Widget { get; set; }
        global::System.Collections.Generic.List<global::DPI.Client.IDeviceDataSubscription> WidgetSubscriptions { get; }
        global::DPI.Common.StatusCode WriteItem(object p0);
    }
    public partial class MenuItemDefinition
    {
        public MenuItemDefinition() { }
        public virtual bool CanPrint { get; set; }
        public virtual global::DPI.Configuration.ReadOnlyObservableConfigurationElementCollection Children { get; set; }
        public virtual string CommandName { get; set; }
        public virtual string DisabledIconPath { get; set; }
        public virtual string DocumentPath { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual string EnableIf { get; set; }
        public virtual object IncludeIf { get; set; }
        public virtual string Label { get; set; }
        public virtual object LaunchModeIf { get; set; }
        public virtual object LicensedIf { get; set; }
        public virtual string MouseoverIconPath { get; set; }
        public virtual string Name { get; set; }
        public virtual string PlaceHolder { get; set; }
        public virtual string PrivilegeIf { get; set; }
        public virtual string ShortCutKey { get; set; }
        public virtual string SmallIconPath { get; set; }
        public virtual object Source { get; set; }
        public virtual string TypeOf { get; set; }
        public virtual string VisibleIf { get; set; }
    }
    public partial class ModifyStrokeLimitsViewModel
    {
        public ModifyStrokeLimitsViewModel() { }
        public ModifyStrokeLimitsViewModel(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Client.ClientFDADevice p2) { }
        public virtual event global::System.Action Close;
        public virtual void Dispose() { }
        public virtual bool ModifyLimit(string p0, float p1) => default;
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
    }
    public partial class SelfCalibrationStatusViewModel
    {
        public SelfCalibrationStatusViewModel() { }
        public SelfCalibrationStatusViewModel(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Client.ClientFDADevice p2) { }
        public virtual event global::System.Action Close;
        public virtual void Dispose() { }
        public virtual string Status { get; set; }
    }
    public partial class SubscriptionEvent
    {
        public SubscriptionEvent() { }
        public virtual global::DPI.Client.ReadResponse Response { get; set; }
    }
    public partial class TxtDatasetValue
    {
        public TxtDatasetValue() { }
        public virtual string Text { get; set; }
    }
    public partial class UIHelper
    {
        public UIHelper() { }
        // The first element of type T named childName under parent in the visual tree, or null.
        public static T FindChild<T>(global::System.Windows.DependencyObject parent, string childName) where T : global::System.Windows.DependencyObject
        {
            if (parent == null) return null;
            int count = global::System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = global::System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                var element = child as global::System.Windows.FrameworkElement;
                if (child is T && (string.IsNullOrEmpty(childName) || (element != null && element.Name == childName)))
                    return (T)child;
                var found = FindChild<T>(child, childName);
                if (found != null) return found;
            }
            return null;
        }
    }
    public partial class VATextRangeControl
    {
        public VATextRangeControl() { }
        public virtual global::DPI.UI.TxtDatasetValue txtDatasetValue { get; set; }
        public virtual global::System.Windows.Visibility Visibility { get; set; }
    }
    public partial class WidgetController : global::DPI.UI.IWidgetController
    {
        public WidgetController() { }
        public WidgetController(global::DPI.Network.IDevice p0) { Device = p0 as global::DPI.Client.ClientFDADevice; }
        public virtual object _SessionID { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Client.IDeviceDataSubscription> _Subscriptions { get; set; }
        public static string ArchiveOperationText { get; set; }
        public virtual global::DPI.Data.DataItemCollection BindableItemCollection { get; set; }
        public virtual void CancelRequests() { }
        public virtual bool CanSubscribe() => default;
        public virtual void ClearHotItem(string p0) { var item = GetItem(p0); if (item != null) item.IsHot = false; }
        public virtual void Close() { }
        public virtual global::DPI.Client.IDeviceDataSubscription CreateSubscription(global::DPI.SubscriptionDefinition subscriptionDefintion) => default;
        public virtual global::DPI.Common.WidgetDefinition Definition { get; set; }
        public virtual global::DPI.Client.ClientFDADevice Device { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { }
        public virtual bool ExecuteEvent(object p0) => default;
        public virtual bool ExecuteOperation(object p0) => default;
        public static string FFLoadConfigurationOperationText { get; set; }
        public virtual global::DPI.UI.IControl GetControl(object p0) => default;
        public virtual global::DPI.UI.IControl GetControlByControlTtype(string p0, string p1) => default;
        // The values the user changed and has not written yet.
        public virtual global::DPI.Data.ItemValueCollection GetHotItems()
        {
            var hot = new global::DPI.Data.ItemValueCollection();
            if (BindableItemCollection != null) foreach (var item in BindableItemCollection) if (item.IsHot) hot.Add(new global::DPI.Common.ItemValue(item.Name, item.UserValue));
            return hot;
        }
        public virtual global::DPI.Data.DataItem GetItem(object p0) => p0 != null && BindableItemCollection != null && BindableItemCollection.Contains(p0.ToString()) ? BindableItemCollection[p0.ToString()] as global::DPI.Data.DataItem : null;
        public virtual global::DPI.Data.ItemCollection GetItemsToReadCollection(bool p0) => default;
        public virtual global::DPI.Data.DataItem GetOrCreateBindableDataItem(string p0)
        {
            var item = GetItem(p0);
            if (item == null && p0 != null) (BindableItemCollection ?? (BindableItemCollection = new global::DPI.Data.DataItemCollection())).Add(item = new global::DPI.Data.DataItem { Name = p0 });
            return item;
        }
        public virtual global::DPI.Data.ItemCollection GetPortAndPositionRawItemsToRead() => default;
        public virtual global::DPI.Data.ItemCollection GetPortItemsToRead() => default;
        public virtual void Initialize() { }
        public virtual void InitializeSubscriptions() { }
        public virtual bool IsAutoStopAfterOneCompleRead { get; set; }
        public virtual bool IsDirty { get; set; }
        public virtual bool IsHot { get; set; }
        public virtual bool IsSubscribable { get; set; }
        public static string LoadConfigurationOperationText { get; set; }
        public static string LoadDataSetOperationText { get; set; }
        public virtual string Name { get; set; }
        public virtual int NumberOfSubscriptionExecuted { get; set; }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.IOperation> OperationCollection { get; set; } = new global::System.Collections.Generic.List<global::PRINENOR.IOperation>();
        public virtual void RefreshAsync() { }
        public virtual void RefreshAsync(global::DPI.Data.ItemCollection p0) { }
        public virtual void RefreshSync(out global::DPI.Common.StatusCode p0, bool p1) { p0 = default; }
        public virtual void RefreshSync(out global::DPI.Common.StatusCode p0) { p0 = default; }
        public virtual void RegisterDeviceValueChangedEvent(object p0) { }
        public virtual global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::DPI.Data.DataItem>> RelatedItemToBindableItemMap { get; set; }
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
        public static string SaveDataSetOperationText { get; set; }
        public virtual void Subscribe() { }
        public virtual void SubscribeItem(global::DPI.Data.Item p0, ref global::DPI.Client.IDeviceDataSubscription p1) { }
        public virtual void SubscribeItem(string p0) { }
        protected virtual void Subscription_DeviceSubscriptionEvent(object sender, global::DPI.UI.SubscriptionEvent eventArgs) { }
        public virtual void UnSubscribe() { }
        public virtual void UnsubscribeItem(object p0) { }
        public virtual void UpdateItemsValue(global::DPI.Data.ItemValueResultCollection valueResultCollection, global::DPI.Common.DiagnosticInfoCollection diagnosticInfoCollection) { }
        public virtual dynamic Widget { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Client.IDeviceDataSubscription> WidgetSubscriptions { get; set; } = new global::System.Collections.Generic.List<global::DPI.Client.IDeviceDataSubscription>();
        public virtual void WriteHotItems(global::DPI.Data.ItemValueCollection p0) { }
        public virtual global::DPI.Common.StatusCode WriteItem(object p0) => global::DPI.Common.StatusCode.Bad;
        public static string XTE3KHARTLoadConfigurationOperationText { get; set; }
        public static string XTERS232LoadConfigurationOperationText { get; set; }
    }
}

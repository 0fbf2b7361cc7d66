// Types of part 002 (PRINENOR.Controls.ViewModels.Diagnostic) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.Diagnostic
{
    // AdvancedDiagnosticsWidget 的视图模型；BasicChartOperations 是按图表类型选定的 Time/Position/ElapsedMultiAxesChart
    public partial class DiagnosticWidgetViewModel
    {
        public DiagnosticWidgetViewModel() { }
        public DiagnosticWidgetViewModel(global::DPI.UI.IDPIContainer unityContainer, global::Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, global::DPI.Client.ClientFDADevice device, global::DPI.Common.ControlDefinition controlDefinition, global::System.Windows.Controls.UserControl deviceWorkArea)
        {
            UnityContainer = unityContainer;
        }
        public virtual string ActuatorMode { get; set; }
        public virtual global::PRINENOR.Controls.ViewModels.Diagnostic.IBasicChartOperations BasicChartOperations { get; set; }
        public virtual string DeviceStatus { get; set; }
        public virtual void DisableSaveDatasetButton() { }
        public virtual void EnableControlsAfterStopPolling() { }
        public virtual double GetPositionPercent() => default;
        public virtual void InitializeChartType(object chartType, global::com.quinncurtis.chart2dwpf.ChartView chartView, global::System.Windows.Controls.WrapPanel wrapPanel) { }
        public virtual bool IsCloseBtnEnable { get; set; }
        public virtual bool IsCloseOperation { get; set; }
        public virtual bool IsOpenBtnEnable { get; set; }
        public virtual bool IsOpenOperation { get; set; }
        public virtual bool IsPSTBtnEnable { get; set; }
        public virtual bool IsPSTOperation { get; set; }
        public virtual bool IsStopBtnEnable { get; set; }
        public virtual string PositionPercent { get; set; }
        public virtual object PSTProgressStatusValue { get; set; }
        public virtual void StartPolling() { }
        public virtual void StopPolling() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Data.InformationData> SummaryInfo { get; set; }
        public virtual global::DPI.UI.IDPIContainer UnityContainer { get; set; }
        public virtual bool XTE_StartPST(string diagnoseMenuItem) => default;
    }
}

// Types of part 002 (PRINENOR.Controls.ViewModels.Diagnostic) that its files use and none of them declares; members as the callers use them.
//
using System.Collections.Generic;
using System.Windows.Controls;
using com.quinncurtis.chart2dwpf;
using DPI.Client;
using DPI.Common;
using DPI.UI;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.ViewModels.Diagnostic
{
    /// <summary>
    /// View model of the advanced diagnostics widget: its buttons' states and the chart (one of the multi-axes charts) it drives.
    /// </summary>
    public partial class DiagnosticWidgetViewModel
    {
        public DiagnosticWidgetViewModel() { }
        public DiagnosticWidgetViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, ClientFDADevice device, ControlDefinition controlDefinition, UserControl deviceWorkArea)
        {
            UnityContainer = unityContainer;
        }
        public virtual string ActuatorMode { get; set; }
        public virtual IBasicChartOperations BasicChartOperations { get; set; }
        public virtual string DeviceStatus { get; set; }
        public virtual void DisableSaveDatasetButton() { }
        public virtual void EnableControlsAfterStopPolling() { }
        public virtual double GetPositionPercent() => default;
        public virtual void InitializeChartType(string chartName, ChartView chartView, WrapPanel wrapPanel) { }
        public virtual bool IsCloseBtnEnable { get; set; }
        public virtual bool IsCloseOperation { get; set; }
        public virtual bool IsOpenBtnEnable { get; set; }
        public virtual bool IsOpenOperation { get; set; }
        public virtual bool IsPSTBtnEnable { get; set; }
        public virtual bool IsPSTOperation { get; set; }
        public virtual bool IsStopBtnEnable { get; set; }
        public virtual string PositionPercent { get; set; }
        public virtual object PSTProgressStatusValue { get; set; }
        /// <summary>Starts the chart's polling.</summary>
        public virtual void StartPolling()
        {
            BasicChartOperations?.StartPolling();
        }
        /// <summary>Stops the chart's polling.</summary>
        public virtual void StopPolling()
        {
            BasicChartOperations?.StopPolling();
        }
        public virtual List<DPI.Data.InformationData> SummaryInfo { get; set; }
        public virtual IDPIContainer UnityContainer { get; set; }
        public virtual bool XTE_StartPST(string diagnoseMenuItem) => default;
    }
}

/*
 * Declares what a chart view model offers callers: starting and stopping polling, click handlers
 * for axis, zoom, point and grid, plotting and clearing of main and overlay series, exporting data
 * as DataTables, and adding or removing a PST status parameter.
 */
using System.Collections.Generic;
using DPI.Network;
using PRINENOR.Controls.ViewModels.DiagnosticTest;
using DPI.Common;
using VA.Database;

namespace PRINENOR.Controls.ViewModels.Diagnostic
{
    public interface IBasicChartOperations
    {
        void StartPolling();
        void StopPolling();
        void OnSetAxisPropertyClick();
        void OnZoomBackClick();
        void OnPlotPointClick();
        void OnGridClick();
        void ClearAllDataPoints();
        /// <summary>
        /// Overlay data comes as a list together with a line thickness; HighlightOverlayLines takes
        /// the same thickness plus a counter and an on or off flag.
        /// </summary>
        void PlotOverlayData(List<TrendAnalysisData> overlayDataCollection, double overlayLineThickness);
        void ClearAllOverlayDataPoints();
        void HighlightOverlayLines(int overlayHighlightCounter, bool IsHighlightOverlay, double overlayLineThickness);

        System.Data.DataTable GetDataTable();
        int GetDataPointCount();
        /// <summary>
        /// Overlay tables come back as a list, separate from the single table returned by
        /// GetDataTable.
        /// </summary>
        List<System.Data.DataTable> GetOverlayDataTableList();
        /// <summary>
        /// Paired with RemovePSTStatusParameter below.
        /// </summary>
        void AddPSTStatusParameter();
        void RemovePSTStatusParameter();
    }
}

namespace PRINENOR.Controls
{
    /// <summary>
    /// Delegate for UpdateChartViewOnDataPointChange
    /// </summary>
    public delegate void UpdateChartViewOnDataPointChange();

}

// Stand-in for Microsoft.Reporting.WinForms (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Reporting.WinForms
{
    public partial class LocalReport
    {
        public LocalReport() { }
        public virtual global::System.Collections.Generic.List<global::Microsoft.Reporting.WinForms.ReportDataSource> DataSources { get; } = new global::System.Collections.Generic.List<global::Microsoft.Reporting.WinForms.ReportDataSource>();
        public virtual bool EnableExternalImages { get; set; }
        public virtual void LoadSubreportDefinition(string p0, global::System.IO.StreamReader p1) { }
        public virtual void Refresh() { }
        public virtual void ReleaseSandboxAppDomain() { }
        public virtual void Render(string p0, string p1, global::System.Func<string, string, global::System.Text.Encoding, string, bool, global::System.IO.Stream> p2, out global::Microsoft.Reporting.WinForms.Warning[] p3) { p3 = default; }
        public virtual byte[] Render(string p0) => default;
        public virtual string ReportEmbeddedResource { get; set; }
        public virtual string ReportPath { get; set; }
        public virtual void SetParameters(global::Microsoft.Reporting.WinForms.ReportParameter p0) { }
        public virtual event global::System.EventHandler<global::Microsoft.Reporting.WinForms.SubreportProcessingEventArgs> SubreportProcessing;
    }
    public partial class ReportParameter
    {
        public ReportParameter() { }
        public ReportParameter(string p0, string p1) { }
        public virtual global::DPI.Data.Item ActionName { get; set; }
        public virtual string GroupName { get; set; }
        public virtual string Label { get; set; }
        public virtual string Name { get; set; }
        public virtual ushort RegisterNumber { get; set; }
        public virtual string WriteCommand { get; set; }
    }
    public partial class ReportViewer
    {
        public ReportViewer() { }
        public virtual void Dispose() { }
        public virtual global::Microsoft.Reporting.WinForms.LocalReport LocalReport { get; set; }
        public virtual global::DPI.ProcessingMode ProcessingMode { get; set; }
    }
    // A named data source of a report (its rows).
    public partial class ReportDataSource
    {
        public ReportDataSource() { }
        public ReportDataSource(string name, object value) { Name = name; Value = value; }
        public virtual string Name { get; set; }
        public virtual object Value { get; set; }
    }
    // A report parameter's name and values as the report hands them over.
    public partial class ReportParameterInfo
    {
        public ReportParameterInfo(string name, global::System.Collections.Generic.IEnumerable<string> values) { Name = name; Values = new global::System.Collections.Generic.List<string>(values); }
        public virtual string Name { get; }
        public virtual global::System.Collections.Generic.IList<string> Values { get; }
    }
    // The parameters of a report, found by name.
    public partial class ReportParameterInfoCollection : global::System.Collections.ObjectModel.Collection<global::Microsoft.Reporting.WinForms.ReportParameterInfo>
    {
        public virtual global::Microsoft.Reporting.WinForms.ReportParameterInfo this[string name] => global::System.Linq.Enumerable.FirstOrDefault(this, p => p.Name == name);
    }
    // What a subreport being processed asks for: its parameters, and the data sources to fill.
    public partial class SubreportProcessingEventArgs : global::System.EventArgs
    {
        public SubreportProcessingEventArgs() { }
        public virtual global::System.Collections.Generic.List<global::Microsoft.Reporting.WinForms.ReportDataSource> DataSources { get; } = new global::System.Collections.Generic.List<global::Microsoft.Reporting.WinForms.ReportDataSource>();
        public virtual global::Microsoft.Reporting.WinForms.ReportParameterInfoCollection Parameters { get; } = new global::Microsoft.Reporting.WinForms.ReportParameterInfoCollection();
    }
    public partial class Warning
    {
        public Warning() { }
    }
}

using System.ComponentModel;

namespace PRINENOR.Controls
{
    /// <summary>
    /// The Description text is the label shown to users; the declaration order fixes the underlying
    /// values at 0 and 1.
    /// </summary>
    public enum FileTypeEnum
    {
        // Description Attribute could be used to display prompter text
        [Description("PDF Document (*.pdf)")]
        PDFDocument,
        /// <summary>
        /// This single value covers both the older and the newer Word extensions.
        /// </summary>
        [Description("Word Document (*.doc;*.docx)")]
        WordDocument
    }
}

/*
 * Pairs a program with an operation and a file path.
 */
namespace PRINENOR.Controls.ViewModels.XTERS232FirmwareUpgrade
{
    public class ProgramFilesData
    {
        public string Program { get; set; }
        public string Operation { get; set; }
        public string FilePath { get; set; }
    }
}

/*
 * Holds one firmware upgrade progress snapshot: percent, text, status and the brush to draw it
 * with.
 */
using System;
using System.Windows.Media;

namespace PRINENOR.Controls.ViewModels.XTERS232FirmwareUpgrade
{
    public class FirmwareProgressDetails
    {
        public Int32 ProgressPercent { get; set; }
        public String ProgressText { get; set; }
        public SolidColorBrush ProgressForeGroundColor { get; set; }
        public String ProgressStatus { get; set; }
    }

}

using System.Windows.Controls;

namespace PRINENOR.Controls.Views.CardReport
{
    /// <summary>
    /// Interaction logic for CardReportUserControl.xaml
    /// </summary>
    public partial class CardReportUserControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CardReportUserControl()
        {
            // This constructor fills none of the read-only report value boxes.
            InitializeComponent();
        }
    }
}

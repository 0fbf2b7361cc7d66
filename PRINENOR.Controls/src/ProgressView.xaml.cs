/*
 * Shows a localized progress window for report generation, with a cancel button and no close
 * control, and keeps its state in a ProgressViewModel held in DataContext.
 */
using DPI.Logic;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Interfaces;
using DPI.Localization;
using System.Windows.Controls;


namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : VAWindowWithOutClose
    {
        #region Properties and Variables
        public ProgressViewModel ViewModel
        {
            get
            {
                // The as cast yields null when DataContext is unset or holds another type, so
                // callers must check before use.
                return DataContext as ProgressViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressView"/> class.
        /// </summary>
        public ProgressView(IDPIContainer unityContainer,
            IEventAggregator eventAggregator, IResourceProvider resourceProvider)
        {
            // Must run first, because it creates btnCancel, which the lines below set.
            InitializeComponent();
            // The title and button text come from resource keys, so they change with the active
            // localization.
            Title = resourceProvider.GetString("res_GeneratingReport");
            btnCancel.Content = resourceProvider.GetString("res_Cancel");
        }

        private void OnClose()
        {
            Close();
        }

        protected override void Dispose(bool isDisposable)
        {
            base.Dispose(isDisposable);
        }
    }
}

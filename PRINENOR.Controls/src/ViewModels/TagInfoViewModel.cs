/*
 * Dialog view model that only loads the given tag's information for display and, on Cancel, raises
 * Close and then disposes itself.
 */
using System.Windows;
using DPI.Hart.Properties;
using DPI.UI;
using DPI.Localization;
using Microsoft.Practices.Composite.Events;
using VA.Core.Enums;

namespace PRINENOR.Controls.ViewModels
{
    public class TagInfoViewModel : BaseViewModel
    {
        public event OnClosedDelegate Close;

        public TagInfoViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, int tagKey) :
            base(unityContainer, eventAggregator, resourceProvider)
        {
            LoadTagInformation(tagKey);
        }

        /// <summary>
        /// Close is raised before Dispose, because Dispose sets Close to null.
        /// </summary>
        public override void Cancel(object parameter)
        {
            if (Close != null)
            {
                Close();
            }
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clears the Close handlers so subscribers are no longer referenced after
                // disposal.
                Close = null;
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * A view model with no members of its own: the constructor only passes the container, event
 * aggregator and resource provider to BaseViewModel.
 */
using SOLRELIO.Localization;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.ViewModels
{
    public class NotesViewModel : BaseViewModel
    {
        public NotesViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator,
                              IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
        }
    }
}

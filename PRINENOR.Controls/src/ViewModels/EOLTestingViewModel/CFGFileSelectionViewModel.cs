/*
 * View model that adds no members to BaseViewModel; its constructor hands all three dependencies
 * straight to the base constructor.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using DPI.Localization;
namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly.
    /// </summary>
    class CFGFileSelectionViewModel : BaseViewModel
    {
        public CFGFileSelectionViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) : base(unityContainer, eventAggregator, resourceProvider)
        {

        }
    }
}

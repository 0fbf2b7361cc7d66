using System.Windows;
using DPI.Core;
using DPI.UI;
using DPI.Windows;
using DPI.Localization;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.TrafficLogging
{
    /// <summary>
    /// View model to log the trafiic logs.
    /// </summary>
    public class CLogCommunication
    {
        /// <summary>
        /// ViewModel for communication traffic logic
        /// </summary>
        public CLiveCommunicationTrafficLogLogic ViewModel;
        /// <summary>
        /// Com Port
        /// </summary>
        public string ComPort = string.Empty;
        /// <summary>
        /// Intilaize the CLogCommunication with required parameters
        /// </summary>
        /// <param name="unityContainer">IDPIContainer</param>
        /// <param name="eventAggregator">IEventAggregator</param>
        /// <param name="resourceProvider">IResourceProvider</param>
        /// <param name="periPheralNode">IOPeriPheralNode</param>
        public CLogCommunication(IDPIContainer unityContainer, IEventAggregator eventAggregator,
                                    IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
        {
            // The view model subscribes to network traffic as soon as it is built, so this wrapper
            // owns it and must dispose it to end the subscription.
            ViewModel = new CLiveCommunicationTrafficLogLogic(unityContainer, eventAggregator, resourceProvider, periPheralNode);
            if (ViewModel != null)
            {
                // The cast assumes the peripheral node is a Node; any other IOPeriPheralNode makes
                // the constructor throw.
                ComPort = ((Node)periPheralNode).ComPort;
            }
        }

        /// <summary>
        /// Disposing releases the view model and clears the field, so a second call does nothing.
        /// </summary>
        protected void Dispose(bool isDisposable)
        {
            if (isDisposable && ViewModel != null)
            {
                ViewModel.Dispose();
                ViewModel = null;
            }
        }
    }
}

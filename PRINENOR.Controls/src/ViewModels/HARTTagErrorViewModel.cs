using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Dialog that lets the user create a database tag for a device node after a scan error, or
    /// cancel. The caller reads IsNodeCreated after the dialog closes.
    /// </summary>
    public class HARTTagErrorViewModel : NavigationViewModel
    {
        #region Events

        /// <summary>
        /// Window on closed delegate.
        /// </summary>
        public event OnClosedDelegate Close;

        #endregion

        #region Properties

        /// <summary>
        /// IsNodeCreated
        /// </summary>
        public bool IsNodeCreated { get; set; }

        #endregion Properties

        #region Fields

        private DeviceNode _DeviceNode;
        private DataTable _TagTable;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HARTTagErrorViewModel"/> class.
        /// </summary>
        /// <param name="unityContainer">unityContainer</param>
        /// <param name="eventAggregator">eventAggregator</param>
        /// <param name="resourceProvider">resourceProvider</param>
        /// <param name="deviceNode">deviceNode</param>
        /// <param name="tagTable">tagTable</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public HARTTagErrorViewModel(IDPIContainer unityContainer,
                                      IEventAggregator eventAggregator,
                                      IResourceProvider resourceProvider,
                                      DeviceNode deviceNode,
                                      DataTable tagTable)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            IsNodeCreated = false;
            _DeviceNode = deviceNode;
            _TagTable = tagTable;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Used to Save the window.
        /// </summary>
        /// <param name="parameter">parameter</param>
        public override void Save(object parameter)
        {
            // IsNodeCreated is set before CloseView, so Close handlers already see whether the tag
            // was created.
            IsNodeCreated = CreateDataBaseTag(_DeviceNode, _TagTable);
            CloseView();
        }

        /// <summary>
        /// Used to Close the Window
        /// </summary>
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Used to cancel the window.
        /// </summary>
        /// <param name="parameter">object</param>
        public override void Cancel(object parameter)
        {
            // Cancel always reports that no tag was created.
            IsNodeCreated = false;
            CloseView();
        }

        #endregion Public Methods

        #region Protected

        /// <summary>
        /// Dispose the object and attached events.
        /// </summary>
        /// <param name="isDisposable">bool</param>
        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Clearing the handlers lets the view and its subscribers be released, and no
                // Close is raised after disposal.
                if (Close != null)
                {
                    Close = null;
                }
            }

            base.Dispose(isDisposable);
        }

        #endregion Protected
    }
}

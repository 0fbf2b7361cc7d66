namespace PRINENOR.Controls
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using DPI;
    using DPI.Localization;
    using DPI.UI;
    using PRINENOR.Controls.Views;

    /// <summary>
    /// Progress window.
    /// </summary>
    public partial class VAProgressWindow : IDisposable
    {
        /// <summary>
        /// The _worker thread
        /// </summary>
        private BackgroundWorker _WorkerThread;

        /// <summary>
        /// The unity container
        /// </summary>
        private IDPIContainer _UnityContainer;

        /// <summary>
        /// The resource provider
        /// </summary>
        private IResourceProvider _ResourceProvider;

        /// <summary>
        /// A value indicating whether the window closes automatically when the worker completes.
        /// </summary>
        public bool AutoClose;

        /// <summary>
        /// Sets the information.
        /// </summary>
        /// <value>
        /// The information.
        /// </value>
        public string Information
        {
            set
            {
                // Both text blocks get the message, so it appears in whichever layout is visible.
                SmallInformationText.Text = LargeInformationText.Text = value;
            }
        }

        #region constructor 

        /// <summary>
        /// Initializes a new instance of the <see cref="VAProgressWindow"/> class.
        /// </summary>
        public VAProgressWindow(IDPIContainer Container)
        {
            this.InitializeComponent();

            // Without a container, the window has no owner and no localized message.
            if (Container == null)
            {
                return;
            }

            this.Owner = this.GetOwner();
            _UnityContainer = Container;
            _ResourceProvider = Container.Resolve<IResourceProvider>();
            if (null != _ResourceProvider)
            {
                this.Information = this._ResourceProvider.GetString("res_LoadingData");
            }
        }
        #endregion constructor 

        /// <summary>
        /// Attaches the worker.
        /// </summary>
        /// <param name="workerThread">The worker thread.</param>
        public void AttachWorker(BackgroundWorker workerThread)
        {
            // A null worker is ignored, and any previously attached worker stays in place.
            if (workerThread != null)
            {
                this._WorkerThread = workerThread;
                this._WorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerCompleted);
            }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        public void CloseWindow()
        {
            this.KillThreadAndClose();
        }

        /// <summary>
        /// Kills the thread and close.
        /// </summary>
        private void KillThreadAndClose()
        {
            try
            {
                // Close must run on the window's dispatcher thread. RunWorkerCompleted may be
                // raised on another thread, so that path marshals the call, and Invoke blocks
                // until the window is closed.
                if (this.Dispatcher.CheckAccess())
                {
                    if (this._WorkerThread != null && this._WorkerThread.WorkerSupportsCancellation)
                    {
                        this._WorkerThread.CancelAsync();
                    }
                    // The window closes before Dispose, so Dispose can detach from the worker and
                    // drop the resources last.
                    this.Close();
                    this.Dispose();
                }
                else
                {
                    this.Dispatcher.Invoke((System.Action)(() =>
                    {
                        if (this._WorkerThread != null && this._WorkerThread.WorkerSupportsCancellation)
                        {
                            this._WorkerThread.CancelAsync();
                        }
                        this.Close();
                        this.Dispose();
                    }));
                }
            }
            catch (Exception ex)
            {
                // A failure while closing is logged and not rethrown, so the caller continues.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                  "Error occurred while closing the window. '" + ex.Message + "'", ex);
            }
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <returns>Window.</returns>
        private Window GetOwner()
        {
            Window window = null; ;
            try
            {
                // With more than two windows open, the newest loaded window that is neither a
                // LiveCommunicationProtocolView nor a DockUndockWindow becomes the owner. If none
                // qualifies, the owner is null. Otherwise the first window is used, unless it is this one.
                if (Application.Current.Windows.Count > 2)
                {
                    for (int index = Application.Current.Windows.Count - 1; index >= 0; index--)
                    {
                        Window DPIwindow = Application.Current.Windows[index];
                        // Windows that are not loaded are skipped, including this one, which has
                        // not been shown yet.
                        if (DPIwindow != null && DPIwindow.IsLoaded)
                        {
                            if (DPIwindow is LiveCommunicationProtocolView)
                            {
                                continue;
                            }


                            if (DPIwindow.IsLoaded && !(DPIwindow is DockUndockWindow))
                            {
                                return DPIwindow;
                            }
                        }
                    }
                }
                else
                {
                    window = Application.Current.Windows[0] != this ? Application.Current.Windows[0] : null;
                }
                
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception captured while setting window properties", ex);
            }
            return window;
        }

        /// <summary>
        /// Shows the progress.
        /// </summary>
        /// <param name="progressType">Type of the progress.</param>
        public void ShowProgress(ProgressType progressType)
        {
            switch (progressType)
            {
                case ProgressType.Large:
                    // Only SmallWithStop makes the stop button visible. Any other ProgressType
                    // value leaves both panels as the XAML defines them.
                    LargeProcessInfo.Visibility = Visibility.Visible;
                    SmallProcessInfo.Visibility = Visibility.Collapsed;
                    break;
                case ProgressType.Small:
                    LargeProcessInfo.Visibility = Visibility.Collapsed;
                    SmallProcessInfo.Visibility = Visibility.Visible;
                    break;

                case ProgressType.SmallWithStop:
                    LargeProcessInfo.Visibility = Visibility.Collapsed;
                    SmallProcessInfo.Visibility = Visibility.Visible;
                    StopButon.Visibility = Visibility.Visible;
                    // This needs the resource provider, so SmallWithStop requires a window built
                    // with a container.
                    StopButon.Content = this._ResourceProvider.GetString("res_Stop");
                    break;
            }

            // ShowDialog blocks until the window closes. AttachWorker and AutoClose must be set
            // before this call, and closing then comes only from CloseWindow or an auto-closing
            // worker.
            this.ShowDialog();
        }

        #region event handler        

        /// <summary>
        /// Handles the completion of the attached worker.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The RunWorkerCompletedEventArgs instance containing the event data.</param>
        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker error is only logged here, and the window still follows AutoClose.
            if (e.Error != null)
            {
                Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                    MethodBase.GetCurrentMethod().Name, e.Error.Message);
            }

            // When AutoClose is false, the caller has to call CloseWindow, or the modal window
            // stays open.
            if (this.AutoClose)
            {
                this.KillThreadAndClose();
            }
        }

        /// <summary>
        /// Handles the preview key down event of the window.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The KeyEventArgs instance containing the event data.</param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 arrives as Key.System with SystemKey F4. Marking it handled in the preview
            // event stops it before the window reacts.
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                e.Handled = true;
            }
        }
        #endregion event handler        

        /// <summary>
        /// Releases all resources used by this class.
        /// </summary>
        public void Dispose()
        {
            if (this._WorkerThread != null)
            {
                if (this._WorkerThread.IsBusy)
                {
                    this._WorkerThread.CancelAsync();
                }
                // The new delegate has the same target and method, so it removes the handler added
                // in AttachWorker.
                this._WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.WorkerCompleted);
                this._WorkerThread.Dispose();
                this._WorkerThread = null;
            }

            this._UnityContainer = null;
            this._ResourceProvider = null;
            this.Resources.Clear();
            GC.SuppressFinalize(this);
        }
    }
}

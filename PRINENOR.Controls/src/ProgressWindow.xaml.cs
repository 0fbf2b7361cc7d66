/*
 * A modal progress window without a close button, bound to a ProgressInformation object. The
 * caller may attach a BackgroundWorker; when it completes, errors are logged and, if AutoClose is
 * set, the window closes. ShowProgress blocks in ShowDialog until the window is closed. Closing
 * from any thread is run on the UI thread: it requests cancellation of a worker that allows it,
 * then closes and disposes the window. Escape and Alt+F4 are swallowed so the user cannot dismiss
 * the window.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : VAWindowWithOutClose
    {
        #region Members

        private BackgroundWorker _WorkerThread;
        /// <summary>
        /// Read when the worker completes; when false, the window stays open until CloseWindow is
        /// called.
        /// </summary>
        public bool AutoClose;

        #endregion

        #region Constructor

        public ProgressWindow(ViewModels.EOLTestingViewModel.ProgressInformation progressInformation)
        {
            InitializeComponent();
            this.Title = DPI.Controls.AppLocalizationConverter.AppResourceProvider.GetString("res_DCMlinkEOL");
            // The owner is picked before DataContext is set; it may be null if no suitable window
            // is found.
            Owner = GetOwner();            
            DataContext = progressInformation;
        }

        #endregion

        #region Methods


        /// <summary>
        /// A null worker is ignored. Only the most recently attached worker is kept for
        /// cancellation and disposal.
        /// </summary>
        public void AttachWorker(BackgroundWorker workerThread)
        {
            if (workerThread != null)
            {
                _WorkerThread = workerThread;
                _WorkerThread.RunWorkerCompleted += WorkerCompleted;
            }
        }


        public void CloseWindow()
        {
            KillThreadAndClose();
        }

        private void KillThreadAndClose()
        {
            try
            {
                // On the UI thread the window is closed directly; from any other thread, Invoke
                // runs the same steps synchronously on the dispatcher.
                if (this.Dispatcher.CheckAccess())
                {
                    if (_WorkerThread != null && _WorkerThread.WorkerSupportsCancellation)
                    {
                        // CancelAsync only requests cancellation, and is only called when the
                        // worker supports cancellation.
                        _WorkerThread.CancelAsync();
                    }
                    this.Close();
                    this.Dispose();
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (_WorkerThread != null && _WorkerThread.WorkerSupportsCancellation)
                        {
                            _WorkerThread.CancelAsync();
                        }
                        this.Close();
                        this.Dispose();
                    }));
                }
            }
            catch (Exception ex)
            {
                // Failures while closing are logged with the assembly, type and method name and
                // are not rethrown.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                        Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                            "Error occurred while closing the window. '" + ex.Message + "'", ex);
            }
        }

        private Window GetOwner()
        {
            Window owner = null;
            try
            {
                // With more than two windows open, the list is scanned from the last index down to
                // 0. For example, with four windows it checks 3, 2, 1 and 0 and returns the first
                // loaded window that is neither a LiveCommunicationProtocolView nor a
                // DockUndockWindow. If none matches, it returns null.
                if (Application.Current.Windows.Count > 2)
                {
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        Window window = Application.Current.Windows[i];
                        if ((window != null) && window.IsLoaded && !(window is LiveCommunicationProtocolView) && window.IsLoaded && (!(window is DockUndockWindow)))
                        {
                            return window;
                        }
                    }
                }
                else
                {
                    // With two or fewer windows open, the first window in the application's list
                    // becomes the owner.
                    owner = Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                        "Exception captured while setting window properties",
                                                            ex);
            }
            return owner;
        }

        public void ShowProgress()
        {
            this.ShowDialog();
        }

        void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker error is logged as fatal with its message only; the window still follows
            // AutoClose.
            if (e.Error != null)
            {
                DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                            e.Error.Message);
            }
            if (AutoClose)
            {
                KillThreadAndClose();
            }
        }

        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 arrives as Key.System with SystemKey F4; marking it handled keeps the window
            // open.
            if ((e.Key == Key.Escape) || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                e.Handled = true;
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    // Cancellation is requested only while the worker is running; the completion
                    // handler is then removed so a later completion does not reach this window.
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }
                    _WorkerThread.RunWorkerCompleted -= WorkerCompleted;
                    _WorkerThread = null;
                }
                GC.SuppressFinalize(this);
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}

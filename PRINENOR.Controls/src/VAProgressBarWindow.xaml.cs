/*
 * Shows a modal dialog whose progress bar is advanced by a BackgroundWorker. The constructor
 * resolves services, sets localized texts and blocks in ShowDialog. Once the content is rendered
 * the worker starts, and its progress and completion events update the bar, the status text and
 * the stop button. The stop button or closing the window runs KillThreadAndClose, and the Dispose
 * override then cancels and detaches the worker.
 */
using DPI.Base;
using DPI.Localization;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace PRINENOR.Controls
{
	public partial class VAProgressBarWindow : VAWindowControl
	{
        #region Private variables

        private BackgroundWorker _WorkerThread;
		private IResourceProvider _ResourceProvider;
		private DPI.UI.IDPIContainer _UnityContainer;

		#endregion

		public VAProgressBarWindow(DPI.UI.IDPIContainer container, string title)
		{
			InitializeComponent();
			// With no container, the title and localized texts stay unset and ShowDialog is
			// skipped, so the window is never shown.
			if (container == null)
				return;
			this.Title = title;
			this._UnityContainer = container.Resolve<DPI.UI.IDPIContainer>();
			this._ResourceProvider = container.Resolve<IResourceProvider>();
			if (this._ResourceProvider != null)
			{
				this.btnStop.Content = this._ResourceProvider.GetString("res_Close");
				this.txtStatus.Text = this._ResourceProvider.GetString("res_InProgress");
			}
			// ShowDialog blocks, so the constructor returns only after the dialog is closed.
			ShowDialog();
		}

		void KillThreadAndClose()
		{
			// Does nothing when called from a thread other than the window's dispatcher thread.
			if (!Dispatcher.CheckAccess())
				return;
			if (this._WorkerThread != null)
				this._WorkerThread.Dispose();
			Close();
			Dispose();
		}

		private void OnWindowContentRendered(object sender, EventArgs e)
		{
			this._WorkerThread = new BackgroundWorker();
			_WorkerThread.WorkerReportsProgress = true;
			_WorkerThread.WorkerSupportsCancellation = true;
			_WorkerThread.DoWork += _WorkerThread_DoWork;
			_WorkerThread.ProgressChanged += _WorkerThread_ProgressChanged;
			_WorkerThread.RunWorkerCompleted += _WorkerThread_RunWorkerCompleted;
			_WorkerThread.RunWorkerAsync();
		}

		private void _WorkerThread_DoWork(object sender, DoWorkEventArgs e)
		{
			// Reports 0 through 99, one step per 100 ms, so a run takes about 10 seconds; 100
			// itself is never reported.
			for (int c = 0; c < 100; c++)
			{
				(sender as BackgroundWorker).ReportProgress(c);
				System.Threading.Thread.Sleep(100);
			}
		}

		private void _WorkerThread_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// The worker was started on the UI thread, so ProgressChanged is raised there and the
			// control can be set directly.
			this.prgControl.Value = e.ProgressPercentage;
		}

		private void _WorkerThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.txtStatus.Text = this._ResourceProvider.GetString("res_Completed");
			this.btnStop.IsEnabled = true;
		}

		private void OnWindowClosed(object sender, EventArgs e)
		{
			KillThreadAndClose();
		}

		private void OnbtnStop(object sender, RoutedEventArgs e)
		{
			KillThreadAndClose();
		}

		public override void WindowKeyDown(object sender, KeyEventArgs e)
		{
		}

		#region IDispose

		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable)
			{
				if (this._WorkerThread != null)
				{
					// CancelAsync only requests cancellation; the handlers are detached right
					// after, so a still-running worker raises no more events into this window.
					if (this._WorkerThread.IsBusy)
                    {
						this._WorkerThread.CancelAsync();
					}
					this._WorkerThread.ProgressChanged -= _WorkerThread_ProgressChanged;
					this._WorkerThread.DoWork -= _WorkerThread_DoWork;
					this._WorkerThread.RunWorkerCompleted -= _WorkerThread_RunWorkerCompleted;
					this._WorkerThread = null;
				}
				this._UnityContainer = null;
				this._ResourceProvider = null;
				base.Resources.Clear();
				GC.SuppressFinalize(this);
			}
			base.Dispose(isDisposable);
		}

		#endregion
	}
}

/*
 * Writes the control's value to the device item VA_SetOpenTorqueCurveReference on a background
 * worker behind a modal progress window. Execute starts the worker and blocks in ShowDialog until
 * the completion handler has set _Result and Dispose has closed the window; it then returns
 * _Result. When the service flag is off or the data source link is not good, the handler shows the
 * failure text. A failed write on a good link sets _Result to false without a message.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using DPI;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.Common;

namespace PRINENOR.Controls
{
	/// <summary>
	/// SetReferenceOpenTorqueCurveOperation
	/// </summary>
	public class SetReferenceOpenTorqueCurveOperation : OperationBase
	{
		#region Members
		/// <summary>
		/// Progress Window
		/// </summary>
		VAProgressWindow _ProgressWindow = null;

		/// <summary>
		/// Torque Set Reference Thread
		/// </summary>
		BackgroundWorker _TorqueSetReferenceThread = null;

		/// <summary>
		/// Set by the completion handler before Dispose closes the window, so Execute reads the
		/// finished outcome once ShowDialog returns.
		/// </summary>
		bool _Result = false;
		#endregion

		#region Constructor
		/// <summary>
		/// SetReferenceOpenTorqueCurveOperation
		/// </summary>
		/// <param name="deviceDataConfiguration"></param>
		public SetReferenceOpenTorqueCurveOperation(DPI.UI.IWidgetController deviceDataConfiguration)
			: base(deviceDataConfiguration)
		{
		}
		#endregion

		#region Public
		/// <summary>
		/// Executes the operation
		/// </summary>
		/// <returns>bool</returns>
		public bool Execute()
		{
			try
			{
				// Resets the device's status to Good; the completion handler separately checks the
				// data source's status for a link failure.
				Device.SetCommunicationStatus(StatusCode.Good);

				_TorqueSetReferenceThread = new BackgroundWorker();
				_TorqueSetReferenceThread.WorkerSupportsCancellation = true;
				_TorqueSetReferenceThread.DoWork += this.OnSetReferenceTorqueDoWork;
				_TorqueSetReferenceThread.RunWorkerCompleted += this.OnSetReferenceTorqueWorkerCompleted;

				_ProgressWindow = new VAProgressWindow(((DeviceUI)(Device)).UnityContainer);
				_ProgressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				// The window is given the worker and the worker is started before ShowDialog,
				// which blocks until Dispose closes the window.
				_ProgressWindow.AttachWorker(_TorqueSetReferenceThread);
				_TorqueSetReferenceThread.RunWorkerAsync();
				_ProgressWindow.ShowDialog();
			}
			catch (Exception ex)
			{
				Log.ErrorException(Thread.CurrentThread.ManagedThreadId,  Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
			}

			return _Result;
		}
		#endregion

		#region Private
		/// <summary>
		/// worker DoWork event to Set Reference Open Torque Curve Operation
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnSetReferenceTorqueDoWork(object sender, DoWorkEventArgs e)
		{
			Thread.Sleep(500);

			ItemValueCollection itemToWrite = new ItemValueCollection();

			// Returning here leaves e.Result null, which the completion handler treats as a failed
			// write.
			if (Device == null || Device.Identity == null || string.IsNullOrEmpty(Device.Identity.ProtocolType))
			{
				return;
			}

			// When the control has no value the collection stays empty, and the write below is
			// still sent with it.
			if (ControlDefinition != null && ControlDefinition.Value != null)
			{
				itemToWrite.Add(new ItemValue(("VA_SetOpenTorqueCurveReference"), ControlDefinition.Value));
			}

			ItemResultCollection result;
			DiagnosticInfoCollection diagnosticsInfo;
			// The returned StatusCode is passed on as e.Result; the context sets NumberOfRetry to
			// 3.
			e.Result = Device.Write(new OperationContext() { NumberOfRetry = 3 }, itemToWrite, out result, out diagnosticsInfo);
		}

		/// <summary>
		/// worker Completed event to get callback after set reference is completed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnSetReferenceTorqueWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// With no device or resource provider, _Result keeps its earlier value, false on a
			// first run, and Dispose still closes the window.
			if (Device != null && Device.ResourceProvider != null)
			{
				#region  Show Message Box(es)

				MessageIcon messageIcon = MessageIcon.ErrorIcon;
				string message = string.Empty;

				message = string.Format(Device.ResourceProvider.GetString("res_SetOpenTorqueCurveReferenceFailed"));

				// A bad link or stopped service is reported as failure; the early return disposes
				// first.
				if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")) || ((DeviceUI)(Device)).DataSource.GetCommunicationStatus() != StatusCode.Good)
				{
					VAMessageBox.Show(Device.ResourceProvider, message, "res_ApplicationTitle", messageIcon);
					Dispose(true);
					return;
				}
				else
				{
					// e.Error is tested before e.Result is read, since reading Result throws when
					// the worker faulted. Only a good StatusCode sets _Result to true.
					if (e.Error == null && e.Result != null && e.Result is StatusCode && StatusCode.IsGood((e.Result as StatusCode)))
					{
						_Result = true;
					}
					else
					{
						_Result = false;
					}

				
				}
				#endregion
			}
			Dispose(true);
		}

		/// <summary>
		/// Disposes the resources used
		/// </summary>
		/// <param name="isDisposable"></param>
		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable == true)
			{
				if (_TorqueSetReferenceThread != null)
				{
					// CancelAsync only raises the pending flag, and DoWork does not poll it.
					// Detaching the handlers first keeps a later event from calling back, and
					// closing the window ends ShowDialog in Execute.
					if (_TorqueSetReferenceThread.IsBusy)
					{
						_TorqueSetReferenceThread.CancelAsync();
					}
					_TorqueSetReferenceThread.DoWork -= OnSetReferenceTorqueDoWork;
					_TorqueSetReferenceThread.RunWorkerCompleted -= OnSetReferenceTorqueWorkerCompleted;
					_TorqueSetReferenceThread.Dispose();
					_TorqueSetReferenceThread = null;
				}

				if (_ProgressWindow != null)
				{
					_ProgressWindow.CloseWindow();
					_ProgressWindow.Dispose();
					_ProgressWindow = null;
				}
			}
		}
		#endregion
	}
}

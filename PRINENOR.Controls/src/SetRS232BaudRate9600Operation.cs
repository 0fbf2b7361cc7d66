/*
 * Asks for confirmation, then writes the value 0 to the device item VA_RS232BaudRate and reports
 * the result in a message box. The 115200 operation writes 1 to this same item. When the
 * identity's BAUDRATE entry already reads "9600", only a notice is shown. Execute returns true
 * only for a good write status, so the already-set path, a declined prompt and any caught
 * exception all return false.
 */
using System;
using System.Reflection;
using System.Threading;

using System.Windows.Controls;

using System.Windows;
using DPI;
using DPI.Core;
using DPI.Data;
using DPI.DeviceUI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using System.Collections.Generic;

namespace PRINENOR.Controls
{
	/// <summary>
	/// Set RS232 Baud Rate 9600
	/// </summary>
	public class SetRS232BaudRate9600Operation : OperationBase
	{
		#region Members
		/// <summary>
		/// Result
		/// </summary>
		bool result = true;
		#endregion

		#region Constructor
		/// <summary>
		/// Set RS232 Baud Rate 9600
		/// </summary>
		/// <param name="deviceDataConfiguration"></param>
		public SetRS232BaudRate9600Operation(DPI.UI.IWidgetController deviceDataConfiguration)
			: base(deviceDataConfiguration)
		{
		}
		#endregion

		#region Public
		/// <summary>
		/// Executes the operation
		/// </summary>
		/// <returns>Return True if operation succeeded</returns>
		public bool Execute()
		{
			// Left as Bad whenever the write is skipped, so those paths end in a false return.
			StatusCode statusCode = StatusCode.Bad;

			try
			{
				// Casting the identity to a string dictionary, or looking up a missing BAUDRATE
				// key, throws into the catch below, and the method then returns false.
				if (((System.Collections.Generic.Dictionary<string, string>)(Device.Identity))["BAUDRATE"].ToString().Equals("9600"))
				{
					VAMessageBox.Show(Device.ResourceProvider, "res_BaudRateAlreadyAt9600", "res_ApplicationTitle", MessageIcon.StopIcon);
				}
				else
				{
					MessageBoxResult messageBoxResult = VAMessageBox.Show_YesNo(Device.ResourceProvider, "res_BaudRateConfigurationAlertMessage", "res_ApplicationTitle", MessageIcon.QuestionIcon);
                    // Any answer other than Yes falls through with no write and no further
                    // message.
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {                    
                    statusCode = Device.Write("VA_RS232BaudRate", 0);

                    if (StatusCode.IsError(statusCode))
                    {
                        result = false;
                    }

                    // The choice of message depends only on IsGood, so a status that IsError does
                    // not flag can still produce the failure message.
                    if (!StatusCode.IsGood(statusCode))
                    {
                        VAMessageBox.Show(Device.ResourceProvider, "res_RS232BaudRate9600OperationFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                        result = false;
                    }
                    else if (StatusCode.IsGood(statusCode))
                    {
                        VAMessageBox.Show(Device.ResourceProvider, "res_RS232BaudRate9600OperationSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon);
                    }
                }
				}
			}
			catch (Exception ex)
			{
				Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,  "Exception occurred while SetSpeed115200Operation", ex);
			}

			return StatusCode.IsGood(statusCode) ? true : false;
		}
        #endregion
    }
}

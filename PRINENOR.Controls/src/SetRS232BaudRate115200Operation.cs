/*
 * Asks the user to confirm, then writes the value 1 to the device item VA_RS232BaudRate and
 * reports the outcome in a message box. Before asking, it reads the identity's BAUDRATE entry, and
 * when that already reads "115200" it shows only a notice and writes nothing. The return value
 * comes from the write's status code alone, so the already-set path, a declined prompt and a
 * caught exception all return false.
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
	/// Set RS232 Baud Rate 115200
	/// </summary>
	public class SetRS232BaudRate115200Operation : OperationBase
	{
		#region Members
		/// <summary>
		/// Result
		/// </summary>
		bool result = true;
		#endregion

		#region Constructor
		/// <summary>
		/// Set RS232 Baud Rate 115200
		/// </summary>
		/// <param name="deviceDataConfiguration"></param>
		public SetRS232BaudRate115200Operation(DPI.UI.IWidgetController deviceDataConfiguration)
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
			// Stays Bad on every path that skips the write or throws before it, which is what
			// makes Execute return false there.
			StatusCode statusCode = StatusCode.Bad;

			try
			{
				// The identity is cast to a string dictionary. A failed cast or a missing BAUDRATE
				// key throws, the catch below logs it, and the method returns false.
				if (((System.Collections.Generic.Dictionary<string,string>)(Device.Identity))["BAUDRATE"].ToString().Equals("115200"))
				{
					VAMessageBox.Show(Device.ResourceProvider, "res_BaudRateAlreadyAt115200", "res_ApplicationTitle", MessageIcon.StopIcon);
				}
				else
				{
				MessageBoxResult messageBoxResult = VAMessageBox.Show_YesNo(Device.ResourceProvider, "res_BaudRateConfigurationAlertMessage", "res_ApplicationTitle", MessageIcon.QuestionIcon);
                if (messageBoxResult != MessageBoxResult.Yes)
                {
                    return false;
                }
                else
                {
                    statusCode = Device.Write("VA_RS232BaudRate", 1);

                    if (StatusCode.IsError(statusCode))
                    {
                        result = false;
                    }

                    // The message follows IsGood rather than IsError, so a status that IsError
                    // does not flag but IsGood rejects still shows the failure text.
                    if (!StatusCode.IsGood(statusCode))
                    {
                        VAMessageBox.Show(Device.ResourceProvider, "res_RS232BaudRate115200OperationFailed", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                        result = false;
                    }
                    else if (StatusCode.IsGood(statusCode))
                                            {
                        VAMessageBox.Show(Device.ResourceProvider, "res_RS232BaudRate115200OperationSuccess", "res_ApplicationTitle", MessageIcon.InformationIcon);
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

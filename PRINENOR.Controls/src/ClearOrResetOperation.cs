/*
 * Runs the clear or reset command named by the bound control definition, then tells the user
 * whether it worked. Execute picks the value to write from the device's protocol and firmware
 * identity. It writes that value through Device.Write and turns the returned status into a
 * localized message box. Any exception is logged rather than rethrown, and the caller gets only a
 * bool that reflects the last status held in result.
 */
using DPI.Common;
using DPI.DeviceUI;
using DPI.UI;
using System;
using System.Reflection;
using System.Threading;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Clear or Reset the Alarm or warning or Recent
    /// </summary>
    public class ClearOrResetOperation : OperationBase
    {
        #region - Constructor -

        public ClearOrResetOperation(IWidgetController deviceDataConfiguration) : base(deviceDataConfiguration)
        { }

        #endregion - Constructor -

        #region - Execute -

        /// <summary>
        /// Execute the clear or reset the alarms/warning or recent
        /// </summary>
        /// <returns>Operation status</returns>
        public bool Execute()
        {
            // Starts as Bad so that an exception thrown before any write makes Execute return
            // false. An exception thrown after a good write, for example while the message box is
            // shown, still leaves result Good and returns true.
            StatusCode result = StatusCode.Bad;
            try
            {
                if (Device.Identity.ProtocolType.Equals("HART"))
                {
                    // The identity entry holds the version as text, so each enum value is cast to
                    // int, converted and turned into its decimal string before comparing. Only
                    // these two firmware versions on HART get the integer 1; all other HART
                    // firmware and every non-HART protocol get the boolean false.
                    if (Device.Identity["SOFTWAREVERSIONID"].Equals(Convert.ToUInt32(((int)ValveControlUtilities.SoftwareVersionIds.NewProductVariable)).ToString()) ||
                        Device.Identity["SOFTWAREVERSIONID"].Equals(Convert.ToUInt32(((int)ValveControlUtilities.SoftwareVersionIds.NewProductPositionVariable)).ToString()))
                    {
                        result = Device.Write(this.ControlDefinition.Name, 1);
                    }
                    else
                    {
                        result = Device.Write(this.ControlDefinition.Name, false);
                    }
                }
                else
                {
                    result = Device.Write(this.ControlDefinition.Name, false);
                }

                // The message is built only inside the IsError check, so a status that is not an
                // error shows no message box at all.
                if (StatusCode.IsError(result))
                {
                    if (!StatusCode.IsGood(result))
                    {
                        // The generic text is first formatted with 'Alarms/Warnings'. It is then
                        // replaced when the control is the active alarm/warning reset, which has
                        // its own unformatted resource, or the recent-log clear, which reuses the
                        // generic resource with 'Recent'.
                        string messageText = (this.Device.ResourceProvider.GetString("res_ClearResetNotSuccessful"));
                        messageText = string.Format(messageText, "'Alarms/Warnings'");

                        if (ControlDefinition.Name.Equals(ValveControlConstant.VA_RESET_ACTIVE_ALARM_WARNING))
                            messageText = Device.ResourceProvider.GetString("res_ClearResetActiveAlarmWarningNotSuccessful");
                        else if (ControlDefinition.Name.Equals("VA_ClearRecentLog"))
                            messageText = string.Format(this.Device.ResourceProvider.GetString("res_ClearResetNotSuccessful"), "'Recent'");

                        VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                    else if (StatusCode.IsGood(result))
                    {
                        // Mirrors the failure branch: the generic success text, replaced for the
                        // active alarm/warning reset and the recent-log control.
                        string messageText = string.Format(this.Device.ResourceProvider.GetString("res_ClearResetSuccessful"), "'Alarms/Warnings'");

                        if (ControlDefinition.Name.Equals(ValveControlConstant.VA_RESET_ACTIVE_ALARM_WARNING))
                            messageText = (this.Device.ResourceProvider.GetString("res_ClearActiveAlarmWarningSuccessful"));
                        else if (ControlDefinition.Name.Equals("VA_ClearRecentLog"))
                            messageText = string.Format(this.Device.ResourceProvider.GetString("res_ClearResetSuccessful"), "'Recent'");

                        VAMessageBox.Show(this.Device.ResourceProvider, messageText, "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                }
            }
            catch (Exception e)
            {
                // The log source is built as the assembly name, declaring type and method name
                // joined by dots, so entries can be traced to this method.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name
                                                                             + "." + MethodBase.GetCurrentMethod().DeclaringType.Name
                                                                             + "." + MethodBase.GetCurrentMethod().Name,
                                                                             "Exception occurred while ClearOrResetOperation", e);
            }
            return (StatusCode.IsGood(result) ? true : false);
        }

        #endregion - Execute -
    }
}

/*
 * Connects a navigation tree's device node to its data source and builds the UI device object for
 * it. LoadDevice writes the current Windows user into the node's connection properties and asks
 * NetworkService to connect. Database nodes then go straight to SetupDevice. Some hardware nodes
 * first have identity values read from the device, written back into DeviceInfo, and are
 * reconnected so the connection string carries the new values. GetDeviceInformation resolves a
 * device code against the device registry with range and pair fallbacks, and SetupDevice picks a
 * DeviceDefinition, loads its types by name and resolves an IDevice from a child Unity container.
 * The DiagnosticInfo returned tells the caller whether the out connector and the _Device field can
 * be used.
 */
namespace PRINENOR.Controls.ViewModels
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using global::PRINENOR.Controls.Events;
    using global::PRINENOR.Controls.PrismEventAggregator;
    using global::PRINENOR.Controls.Views;
    using DPI.Client;
    using DPI.Common;
    using DPI.Configuration;
    using DPI.Data;
    using DPI.FF.Client;
    using DPI.HART.Common;
    using DPI.HART.UI;
    using DPI.HART.UI.Commands;
    using DPI.Modbus.Common;
    using DPI.Modbus.UserInterface;
    using DPI.Network;
    using DPI.Profinet.Common;
    using DPI.Profinet.UserInterface.Events;
    using DPI.RTSACP.Common;
    using DPI.SnapOn.UserInterface;
    using DPI.Util;
    using DPI.Windows;
    using DPI.XTERS232.Common;
    using Microsoft.Practices.Composite.Presentation.Commands;
    using Microsoft.Practices.Unity;
    using SVM = global::PRINENOR.Controls.Properties.Settings;

    public partial class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Load the device
        /// </summary>
        /// <param name="deviceNode">Node of the device to load</param>
        /// <param name="dataSourceConnector">Connector of the connected device</param>
        /// <returns>Result of the connection</returns>
        protected DiagnosticInfo LoadDevice(DeviceNode deviceNode, out IDataSourceConnector dataSourceConnector)
        {

            // Starting at Bad means every early return before a successful connect reports failure
            // without setting the code again.
            DiagnosticInfo diagnosticInfo = new DiagnosticInfo();
            diagnosticInfo.StatusCode = StatusCode.Bad;

            // The out parameter must be assigned before any return; null tells the caller no
            // connection was made.
            dataSourceConnector = null;

            // The connect string passed to NetworkService is built from this object with
            // ToString(), so every key added or changed here ends up in the connection request.
            NamedProperties connectionProperties = deviceNode.DeviceInfo;

            // Connection Properties should not null to get cached instance. 
            if (NetworkService == null || connectionProperties == null)
            {
                // Without the network service or a property set there is nothing to connect with,
                // so the Bad status set above is returned.
                return diagnosticInfo;
            }

            // Set the current user name
            if (connectionProperties.Keys.Contains("UserName"))
            {
                // Remove followed by Add replaces any stored user name, so the connect string
                // always carries the account running the application.
                connectionProperties.Remove("UserName");
                connectionProperties.Add("UserName", Environment.UserName);
            }
            else
            {
                // When no user name key exists yet, the same value is simply added.
                connectionProperties.Add("UserName", Environment.UserName);
            }

            if (deviceNode.DeviceTag.Equals(DeviceTag.Database))
            {
                // Database nodes have their connection properties adjusted before the connect
                // string is built.
                UpdateDBNodeConnectionProperties(connectionProperties);
            }

            // ConnectDevice fills dataSourceConnector by ref, and its returned DiagnosticInfo
            // replaces the Bad default created above.
            diagnosticInfo = NetworkService.ConnectDevice(connectionProperties.ToString(), ref dataSourceConnector);
            // try to open device as database


            if (deviceNode != null && deviceNode.DeviceTag.Equals(DeviceTag.Database) && dataSourceConnector != null
                && dataSourceConnector.DataSource != null)

            {
                // For database nodes the status from ConnectDevice is not checked; a connector
                // with a data source is enough. The result depends only on SetupDevice, and the
                // `as` cast yields null when the built device is not a DeviceUI, which counts as
                // failure.
                _Device = SetupDevice(dataSourceConnector.DataSource) as DeviceUI;

                if (_Device == null)
                {
                    diagnosticInfo.StatusCode = StatusCode.Bad;
                    return diagnosticInfo;
                }

                // Good overwrites whatever status ConnectDevice returned.
                diagnosticInfo.StatusCode = StatusCode.Good;
                return diagnosticInfo;
            }
            // try to open device
            else if (diagnosticInfo != null && StatusCode.IsGood(diagnosticInfo.StatusCode) && dataSourceConnector != null
                && dataSourceConnector.DataSource != null)
            {


                #region Reading SV for AMSUNKNOWN Device 
                // Hardware nodes whose stored model is AMSUNKNOWN are identified by reading the
                // software version from the device; when the registry knows the code, the node's
                // DeviceInfo is rewritten and the device reconnected.
                if (deviceNode.DeviceTag.Equals(DeviceTag.Hardware) && deviceNode.DeviceInfo["DeviceModel"].Equals("AMSUNKNOWN"))
                {
                    // Read software version from the device
                    var softwareRevisionItem = new Item("VA_SoftwareVersionID");
                    // The identification read gets a single retry.
                    OperationContext oi = new OperationContext { NumberOfRetry = 1 };

                    // Collects the identity values filled in below, which are later copied back
                    // into the node's DeviceInfo.
                    var deviceIdentity = new DeviceIdentity(connectionProperties);

                    ItemValueResult softwareRevisionItemValue = null;
                    // The read's diagnostic output replaces diagnosticInfo, so the original
                    // connect result is no longer held from here on.
                    StatusCode readResult = dataSourceConnector.DataSource.Read(oi, softwareRevisionItem, out softwareRevisionItemValue, out diagnosticInfo);


                    // If the version cannot be read, the node cannot be identified:
                    // _IsDeviceLaunched is cleared and a Bad result with a localized message is
                    // returned.
                    if (!StatusCode.IsGood(readResult) || softwareRevisionItemValue.Value == null || !softwareRevisionItemValue.IsSuccess())
                    {
                        DPI.Log.Error(string.Format("Failed to read Software Revision for DeviceId {0}", deviceIdentity.HartDeviceID));
                        _IsDeviceLaunched = false;
                        diagnosticInfo.StatusCode = StatusCode.Bad;
                        diagnosticInfo.AdditionalInfo = ResourceProvider.GetString("res_CouldNotReadDeviceInfo");
                        return diagnosticInfo;
                    }

                    // One read value sets both the device code and the software revision. For
                    // example, a value of 305 sets both to 305, and GetDeviceInformation may then
                    // narrow the code to 300 when 305 itself is not registered.
                    deviceIdentity.DeviceCode = deviceIdentity.SoftwareRevision = Convert.ToInt32(softwareRevisionItemValue.Value);

                    DeviceInformationDefinition deviceInformation = GetDeviceInformation(deviceIdentity);
                    // If the registry has no match, none of the rewrite below runs: the node keeps
                    // AMSUNKNOWN, the first connection is kept, and the method goes on to the
                    // connector check and SetupDevice.
                    if (deviceInformation != null)
                    {
                        deviceIdentity.DeviceModel = deviceInformation.Name;
                        deviceIdentity.IsSupported = true;
                        // Fills Address and PollingAddress, which are written into
                        // DeviceInfo["ADDRESS"] below.
                        ReadPollingAddress(dataSourceConnector.DataSource, ref deviceIdentity);

                        // For device code 32771, the parameter set version is assembled from three
                        // separately read revision items.
                        if (deviceIdentity.DeviceCode == 32771)
                        {
                            var parameterSetVersionItems = new ItemCollection
                            {
                                new Item("VA_LDMRevision1"),
                                new Item("VA_LDMRevision2"),
                                new Item("VA_LDMRevision3")
                            };
                            ItemValueResultCollection parameterSetVersionItemValues = null;
                            DiagnosticInfoCollection diagnosticInfoc = null;
                            StatusCode parameterSetVersionResult = StatusCode.Bad;

                            // Uses a default OperationContext, with no retry count set here.
                            parameterSetVersionResult = dataSourceConnector.DataSource.Read(new OperationContext(), parameterSetVersionItems,
                                out parameterSetVersionItemValues, out diagnosticInfoc);

                            if (StatusCode.IsGood(parameterSetVersionResult) && parameterSetVersionItemValues != null)
                            {
                                string pstring = string.Empty;

                                // Each non-null value is appended with a trailing dot; values 1, 2
                                // and 5 build "1.2.5.". Null entries are skipped, so a missing
                                // middle value gives "1.5." rather than an empty slot.
                                foreach (var i in parameterSetVersionItemValues)
                                {
                                    if (i != null && i.Value != null)
                                    {
                                        pstring = pstring + i.Value?.ToString() + ".";
                                    }
                                }

                                if (!string.IsNullOrEmpty(pstring))
                                {
                                    // Strips the final dot, so "1.2.5." becomes "1.2.5"; if every
                                    // value was null the string stays empty and is left alone.
                                    pstring = pstring.Remove(pstring.LastIndexOf('.'), 1);
                                }

                                // Only set when the collection read succeeded; otherwise
                                // ParameterSetVersion keeps the value DeviceIdentity already held.
                                deviceIdentity.ParameterSetVersion = pstring;
                            }
                        }
                        else if (deviceIdentity.ProtocolType.Equals("Fieldbus") && deviceIdentity.DeviceModel.Equals("M2CP"))
                        {
                            // M2CP on Fieldbus reads its device revision instead, with no retries.
                            var devrevisionItem = new Item("VA_EIMDevRevision");
                            var canReadOperationContext = new OperationContext { NumberOfRetry = 0 };

                            ItemValueResult devRevisionItemValue = null;
                            readResult = dataSourceConnector.DataSource.Read(canReadOperationContext, devrevisionItem, out devRevisionItemValue, out diagnosticInfo);

                            // A failed read is not treated as an error; DevRevision keeps its
                            // previous value and identification continues.
                            if (StatusCode.IsGood(readResult) && devRevisionItemValue != null && devRevisionItemValue.Value != null && deviceIdentity != null)
                            {
                                DPI.Log.Info(string.Format("Dev Revision is: {0}", Convert.ToString(devRevisionItemValue.Value)));
                                deviceIdentity.DevRevision = Convert.ToInt32(devRevisionItemValue.Value);
                            }
                        }

                        // The device is disconnected before the node properties are rewritten, so
                        // the reconnect below opens a fresh connection with the new values.
                        NetworkService.DisconnectDevice(connectionProperties.ToString());

                        // Disconnecting the data source
                        if (_DataSourceConnector != null && _DataSourceConnector.DataSource != null)
                        {
                            // This closes the data source held in the view model's
                            // _DataSourceConnector field, not the local connector from this call.
                            _DataSourceConnector.DataSource.Disconnect();
                        }

                        // Identity values are stored back as strings, replacing AMSUNKNOWN with
                        // the registry name, along with the code, address, revision and parameter
                        // set version.
                        deviceNode.DeviceInfo["DEVICECODE"] = deviceIdentity.DeviceCode.ToString();
                        deviceNode.DeviceInfo["DeviceModel"] = deviceIdentity.DeviceModel;
                        deviceNode.DeviceInfo["ADDRESS"] = deviceIdentity.Address.ToString();
                        deviceNode.DeviceInfo["SOFTWAREVERSIONID"] = deviceIdentity.SoftwareRevision.ToString();
                        deviceNode.DeviceInfo["PARAMETERSETVERSION"] = deviceIdentity.ParameterSetVersion.ToString();
                        if (deviceIdentity.ProtocolType.Equals("Fieldbus") && deviceIdentity.DeviceModel.Equals("M2CP"))
                        {
                            // DEVREVISION is only stored for the same M2CP-on-Fieldbus case that
                            // read it above.
                            deviceNode.DeviceInfo["DEVREVISION"] = Convert.ToString(deviceIdentity.DevRevision);
                        }
                        // Reconnects with the updated properties; this DiagnosticInfo replaces the
                        // read results and is what the method returns if SetupDevice succeeds.
                        diagnosticInfo = NetworkService.ConnectDevice(connectionProperties.ToString(), ref dataSourceConnector);

                        // Passes the rewritten node to UpdateDataBaseTagInfo with a null second
                        // argument.
                        UpdateDataBaseTagInfo(deviceNode, null);
                    }

                }
                //Call for EHO special case
                else if (deviceNode.DeviceTag.Equals(DeviceTag.Hardware) && deviceNode.DeviceInfo["DeviceModel"].Equals("EHO") && deviceNode.DeviceInfo["CONNECTIONTYPE"].Equals("dpi.SnapOn.Fieldbus"))
                {
                    // For EHO hardware on this SnapOn fieldbus connection type, only the parameter
                    // set version is read from the device; the other identity values come from the
                    // existing connection properties.
                    var deviceIdentity = new DeviceIdentity(connectionProperties);
                    var parameterSetVersionItem = new Item("VA_LDMRevision");
                    ItemValueResult parameterSetVersionItemValue = null;
                    var canReadOperationContext = new OperationContext { NumberOfRetry = 1 };
                    // One retry for the parameter set version read.
                    var readResult = dataSourceConnector.DataSource.Read(canReadOperationContext, parameterSetVersionItem,
                        out parameterSetVersionItemValue, out diagnosticInfo);

                    // Failure handling mirrors the AMSUNKNOWN branch, except that the FFDeviceID
                    // is logged instead.
                    if (!StatusCode.IsGood(readResult) || parameterSetVersionItemValue.Value == null || !parameterSetVersionItemValue.IsSuccess())
                    {
                        DPI.Log.Error(string.Format("Failed to read LDM Revision for DeviceId {0}", deviceIdentity.FFDeviceID));
                        _IsDeviceLaunched = false;
                        diagnosticInfo.StatusCode = StatusCode.Bad;
                        diagnosticInfo.AdditionalInfo = ResourceProvider.GetString("res_CouldNotReadDeviceInfo");
                        return diagnosticInfo;
                    }



                    if ((StatusCode.IsGood(readResult) && parameterSetVersionItemValue != null && parameterSetVersionItemValue.Value != null && deviceIdentity != null))
                    {
                        DPI.Log.Info(string.Format("Parameter set version is: {0}", Convert.ToString(parameterSetVersionItemValue.Value)));
                        // The value is stored as text; a read value of 3, for example, becomes
                        // "3".
                        deviceIdentity.ParameterSetVersion = Convert.ToString(parameterSetVersionItemValue.Value);
                    }



                    // The same order as above applies: disconnect, write back the identity values
                    // (only the parameter set version is new), then reconnect.
                    NetworkService.DisconnectDevice(connectionProperties.ToString());

                    // Disconnecting the data source
                    if (_DataSourceConnector != null && _DataSourceConnector.DataSource != null)
                    {
                        _DataSourceConnector.DataSource.Disconnect();
                    }

                    deviceNode.DeviceInfo["DEVICECODE"] = deviceIdentity.DeviceCode.ToString();
                    deviceNode.DeviceInfo["DeviceModel"] = deviceIdentity.DeviceModel;
                    deviceNode.DeviceInfo["ADDRESS"] = deviceIdentity.Address.ToString();
                    deviceNode.DeviceInfo["SOFTWAREVERSIONID"] = deviceIdentity.SoftwareRevision.ToString();
                    deviceNode.DeviceInfo["PARAMETERSETVERSION"] = deviceIdentity.ParameterSetVersion.ToString();
                    // The reconnect result becomes the DiagnosticInfo carried to the connector
                    // check below.
                    diagnosticInfo = NetworkService.ConnectDevice(connectionProperties.ToString(), ref dataSourceConnector);

                    UpdateDataBaseTagInfo(deviceNode, null);


                }

                #endregion
                else
                {
                    // Only hardware nodes are checked here, matched on the software revision
                    // already stored in DeviceInfo and the protocol; any other non-database tag is
                    // accepted as Good.
                    if (StatusCode.IsGood(diagnosticInfo.StatusCode) && deviceNode.DeviceTag.Equals(DeviceTag.Hardware))
                    {
                        // These two revisions on HART or Fieldbus skip the live version comparison
                        // and announce the connection immediately.
                        if ((deviceNode.DeviceInfo.SoftwareRevision == 36864 || deviceNode.DeviceInfo.SoftwareRevision == 36865)
                            && (deviceNode.DeviceInfo.ProtocolType.Equals("HART") || deviceNode.DeviceInfo.ProtocolType.Equals("Fieldbus")))
                        {
                            // Subscribers of _UpdateControlEvent are told the device connected, by
                            // the event name OnDeviceConnectedEvent.
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeviceConnectedEvent" });
                        }
                        else if ((deviceNode.DeviceInfo.SoftwareRevision == 36866 || deviceNode.DeviceInfo.SoftwareRevision == 36867)
                            && (deviceNode.DeviceInfo.ProtocolType.Equals("HART") || deviceNode.DeviceInfo.ProtocolType.Equals("Modbus")))
                        {
                            // Read Current User Level
                            ItemValueResult userLevelItemValue;
                            int level;
                            // Reads the logged-in user level. If the value parses as an integer,
                            // the device is disconnected, USER_LEVEL is stored (a value of 2 gives
                            // "2"), and the device is reconnected so the level is part of the
                            // connection properties. If the read or the parse fails, the current
                            // connection stays.
                            if (StatusCode.IsGood(dataSourceConnector.DataSource.Read(new OperationContext(), new Item("VA_UserLevelLogged"), out userLevelItemValue, out diagnosticInfo)) && userLevelItemValue != null && int.TryParse(Convert.ToString(userLevelItemValue.Value), out level))
                            {
                                NetworkService.DisconnectDevice(connectionProperties.ToString());
                                dataSourceConnector.DataSource.Disconnect();
                                deviceNode.DeviceInfo["USER_LEVEL"] = Convert.ToString(level);
                                diagnosticInfo = NetworkService.ConnectDevice(connectionProperties.ToString(), ref dataSourceConnector);
                            }
                            // Published whether or not the user level was read.
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeviceConnectedEvent" });
                        }
                        else if (deviceNode.DeviceInfo.SoftwareRevision == 32778
                            && (deviceNode.DeviceInfo.ProtocolType.Equals("Bluetooth") || deviceNode.DeviceInfo.ProtocolType.Equals("RTSACP")
                            || deviceNode.DeviceInfo.ProtocolType.Equals("HART")))
                        {
                            // Revision 32778 on Bluetooth, RTSACP or HART also skips the version
                            // comparison.
                            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeviceConnectedEvent" });
                        }
                        else
                        {
                            // Any other hardware device has its software version read live and
                            // compared with the revision stored in DeviceInfo.
                            ItemValueResult softwareRevisionItemValue = null;
                            // Read software version from the device
                            var softwareRevisionItem = new Item("VA_SoftwareVersionID");
                            // number of retry.
                            OperationContext softwareRevisionCtx = new OperationContext { NumberOfRetry = 1 };
                            // The read uses one retry.
                            diagnosticInfo.StatusCode = dataSourceConnector.DataSource.Read(softwareRevisionCtx, softwareRevisionItem, out softwareRevisionItemValue, out diagnosticInfo);

                            if (StatusCode.IsGood(diagnosticInfo.StatusCode) && softwareRevisionItemValue != null && softwareRevisionItemValue.Value != null)
                            {
                                // The comparison is textual. For example, a stored 305 against a
                                // read "306" is a mismatch and the connection is rejected. Every
                                // stored revision in the listed set is exempt, so a stored 36866
                                // never counts as a mismatch.
                                if ((!deviceNode.DeviceInfo.SoftwareRevision.ToString().Equals(softwareRevisionItemValue.Value.ToString())) && deviceNode.DeviceInfo.SoftwareRevision != 36863 && deviceNode.DeviceInfo.SoftwareRevision != 36865 && deviceNode.DeviceInfo.SoftwareRevision != 36867 && deviceNode.DeviceInfo.SoftwareRevision != 36864 && deviceNode.DeviceInfo.SoftwareRevision != 36866 && deviceNode.DeviceInfo.SoftwareRevision != 36868 && deviceNode.DeviceInfo.SoftwareRevision != 36869 && deviceNode.DeviceInfo.SoftwareRevision != 36870 && deviceNode.DeviceInfo.SoftwareRevision != 36871)
                                {
                                    diagnosticInfo.AdditionalInfo = ResourceProvider.GetString("res_DeviceMisMatch");
                                    diagnosticInfo.StatusCode = StatusCode.Bad;
                                    _IsDeviceLaunched = false;
                                    // CloseTag runs on the UI thread through Dispatcher.Invoke,
                                    // which waits for it to finish before the data source is
                                    // disconnected.
                                    Application.Current.Dispatcher.Invoke((Action)(() => CloseTag()));

                                    dataSourceConnector.DataSource.Disconnect();
                                    // The out connector is set to null so the caller does not
                                    // receive a disconnected connector.
                                    dataSourceConnector = null;
                                    return diagnosticInfo;
                                }

                                // The connected event is published only when the revisions match
                                // or the revision is exempt.
                                _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeviceConnectedEvent" });
                            }
                            else
                            {
                                // If the version could not be read, the connection is still
                                // accepted as Good, but no event is published.
                                diagnosticInfo.StatusCode = StatusCode.Good;
                            }
                        }
                    }
                    else
                    {
                        diagnosticInfo.StatusCode = StatusCode.Good;
                    }
                }

                // Branches that reconnected may have left the connector null or without a data
                // source, so this is checked before building the device.
                if (dataSourceConnector == null || dataSourceConnector.DataSource == null)
                {
                    diagnosticInfo.StatusCode = StatusCode.Bad;
                    return diagnosticInfo;
                }

                // The UI device is built from the current, possibly reconnected, data source and
                // stored in the _Device field.
                _Device = SetupDevice(dataSourceConnector.DataSource) as DeviceUI;

                if (_Device == null)
                {
                    diagnosticInfo.StatusCode = StatusCode.Bad;
                    return diagnosticInfo;
                }

                // Returns whichever DiagnosticInfo was assigned last on the path taken, typically
                // from a reconnect or a read.
                return diagnosticInfo;
            }
            else
            {
                //Error
                DPI.Log.Error(string.Format("Failed to connect to the device", connectionProperties["DEVICETAG"]));

                //Check for any specific error returned by connector
                if (dataSourceConnector != null)
                {
                    // The connection failed or has no data source: the connect result is returned,
                    // and its message is replaced by the connector's own error if it reports one.
                    DiagnosticInfoCollection errorsByConnector = dataSourceConnector.GetErrors();
                    if (errorsByConnector != null && errorsByConnector.Count > 0)
                    {
                        // Only the first error's AdditionalInfo is kept; its status is not copied.
                        DiagnosticInfo diagInfo = errorsByConnector.FirstOrDefault();
                        if (diagInfo != null)
                        {
                            diagnosticInfo.AdditionalInfo = diagInfo.AdditionalInfo;
                        }
                    }

                }

                return diagnosticInfo;
            }
        }

        /// <summary>
        /// Read the software version of the connected device.
        /// </summary>
        /// <param name="datasource">Datasource used to read the software version</param>
        private void ReadSoftwareVersionID(IDataSource datasource, ref DeviceIdentity deviceIdentity)
        {
            // Read software version from the device
            var softwareRevisionItem = new Item("VA_SoftwareVersionID");
            // Works like the identification step for AMSUNKNOWN devices, with a default context,
            // no polling address read and no status to the caller; a failed read is only logged.
            ItemValueResult softwareRevisionItemValue = null;
            DiagnosticInfo diagnosticInfo = null;
            StatusCode readResult = datasource.Read(new OperationContext(), softwareRevisionItem, out softwareRevisionItemValue, out diagnosticInfo);

            if (!StatusCode.IsGood(readResult) || softwareRevisionItemValue.Value == null || !softwareRevisionItemValue.IsSuccess())
            {
                DPI.Log.Error(string.Format("Failed to read Software Revision for DeviceId {0}", deviceIdentity.HartDeviceID));
                return;
            }

            // Both fields come from one read value, and GetDeviceInformation may then narrow
            // DeviceCode to a range base.
            deviceIdentity.DeviceCode = deviceIdentity.SoftwareRevision = Convert.ToInt32(softwareRevisionItemValue.Value);

            DeviceInformationDefinition deviceInformation = GetDeviceInformation(deviceIdentity);
            if (deviceInformation != null)
            {
                deviceIdentity.DeviceModel = deviceInformation.Name;
                deviceIdentity.IsSupported = true;
            }
        }


        /// <summary>
        /// Get the DeviceInformationDefinition for the specific device
        /// </summary>
        /// <param name="deviceIdentity">DeviceIdentity of the device</param>
        /// <returns>DeviceInformationDefinition if the device is successfully identified, null otherwise</returns>
        private DeviceInformationDefinition GetDeviceInformation(DeviceIdentity deviceIdentity)
        {
            // Get the device infomation from the device registry
            DeviceInformationDefinition deviceInformationDefinition = DeviceRegistry.Configuration.GetDeviceInformation(deviceIdentity.DeviceCode.ToString());

            //support for range
            if (deviceInformationDefinition == null)
            {
                // When the exact code is not registered, codes in a hundreds range fall back to
                // the range's base entry, and the code on deviceIdentity is rewritten so callers
                // see the narrowed value; 245, for example, loads "200" and becomes 200.
                if (deviceIdentity.DeviceCode >= 200 && deviceIdentity.DeviceCode <= 299)
                {
                    deviceInformationDefinition = DeviceRegistry.Configuration.GetDeviceInformation("200");
                    deviceIdentity.DeviceCode = 200;
                }

                else if (deviceIdentity.DeviceCode >= 300 && deviceIdentity.DeviceCode <= 399)
                {
                    // Every code from 300 to 399 uses entry "300", but the stored code differs:
                    // 361 and above become 361, 354 and 352 keep their value, and the rest become
                    // 300. For example, 375 gives 361 and 310 gives 300.
                    deviceInformationDefinition = DeviceRegistry.Configuration.GetDeviceInformation("300");
                    if (deviceIdentity.DeviceCode >= 361)
                    {
                        deviceIdentity.DeviceCode = 361;
                    }
                    else if (deviceIdentity.DeviceCode == 354)
                    {
                        deviceIdentity.DeviceCode = 354;    // Confit2000 support for FF
                    }
                    else if (deviceIdentity.DeviceCode == 352)
                    {
                        deviceIdentity.DeviceCode = 352;    // Confit2000 support for PN
                    }
                    else
                    {
                        deviceIdentity.DeviceCode = 300;

                    }
                }
                else if (deviceIdentity.DeviceCode >= 400 && deviceIdentity.DeviceCode <= 499)
                {
                    deviceInformationDefinition = DeviceRegistry.Configuration.GetDeviceInformation("400");
                    deviceIdentity.DeviceCode = 400;
                }

                else if (deviceIdentity.DeviceCode >= 500 && deviceIdentity.DeviceCode <= 599)
                {
                    deviceInformationDefinition = DeviceRegistry.Configuration.GetDeviceInformation("500");
                    deviceIdentity.DeviceCode = 500;
                }

                else if (deviceIdentity.DeviceCode >= 600 && deviceIdentity.DeviceCode <= 699)
                {
                    deviceInformationDefinition = DeviceRegistry.Configuration.GetDeviceInformation("600");
                    deviceIdentity.DeviceCode = 600;
                }
                // XMP
                else if (deviceIdentity.DeviceCode == 36864 || deviceIdentity.DeviceCode == 36866)
                {
                    // Paired codes share one registry entry but keep their own DeviceCode, unlike
                    // the ranges; 36866, for example, loads "36864" and stays 36866.
                    deviceInformationDefinition = DeviceRegistry.Configuration.GetDeviceInformation("36864");
                }
                // XMTG
                else if (deviceIdentity.DeviceCode == 36865 || deviceIdentity.DeviceCode == 36867)
                {
                    deviceInformationDefinition = DeviceRegistry.Configuration.GetDeviceInformation("36865");
                }
                //XMV4
                else if (deviceIdentity.DeviceCode == 36863)
                {
                    deviceInformationDefinition = DeviceRegistry.Configuration.GetDeviceInformation("36863");
                }//XMD4
                else if (deviceIdentity.DeviceCode == 36868 || deviceIdentity.DeviceCode == 36869)
                {
                    deviceInformationDefinition =
                        DeviceRegistry.Configuration.GetDeviceInformation("36868");
                }
                else if (deviceIdentity.DeviceCode == 36870 || deviceIdentity.DeviceCode == 36871)
                {
                    deviceInformationDefinition =
                        DeviceRegistry.Configuration.GetDeviceInformation("36870");
                }
            }

            // Null when there is no direct, range or pair match, which callers treat as an
            // unidentified device.
            return deviceInformationDefinition;
        }

        /// <summary>
        /// Read the polling address from the datasource and update it to the deviceIdentity.
        /// </summary>
        /// <param name="datasource">Datasource to read the polling address</param>
        /// <param name="deviceIdentity">DeviceIdentity to update the polling address</param>
        private void ReadPollingAddress(IDataSource datasource, ref DeviceIdentity deviceIdentity)
        {
            // Reads with a default context; on failure Address and PollingAddress keep their
            // previous values.
            var pollingAddressItem = new Item("VA_PollingAddress");
            ItemValueResult pollingAddressItemValue = null;
            DiagnosticInfo diagnosticInfo = null;
            if (StatusCode.IsGood(datasource.Read(new OperationContext(), pollingAddressItem, out pollingAddressItemValue, out diagnosticInfo)) && pollingAddressItemValue != null && pollingAddressItemValue.Value != null)
            {
                // The parsed value sets both Address and PollingAddress.
                deviceIdentity.Address = deviceIdentity.PollingAddress = Int32.Parse(pollingAddressItemValue.Value.ToString());
            }
        }

        /// <summary>
        /// Method to setup DeviceUI object.
        /// </summary>
        /// <param name="dataSource">IDataSource object passing as parameterSetup method</param>
        /// <returns>Device that was set up</returns>
        protected virtual IDevice SetupDevice(IDataSource dataSource)
        {
            // Stays null when no definition is found, and may stay null if creating the device
            // throws.
            IDevice device = null;

            DeviceDefinition deviceDefinition = null;
            //for m2cp special case
            if (dataSource.Identity.DeviceModel.Equals("M2CP"))
            {
                // M2CP is resolved by revision: 361 and above use definition 361, 352 and 354
                // their own, and any other revision sets the data source identity's DeviceCode to
                // 300 before the lookup. For example, revision 340 makes DeviceCode 300.
                if (dataSource.Identity.SoftwareRevision >= 361)
                {
                    deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(
                    361);
                }
                else if (dataSource.Identity.SoftwareRevision == 352 || dataSource.Identity.SoftwareRevision == 354)
                {
                    deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(
                   dataSource.Identity.SoftwareRevision);
                }
                else
                {
                    dataSource.Identity.DeviceCode = 300;
                    deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(
                    dataSource.Identity.DeviceCode);
                }

            }
            // UMTG
            else if (dataSource.Identity.DeviceTypeCode == 126 || dataSource.Identity.DeviceTypeCode == 127)
            {
                // For these type codes the definition is looked up by the type code together with
                // the device code.
                deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(
                dataSource.Identity.DeviceTypeCode, dataSource.Identity.DeviceCode);
            }
            else if (dataSource.Identity.DeviceModel.Equals("XTE3000") || dataSource.Identity.DeviceModel.Equals("ICON3000") || dataSource.Identity.DeviceModel.Equals("EFS") || dataSource.Identity.DeviceModel.Equals("F01"))
            {
                // For these four models the listed revisions select a definition by revision;
                // otherwise the device code is used.
                if (dataSource.Identity.SoftwareRevision == 36867 || dataSource.Identity.SoftwareRevision == 36866 || dataSource.Identity.SoftwareRevision == 36869 || dataSource.Identity.SoftwareRevision == 36871)
                {
                    deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(
                   dataSource.Identity.SoftwareRevision);
                }
                else
                {
                    deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(
                    dataSource.Identity.DeviceCode);
                }
            }

            else
            {
                // All other devices are looked up by device code alone.
                deviceDefinition = DeviceRegistry.Configuration.GetDeviceDefinition(
                    dataSource.Identity.DeviceCode);
            }

            if (deviceDefinition == null)
            {
                return device;
            }

            // The definition supplies the client device type name and the UI configuration type
            // and path used below.
            string deviceType = deviceDefinition.ClientDeviceDefinition.Type;
            string deviceConfigurationType = deviceDefinition.UIDeviceDefinition.ConfigurationType;
            string deviceConfigurationPath = deviceDefinition.UIDeviceDefinition.ConfigurationPath;

            string deviceRegisterMappingPath = string.Empty;
            string registerMappingFileName = string.Empty;
            string registerMappingSchemaFileName = string.Empty;

            // The three mapping values stay empty when the definition has no register mapping
            // section.
            if (deviceDefinition.DeviceRegistryMappingDefinition != null)
            {
                deviceRegisterMappingPath = deviceDefinition.DeviceRegistryMappingDefinition.ConfigurationPath;
                if (dataSource.Identity.ProtocolType.Equals("Modbus"))
                {
                    // For Modbus the file name is prefixed with port and tag; PORT "COM3",
                    // DEVICETAG "T1" and file "map.xml" give "COM3_T1_map.xml". If either key is
                    // missing, the name stays empty.
                    if (dataSource.ConnectionProperties.ContainsKey("PORT") && dataSource.ConnectionProperties.ContainsKey("DEVICETAG"))
                        registerMappingFileName = dataSource.ConnectionProperties["PORT"] + "_" + dataSource.ConnectionProperties["DEVICETAG"] + "_" +
                                                      deviceDefinition.DeviceRegistryMappingDefinition.RegisterMapingFileName;
                }
                else
                {
                    registerMappingFileName = deviceDefinition.DeviceRegistryMappingDefinition.RegisterMapingFileName;
                }
                registerMappingSchemaFileName =
                    deviceDefinition.DeviceRegistryMappingDefinition.RegisterMapingSchemaFileName;
            }

            string deviceFdaRemoteDeviceConfigurationPath = deviceDefinition.ClientDeviceDefinition.ConfigurationPath;

            Type deviceTypeByName = null;
            Type configurationType = null;
            Assembly deviceAssembly = null;
            try
            {
                // Load failures are only logged, and construction is still attempted in the next
                // block; the second call overwrites deviceAssembly.
                TypeLoader.Load(deviceType, out deviceTypeByName, out deviceAssembly);
                TypeLoader.Load(deviceConfigurationType, out configurationType, out deviceAssembly);
            }
            catch (Exception loadingException)
            {
                DPI.Log.ErrorException("Error while loading data types ", loadingException);
            }

            try
            {
                // Create child container for instantiating the DeviceUI

                _DeviceUnityContainer = UnityContainer.CreateChildContainer();
                // The child container holds this data source for the device's dependencies and
                // keeps a single IDevice instance. It is stored in _DeviceUnityContainer,
                // replacing any previous one.
                _DeviceUnityContainer.RegisterInstance(dataSource);
                _DeviceUnityContainer.RegisterType(typeof(IDevice), deviceTypeByName,
                    new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
                device = _DeviceUnityContainer.Resolve<IDevice>();

                if (device != null)
                {

                    // Register IDevice in UnityContainer
                    UnityContainer.RegisterInstance(device);

                    // Initialize the device object
                    ClientFDADevice clientDevice = (ClientFDADevice)device;
                    // The resolved device has also been registered in the parent container. It is
                    // then cast to ClientFDADevice, given the paths gathered above, and finally
                    // initialized.
                    clientDevice.DeviceConfigurationPath = deviceConfigurationPath;
                    clientDevice.DeviceRegisterMappingPath = deviceRegisterMappingPath;
                    clientDevice.RegisterMappingFileName = registerMappingFileName;
                    clientDevice.RegisterMappingSchemaFileName = registerMappingSchemaFileName;
                    clientDevice.FDADeviceConfigurationPath = deviceFdaRemoteDeviceConfigurationPath;
                    clientDevice.Initialize();
                }
            }

            catch (Exception exception)
            {
                // Any failure in creation or initialization is only logged; the device returned is
                // whatever was assigned before the exception, possibly null.
                DPI.Log.ErrorException("Error while creating ClientFDADevice object ", exception);
            }

            return device;
        }
    }
}

/*
 * When a widget's "Name" property changes, walks the device tree below the root node and writes
 * the new tag to each device node whose "UID" matches the edited object's. Under branches whose
 * name contains "Fieldbus", devices sit one level deeper and get only the new tag and display
 * string. Elsewhere, a match also updates the device identity, the protocol tag and the database.
 */
using DPI.Common;
using DPI.Components;
using DPI.Network;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Linq;
using VA.Common;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.ViewModels
{
    public partial class ProtocolNavigationViewModel : NavigationViewModel
    {
        #region protocol

        private void onDeviceTagChanged(WidgetInfo widgetInfo)
        {
            NamedProperties namedProperties = widgetInfo.ObjectNode as NamedProperties;
            // Edits to any other property leave the tree untouched.
            if (widgetInfo.Name == "Name")
            {

                _Device.Rootnode.Childrens.ForEach(
                  P =>
                  {
                      P.Childrens.ForEach(
                        PC =>
                        {
                            // The test is on the top-level branch P, so every child of a Fieldbus
                            // branch is searched two levels down instead of one.
                            if (P.Name != null && P.Name.Contains(("Fieldbus")))
                            {
                                PC.Childrens.ForEach(DC => DC.Childrens.ForEach(BO =>
                                {
                                    var deviceInfo = (BO as DeviceNode).DeviceInfo;
                                    if (deviceInfo != null && deviceInfo["UID"] == namedProperties["UID"])
                                    {
                                        (BO as DeviceNode).DeviceInfo.DeviceTag = BO.DisplayString = widgetInfo.ObjectInfo;
                                    }
                                }));
                            }
                            else
                            {
                                PC.Childrens.ForEach(D =>
                                {
                                    var deviceInfo = (D as DeviceNode).DeviceInfo;
                                    if (deviceInfo != null && deviceInfo["UID"] == namedProperties["UID"])
                                    {
                                        // The identity belongs to the whole device, not to the
                                        // matched node, so each match overwrites the same identity
                                        // tag.
                                        DeviceIdentity identity = ((Device)_Device).Identity;
                                        (D as DeviceNode).DeviceInfo.DeviceTag = D.DisplayString = widgetInfo.ObjectInfo;
                                        // The chained assignment copies the display string just
                                        // set from ObjectInfo, so identity and protocol tag end up
                                        // equal to the device tag.
                                        identity.DeviceTag = (D as DeviceNode).ProtocolTag = D.DisplayString;
                                        // Passes the edited object's stored DEVICETAG and
                                        // PROTOCOLTYPE together with the node's newly assigned
                                        // tag.
                                        UpdateActuatorTagInDatabase(namedProperties["DEVICETAG"].ToString(), (D as DeviceNode).DeviceInfo.DeviceTag, namedProperties["PROTOCOLTYPE"].ToString());
                                    }
                                });
                            }
                        });
                  });
            }




        }
        #endregion protocol


    }
}

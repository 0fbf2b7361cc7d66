/*
 * Controller for static device widgets that turns incoming item value results into updates on
 * bound data items and builds device data subscriptions from configured definitions. Each value
 * goes first to related items by name, then to the item itself after type-specific clean-up: text
 * sanitising, UInt16 truncation and a date field swap. CreateSubscription filters the definition's
 * children by feature set and keeps each subscription it finishes in the inherited _Subscriptions
 * list. Exceptions in both paths are logged and not thrown to the caller.
 */
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.Network;
using DPI.UI;
using System.Reflection;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls
{
    public class VAStaticWidgetController : WidgetController
    {
        /// <summary>
        /// Expects device to be a DeviceUI. The controller attaches itself only when the device has
        /// no window name; otherwise the device's Controller is left unchanged.
        /// </summary>
        public VAStaticWidgetController(IDevice device)
            : base(device)
        {
            DeviceUI deviceUI = device as DeviceUI;
            if ((String.IsNullOrEmpty(deviceUI.WindowName)))
            {
                deviceUI.Controller = this;
            }
        }

        /// <summary>
        /// A null collection does nothing. Each result is handled on its own with no diagnostic
        /// info, so a failure on one result is logged inside UpdateItemValueInternal and the rest
        /// are still processed.
        /// </summary>
        public override void UpdateItemsValue(ItemValueResultCollection valueResultCollection, DiagnosticInfoCollection diagnosticInfoCollection)
        {
            if (valueResultCollection != null)
            {
                foreach (ItemValueResult valueResult in valueResultCollection)
                {
                    UpdateItemValueInternal(valueResult, null);
                }
            }
        }

        void UpdateItemValueInternal(ItemValueResult valueResult, DiagnosticInfo diagnosticInfo)
        {
            try
            {
                // Related items are refreshed first, even when no item with this name is
                // registered and even when the value is null.
                if (RelatedItemToBindableItemMap.ContainsKey(valueResult.Name))
                {
                    foreach (DataItem relatedItem in RelatedItemToBindableItemMap[valueResult.Name])
                    {
                        relatedItem.UpdateRelatedItem(valueResult);
                    }
                }

                DataItem item = base.GetItem(valueResult.Name);
                if (item != null)
                {
                    // A null value leaves the item untouched, although the related items above
                    // have already received it.
                    if (valueResult.Value != null)
                    {
                        if (item.Definition.DataType.Equals("String"))
                        {
                            // Trims surrounding whitespace first, then replaces each remaining
                            // control character 0x01 to 0x1F with an underscore: " A\tB " becomes
                            // "A_B".
                            valueResult.Value = Regex.Replace(valueResult.Value.ToString().Trim(), @"[\x01-\x1F]", "_");
                        }
                        if (item.Definition.DataType.Equals("UInt16")) //Logic written for both Initial Reading and Update
                        {
                            // Floating values are truncated toward zero before conversion, so 12.9
                            // becomes 12. A truncated value of -1 or less, or above 65535, makes
                            // Convert.ToUInt16 throw; the catch logs it and the item is not
                            // updated.
                            if (valueResult.Value is double || valueResult.Value is float)
                            {
                                valueResult.Value = Convert.ToUInt16(Math.Truncate(Convert.ToDouble(valueResult.Value)));
                            }
                        }
                        // On an MPA device showing factory settings, every item except
                        // VA_MotorType is also pushed through ForceSetDeviceValue. This runs after
                        // the string and UInt16 conversions but before the date swap, and the
                        // normal set below still follows.
                        if ((this.Device as DeviceUI).WidgetSetName == "FactorySettingWidget"
                            && this.Device.Identity.DeviceModel.Equals("MPA")
                            && item.Name.Equals("VA_MotorType") == false)
                        {
                            item.ForceSetDeviceValue(valueResult);
                        }
                        //Swap the first two date fields before setting the VA_Date value
                        if (item.Name.Equals("VA_Date") && item.Definition.DataType.Equals("Date"))
                        {
                            // Expects at least ten characters in a two-two-four layout:
                            // "AA.BB.CCCC" becomes "BB-AA-CCCC", with whatever stood at positions
                            // 2 and 5 replaced by a dash. A shorter string makes Substring throw,
                            // which is logged and leaves the item unchanged.
                            valueResult.Value = valueResult.Value.ToString().Substring(3, 2)
                                               + "-"
                                               + valueResult.Value.ToString().Substring(0, 2)
                                               + "-"
                                               + valueResult.Value.ToString().Substring(6, 4);
                        }
                        //Received the characterized value with name "VA_CustomCharPoint"
                        if (item.Name.StartsWith("VA_CustomCharPoint"))
                        {
                            // Names beginning with VA_CustomCharPoint go to the characterization
                            // setter instead of the plain device value setter, so exactly one of
                            // the two runs per value.
                            item.SetCharacterizationValue(valueResult.Value);
                        }
                        else
                            item.SetDeviceValueInternal(valueResult.Value);
                    }
                }

            }
            catch (Exception ex)
            {
                // The log source is the assembly name, declaring class and method name joined by
                // dots.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        public override IDeviceDataSubscription CreateSubscription(SubscriptionDefinition subscriptionDefintion)
        {
            // Created before the try with a fresh GUID name and the session ID. After a failure
            // the caller still gets this object back, but it has not been added to _Subscriptions
            // and may lack its settings.
            IDeviceDataSubscription deviceDataSubscription = this.Device.CreateSubscription(Guid.NewGuid().ToString(), _SessionID);
            try
            {
                if (subscriptionDefintion.Children != null)
                {
                    foreach (IConfigurationElement configurationElement in subscriptionDefintion.Children)
                    {
                        // The explicit cast throws for a child of another type, which ends the
                        // whole loop through the catch; the null check only skips null children.
                        SubscribeItemDefination subscribedItemDefinition = (SubscribeItemDefination)configurationElement;
                        if (subscribedItemDefinition != null)
                        {
                            // A child is included when it has no IncludeIf condition or the device
                            // matches that feature expression.
                            if (String.IsNullOrEmpty(subscribedItemDefinition.IncludeIf) || Device.IsFeatureSetMatch(subscribedItemDefinition.IncludeIf))
                            {
                                Item item = new Item(subscribedItemDefinition.Name);
                                // An empty label is not copied onto the item.
                                if (item != null && !String.IsNullOrEmpty(subscribedItemDefinition.Label))
                                {
                                    item.Label = subscribedItemDefinition.Label;
                                }
                                // Passed by reference, so the base class may change which
                                // subscription the variable refers to.
                                base.SubscribeItem(item, ref deviceDataSubscription);

                            }
                        }
                    }
                }
                deviceDataSubscription.PublishingInterval = subscriptionDefintion.PublishingInterval;
                deviceDataSubscription.UpdateOneTime = subscriptionDefintion.UpdateOnce;
                deviceDataSubscription.Priority = subscriptionDefintion.Priority;
                deviceDataSubscription.IsSNAPON = subscriptionDefintion.IsSNAPON;

                // Only status monitor and valve control widgets set IsExceptional. It is true
                // unless the window name is exactly AdvancedBlockMode, so a null or empty name
                // also gives true.
                if ((this.Device as DeviceUI).WidgetSetName == "StatusMonitorWidget" || (this.Device as DeviceUI).WidgetSetName == "ValveControlWidget")
                {
                    deviceDataSubscription.IsExceptional = String.IsNullOrEmpty(Device.WindowName)
                        || Device.WindowName != "AdvancedBlockMode";
                }
                // Reached only when every step above succeeded.
                _Subscriptions.Add(deviceDataSubscription);
                return deviceDataSubscription;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return deviceDataSubscription;
        }

        protected override void Dispose(bool isDisposable)
        {
            base.Dispose(isDisposable);
        }

    }
}

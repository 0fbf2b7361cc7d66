/*
 * Sets up the on-screen state of a device dashboard for the selected data set. It chooses which
 * profile and curve tabs of the widget's tab layout are shown, and moves the selected tab off any
 * tab being hidden. It also drives the alarm-group and device-status indicators from data set
 * rows, and shows the firmware date. SetTabVisibility branches on device model and profile type
 * and pairs two kinds of helper: one sets the Visibility of named TabItems, the other rewrites
 * SelectedIndex. UpdateDeviceStatus asks CheckDeviceConditions about severity categories "0" to
 * "3" in turn. If none is raised, it uses the RTS global status or shows Good. Several members
 * share state: _BindableCollection, _Database, _SelectedDataSetID and ActiveAlarmsCount.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using Microsoft.Practices.Composite.Regions;
using PRINENOR.Database;
namespace PRINENOR.Controls
{
    public partial class LoadDataSetOperation : OperationBase
    {
        /// <summary>
        /// To Handle Tab visibility.
        /// </summary>
        private void SetTabVisibility(int profileType)
        {

            // Only the first widget of the device's collection is examined, so an empty
            // WidgetCollection throws here instead of returning. The widget must be a
            // WidgetControl with both content and a container, or no tab is changed.
            WidgetControl widgetControl = Device.WidgetCollection[0].Widget as WidgetControl;

            if (widgetControl == null || widgetControl.Content == null || widgetControl.Container == null)
            {
                return;
            }
            // The first TabControlLayout in the widget's control list is the only one whose tabs
            // are toggled. Any other tab layout in the list is left as it is.
            TabControlLayout tabControlLayout = widgetControl.ControlList.Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;

            if (tabControlLayout == null || tabControlLayout.Items == null)
            {
                return;
            }

            // Models in this list get per-profile-type handling, with up to three collapsed tabs
            // and four indices to move the selection from. Every other model goes to the short
            // branch at the end, which handles three profile types. A profile type that matches no
            // branch leaves both tabs and selection untouched.
            if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500") || Device.Identity.DeviceModel.Equals("M2CP") || Device.Identity.DeviceModel.Equals("XTE3000") ||
                  Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
            {
                // Each ProfileType member is converted to a short before comparing, so profileType
                // must carry the enum's numeric value.
                if (profileType == Convert.ToInt16(ProfileType.PSTTorqueProfileType))
                {
                    // The PSTCurveWidget set only swaps its live PST curve tabs with the matching
                    // reference tabs. No selection change is made for it.
                    if ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget"))
                    {
                        HandleTabItemVisibility("PSTCurveGraph", "PSTCurveReferenceGraph", tabControlLayout);
                        HandleTabItemVisibility("PSTCurveDataPoints", "PSTCurveReferenceDataPoints", tabControlLayout);
                        HandleTabItemVisibility("PSTCurveInformation", "PSTCurveReferenceInformation", tabControlLayout);
                    }
                    else
                    {
                        // Each four-name call shows one tab and collapses three. Here the live PST
                        // data-points and graph tabs are shown, while the live FST tabs and both
                        // archived variants are hidden.
                        HandleTabItemVisibility("PSTTorqueProfileDataPoints", "FSTTorqueProfileDataPoints", "PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileArchivedDataPoints", tabControlLayout);
                        HandleTabItemVisibility("PSTTorqueProfileGraph", "FSTTorqueProfileGraph", "PSTTorqueProfileArchivedGraph", "FSTTorqueProfileArchivedGraph", tabControlLayout);

                        // Call order decides where a missing selection goes. This call moves
                        // NoTabSelected to PSTGraphTab, and PSTGraphTab is not in the next call's
                        // list, so the data-points call leaves it there. A selection on an FST or
                        // archived data-points tab is moved by the next call instead.
                        HandleTabIndexVisibility(Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.FSTGraphTab), Convert.ToInt16(Profileindex.PSTArchiveGraphTab), Convert.ToInt16(Profileindex.FSTArchiveGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);

                        HandleTabIndexVisibility(Convert.ToInt16(Profileindex.PSTDatapointsTab), Convert.ToInt16(Profileindex.FSTDatapointsTab), Convert.ToInt16(Profileindex.PSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.FSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                    // Only the M2CP PSTFSTTorqueProfileWidget gets the information tabs handled.
                    // Here the PST information tab is shown and the FST one hidden. A selection on
                    // FSTProfileInformation or either archived data-points tab moves to
                    // PSTProfileInformation.
                    if (Device.Identity.DeviceModel.Equals("M2CP") && Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                        {
                            HandleTabItemVisibility("PSTProfileInformation", "FSTProfileInformation", "PSTTorqueProfileArchivedGraph", "FSTTorqueProfileArchivedGraph", tabControlLayout);
                            HandleTabIndexVisibility(Convert.ToInt16(Profileindex.PSTProfileInformation), Convert.ToInt16(Profileindex.FSTProfileInformation), Convert.ToInt16(Profileindex.PSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.FSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                        }
                    }
                }
                else if (profileType == Convert.ToInt16(ProfileType.EFSCurve))
                {
                    // EFSCurve and EFSReferenceCurve are mirror images: each shows its own three
                    // tabs and collapses the other's three, with no selection change.
                    HandleTabItemVisibility("EFSCurveGraph", "EFSCurveReferenceGraph", tabControlLayout);
                    HandleTabItemVisibility("EFSCurveDataPoints", "EFSCurveReferenceDataPoints", tabControlLayout);
                    HandleTabItemVisibility("EFSCurveInformation", "EFSCurveReferenceInformation", tabControlLayout);

                }
                else if (profileType == Convert.ToInt16(ProfileType.EFSReferenceCurve))
                {
                    HandleTabItemVisibility("EFSCurveReferenceGraph", "EFSCurveGraph", tabControlLayout);
                    HandleTabItemVisibility("EFSCurveReferenceDataPoints", "EFSCurveDataPoints", tabControlLayout);
                    HandleTabItemVisibility("EFSCurveReferenceInformation", "EFSCurveInformation", tabControlLayout);


                }

                else if (profileType == Convert.ToInt16(ProfileType.FSTTorqueProfileType))
                {

                    // Mirrors the live PST case: the FST tabs are shown, the live PST and both
                    // archived tabs are collapsed, and the selection moves to the FST graph or
                    // data-points tab. Since the graph call runs first, NoTabSelected ends on
                    // FSTGraphTab.
                    HandleTabItemVisibility("FSTTorqueProfileDataPoints", "PSTTorqueProfileDataPoints", "PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileArchivedDataPoints", tabControlLayout);
                    HandleTabItemVisibility("FSTTorqueProfileGraph", "PSTTorqueProfileGraph", "PSTTorqueProfileArchivedGraph", "FSTTorqueProfileArchivedGraph", tabControlLayout);

                    HandleTabIndexVisibility(Convert.ToInt16(Profileindex.FSTGraphTab), Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.PSTArchiveGraphTab), Convert.ToInt16(Profileindex.FSTArchiveGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);

                    HandleTabIndexVisibility(Convert.ToInt16(Profileindex.FSTDatapointsTab), Convert.ToInt16(Profileindex.PSTDatapointsTab), Convert.ToInt16(Profileindex.PSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.FSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                if (Device.Identity.DeviceModel.Equals("M2CP") && Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                    {
                        HandleTabItemVisibility("FSTProfileInformation", "PSTProfileInformation", "PSTTorqueProfileArchivedGraph", "FSTTorqueProfileArchivedGraph", tabControlLayout);
                        HandleTabIndexVisibility(Convert.ToInt16(Profileindex.FSTProfileInformation), Convert.ToInt16(Profileindex.PSTProfileInformation), Convert.ToInt16(Profileindex.PSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.FSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                    }

                }
                else if (profileType == Convert.ToInt16(ProfileType.PSTArchiveTorqueProfileType))
                {
                    // Archived PST data shows only its archived tabs and hides the live PST, live
                    // FST and archived FST variants. Any selection on those, or none, moves to the
                    // PST archive graph or data-points tab.
                    HandleTabItemVisibility("PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileDataPoints", "PSTTorqueProfileDataPoints", "FSTTorqueProfileArchivedDataPoints", tabControlLayout);
                    HandleTabItemVisibility("PSTTorqueProfileArchivedGraph", "FSTTorqueProfileGraph", "PSTTorqueProfileGraph", "FSTTorqueProfileArchivedGraph", tabControlLayout);

                    HandleTabIndexVisibility(Convert.ToInt16(Profileindex.PSTArchiveGraphTab), Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.FSTGraphTab), Convert.ToInt16(Profileindex.FSTArchiveGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);

                    HandleTabIndexVisibility(Convert.ToInt16(Profileindex.PSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.PSTDatapointsTab), Convert.ToInt16(Profileindex.FSTDatapointsTab), Convert.ToInt16(Profileindex.FSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                if (Device.Identity.DeviceModel.Equals("M2CP") && Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                    {
                        // On the M2CP combined widget, both information tabs end up hidden for
                        // archived PST data. The first pair of calls collapses
                        // PSTProfileInformation and the second FSTProfileInformation, each
                        // re-showing the archived PST data points. A selection on either
                        // information tab, a live graph tab or FSTArchiveGraphTab moves to
                        // PSTArchiveGraphTab.
                        HandleTabItemVisibility("PSTTorqueProfileArchivedDataPoints", "PSTProfileInformation", "FSTTorqueProfileDataPoints", "PSTTorqueProfileDataPoints", tabControlLayout);
                        HandleTabIndexVisibility(Convert.ToInt16(Profileindex.PSTArchiveGraphTab), Convert.ToInt16(Profileindex.PSTProfileInformation), Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.FSTGraphTab), Convert.ToInt16(Profileindex.FSTArchiveGraphTab), tabControlLayout);
                        HandleTabItemVisibility("PSTTorqueProfileArchivedDataPoints", "FSTProfileInformation", "FSTTorqueProfileDataPoints", "PSTTorqueProfileDataPoints", tabControlLayout);
                        HandleTabIndexVisibility(Convert.ToInt16(Profileindex.PSTArchiveGraphTab), Convert.ToInt16(Profileindex.FSTProfileInformation), Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.FSTGraphTab), Convert.ToInt16(Profileindex.FSTArchiveGraphTab), tabControlLayout);
                    }

                }
                else if (profileType == Convert.ToInt16(ProfileType.FSTArchiveTorqueProfileType))
                {
                    HandleTabItemVisibility("FSTTorqueProfileArchivedDataPoints", "PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileDataPoints", "PSTTorqueProfileDataPoints", tabControlLayout);
                    HandleTabItemVisibility("FSTTorqueProfileArchivedGraph", "PSTTorqueProfileArchivedGraph", "FSTTorqueProfileGraph", "PSTTorqueProfileGraph", tabControlLayout);

                    // A selection on the PST graph, FST graph or PST archive graph tab, or no
                    // selection, moves to FSTArchiveGraphTab. The data-points call after it
                    // handles the data-points tabs the same way.
                    HandleTabIndexVisibility(Convert.ToInt16(Profileindex.FSTArchiveGraphTab), Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.FSTGraphTab), Convert.ToInt16(Profileindex.PSTArchiveGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);

                    HandleTabIndexVisibility(Convert.ToInt16(Profileindex.FSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.PSTDatapointsTab), Convert.ToInt16(Profileindex.FSTDatapointsTab), Convert.ToInt16(Profileindex.PSTArchiveDatapointsTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                    if (Device.Identity.DeviceModel.Equals("M2CP") && Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                    {
                        // Mirrors the archived PST case on the M2CP combined widget, and both
                        // information tabs end collapsed. A selection on either information tab,
                        // PSTGraphTab, FSTDatapointsTab or PSTArchiveDatapointsTab moves to
                        // FSTArchiveGraphTab.
                        HandleTabItemVisibility("FSTTorqueProfileArchivedDataPoints", "FSTProfileInformation", "PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileDataPoints", tabControlLayout);
                        HandleTabIndexVisibility(Convert.ToInt16(Profileindex.FSTArchiveGraphTab), Convert.ToInt16(Profileindex.FSTProfileInformation), Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.FSTDatapointsTab), Convert.ToInt16(Profileindex.PSTArchiveDatapointsTab), tabControlLayout);
                        HandleTabItemVisibility("FSTTorqueProfileArchivedDataPoints", "PSTProfileInformation", "PSTTorqueProfileArchivedDataPoints", "FSTTorqueProfileDataPoints", tabControlLayout);
                        HandleTabIndexVisibility(Convert.ToInt16(Profileindex.FSTArchiveGraphTab), Convert.ToInt16(Profileindex.PSTProfileInformation), Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.FSTDatapointsTab), Convert.ToInt16(Profileindex.PSTArchiveDatapointsTab), tabControlLayout);
                    }

                }

                else if (profileType == Convert.ToInt16(ProfileType.TorqueCurveType))
                {
                    // The XTERS232TorqueCurveWidget set names its live tabs with an XTERS232
                    // prefix. The reference tabs carry the same names for every widget set, so
                    // only the live names differ between the two branches.
                    if ((Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget")
                    {
                        HandleTabItemVisibility("XTERS232TorqueCurveDataPoints", "TorqueCurveReferenceDataPoints", tabControlLayout);
                        HandleTabItemVisibility("XTERS232TorqueCurveGraph", "TorqueCurveReferenceGraph", tabControlLayout);
                        HandleTabItemVisibility("XTERS232TorqueCurveInformation", "TorqueCurveReferenceInformation", tabControlLayout);
                    }
                    else
                    {
                        HandleTabItemVisibility("TorqueCurveDataPoints", "TorqueCurveReferenceDataPoints", tabControlLayout);
                        HandleTabItemVisibility("TorqueCurveGraph", "TorqueCurveReferenceGraph", tabControlLayout);
                        HandleTabItemVisibility("TorqueCurveInformation", "TorqueCurveReferenceInformation", tabControlLayout);
                    }
                }
                else if (profileType == Convert.ToInt16(ProfileType.ReferenceTorqueCurveType))
                {
                    if ((Device as DeviceUI).WidgetSetName == "XTERS232TorqueCurveWidget")
                    {
                        HandleTabItemVisibility("TorqueCurveReferenceDataPoints", "XTERS232TorqueCurveDataPoints", tabControlLayout);
                        HandleTabItemVisibility("TorqueCurveReferenceGraph", "XTERS232TorqueCurveGraph", tabControlLayout);
                        HandleTabItemVisibility("TorqueCurveReferenceInformation", "XTERS232TorqueCurveInformation", tabControlLayout);
                    }
                    else
                    {
                        HandleTabItemVisibility("TorqueCurveReferenceDataPoints", "TorqueCurveDataPoints", tabControlLayout);
                        HandleTabItemVisibility("TorqueCurveReferenceGraph", "TorqueCurveGraph", tabControlLayout);
                        HandleTabItemVisibility("TorqueCurveReferenceInformation", "TorqueCurveInformation", tabControlLayout);
                    }
                }
                else if (profileType == Convert.ToInt16(ProfileType.TorqueProfileType) && !Device.Identity.DeviceModel.Equals("M2CP"))
                {
                    HandleTabItemVisibility("TorqueProfileDataPoints", "TorqueProfileReferenceDataPoints", tabControlLayout);
                    HandleTabItemVisibility("TorqueProfileGraph", "TorqueProfileReferenceGraph", tabControlLayout);
                    HandleTabItemVisibility("TorqueProfileInformation", "TorqueProfileReferenceInformation", tabControlLayout);
                }
                else if (profileType == Convert.ToInt16(ProfileType.TorqueProfileType) && Device.Identity.DeviceModel.Equals("M2CP"))
                {
                    HandleTabItemVisibility("TorqueProfileDataPoints", "TorqueProfileArchivedDataPoints", tabControlLayout);
                    HandleTabItemVisibility("TorqueProfileGraph", "TorqueProfileArchivedGraph", tabControlLayout);
                }
                else if (profileType == Convert.ToInt16(ProfileType.ArchiveTorqueProfileType))
                {
                    HandleTabItemVisibility("TorqueProfileArchivedDataPoints", "TorqueProfileDataPoints", tabControlLayout);
                    HandleTabItemVisibility("TorqueProfileArchivedGraph", "TorqueProfileGraph", tabControlLayout);
                }
                else if (profileType == Convert.ToInt16(ProfileType.PSTReferenceCurveType))
                {
                    // PSTReferenceCurveType is the reverse of the PSTCurveWidget case: reference
                    // tabs shown, live PST curve tabs collapsed.
                    HandleTabItemVisibility("PSTCurveReferenceGraph", "PSTCurveGraph", tabControlLayout);
                    HandleTabItemVisibility("PSTCurveReferenceDataPoints", "PSTCurveDataPoints", tabControlLayout);
                    HandleTabItemVisibility("PSTCurveReferenceInformation", "PSTCurveInformation", tabControlLayout);
                    
                }

            }
            else
            {
             // Models outside the list use the two-name helpers. A selection on PSTGraphTab, or
             // none, goes to TorqueGraphTab. Because that first call has already moved
             // NoTabSelected, the second call acts only on PSTArchiveGraphTab and moves it to
             // FSTGraphTab.
             if (profileType == Convert.ToInt16(ProfileType.TorqueProfileType))
                {
                    HandleTabItemVisibilityforTorque("TorqueProfileDataPoints", "TorqueProfileArchivedDataPoints", tabControlLayout);
                    HandleTabItemVisibilityforTorque("TorqueProfileGraph", "TorqueProfileArchivedGraph", tabControlLayout);
                    HandleTabIndexVisibilityforTorque(Convert.ToInt16(Profileindex.TorqueGraphTab), Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                    HandleTabIndexVisibilityforTorque(Convert.ToInt16(Profileindex.FSTGraphTab), Convert.ToInt16(Profileindex.PSTArchiveGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                }
                else if (profileType == Convert.ToInt16(ProfileType.MaxTorqueProfileType))
                {
                    // MaxTorqueProfileType shows the max-torque tabs but hides the same archived
                    // tabs and moves the selection exactly as TorqueProfileType does. The plain
                    // TorqueProfile live tabs are not touched here.
                    HandleTabItemVisibilityforTorque("MaxTorqueProfileDataPoints", "TorqueProfileArchivedDataPoints", tabControlLayout);
                    HandleTabItemVisibilityforTorque("MaxTorqueProfileGraph", "TorqueProfileArchivedGraph", tabControlLayout);
                    HandleTabIndexVisibilityforTorque(Convert.ToInt16(Profileindex.TorqueGraphTab), Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                    HandleTabIndexVisibilityforTorque(Convert.ToInt16(Profileindex.FSTGraphTab), Convert.ToInt16(Profileindex.PSTArchiveGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                }

                else if (profileType == Convert.ToInt16(ProfileType.ArchiveTorqueProfileType))
                {
                    // Reverses the live torque case. A selection on TorqueGraphTab, or none, goes
                    // to PSTGraphTab; a selection on FSTGraphTab goes to PSTArchiveGraphTab.
                    HandleTabItemVisibilityforTorque("TorqueProfileArchivedDataPoints", "TorqueProfileDataPoints", tabControlLayout);
                    HandleTabItemVisibilityforTorque("TorqueProfileArchivedGraph", "TorqueProfileGraph", tabControlLayout);
                    HandleTabIndexVisibilityforTorque(Convert.ToInt16(Profileindex.PSTGraphTab), Convert.ToInt16(Profileindex.TorqueGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                    HandleTabIndexVisibilityforTorque(Convert.ToInt16(Profileindex.PSTArchiveGraphTab), Convert.ToInt16(Profileindex.FSTGraphTab), Convert.ToInt16(Profileindex.NoTabSelected), tabControlLayout);
                }

            }
        }
        /// <summary>
        /// Every item in the layout must be a TabItem, because foreach casts each one. The visible
        /// check follows the collapse check in the same pass, so a name passed as both visible and
        /// collapsed ends up Visible. Names not present are ignored, and tabs named in neither role
        /// keep their current Visibility.
        /// </summary>
        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName1, string collapseItemName2, string collapseItemName3, TabControlLayout tabControlLayout)
        {
            if (tabControlLayout.Items != null)
            {
                foreach (TabItem tabItem in tabControlLayout.Items)
                {
                    if (tabItem.Name == collapseItemName1 || tabItem.Name == collapseItemName2 || tabItem.Name == collapseItemName3)
                    {
                        tabItem.Visibility = Visibility.Collapsed;

                    }
                    if (tabItem.Name == visibleItemName)
                    {
                        tabItem.Visibility = Visibility.Visible;
                    }
                }
            }

        }
        /// <summary>
        /// Moves the selection to showIndex when SelectedIndex equals any of the four collapse
        /// indices; both branches assign the same value. Any other selection is left alone.
        /// showIndex is not checked for visibility, but in SetTabVisibility the matching
        /// HandleTabItemVisibility calls run first.
        /// </summary>
        private void HandleTabIndexVisibility(int showIndex, int collapsetabIndex1, int collapsetabIndex2, int collapsetabIndex3, int collapsetabIndex4, TabControlLayout tabControlLayout)
        {
            if ((tabControlLayout.SelectedIndex == collapsetabIndex1 || tabControlLayout.SelectedIndex == collapsetabIndex2))
            {
                tabControlLayout.SelectedIndex = showIndex;

            }
            else if ((tabControlLayout.SelectedIndex == collapsetabIndex3 || tabControlLayout.SelectedIndex == collapsetabIndex4))
            {
                tabControlLayout.SelectedIndex = showIndex;
            }

        }
        /// <summary>
        /// Two-index form used by the branch for unlisted models; it applies the same rule as the
        /// four-index version.
        /// </summary>
        private void HandleTabIndexVisibilityforTorque(int showIndex, int collapsetabIndex1, int collapsetabIndex2, TabControlLayout tabControlLayout)
        {
            if ((tabControlLayout.SelectedIndex == collapsetabIndex1 || tabControlLayout.SelectedIndex == collapsetabIndex2))
            {
                tabControlLayout.SelectedIndex = showIndex;

            }

        }
        /// <summary>
        /// Applies the same visible-wins rule as HandleTabItemVisibility, with one collapse name.
        /// Unlike the four-name overload it does not test Items for null first, and each item must
        /// be a TabItem.
        /// </summary>
        private void HandleTabItemVisibilityforTorque(string visibleItemName, string collapseItemName, TabControlLayout tabControlLayout)
        {
            foreach (TabItem tabItem in tabControlLayout.Items)
            {
                if (tabItem.Name == collapseItemName)
                {
                    tabItem.Visibility = Visibility.Collapsed;

                }
                if (tabItem.Name == visibleItemName)
                {
                    tabItem.Visibility = Visibility.Visible;
                }
            }


        }
        private void HandleTabIndexVisibility(int showIndex, int collapsetabIndex1, int collapsetabIndex2, TabControlLayout tabControlLayout)
        {
            if ((tabControlLayout.SelectedIndex == collapsetabIndex1 || tabControlLayout.SelectedIndex == collapsetabIndex2))
            {
                tabControlLayout.SelectedIndex = showIndex;
            }


        }
        /// <summary>
        /// Two-name form: it collapses one tab and shows another in a single pass over the items,
        /// with the visible name winning if both are equal.
        /// </summary>
        private void HandleTabItemVisibility(string visibleItemName, string collapseItemName, TabControlLayout tabControlLayout)
        {
            foreach (TabItem tabItem in tabControlLayout.Items)
            {
                if (tabItem.Name == collapseItemName)
                {
                    tabItem.Visibility = Visibility.Collapsed;

                }
                if (tabItem.Name == visibleItemName)
                {
                    tabItem.Visibility = Visibility.Visible;
                }
            }


        }

        /// <summary>
        /// Updates the child alarms or timer widget.
        /// </summary>
        private void UpdateAlertGroupItem(DataItem dataItem)
        {
            // The control is looked up by the alert group's own name. Without one, nothing is
            // updated and ActiveAlarmsCount is unchanged.
            IControl control = GetControl(dataItem.Name);
            if (control == null)
            {
                return;
            }
            bool bActive = false;
            bool bDisable = false;
            bool bInActive=false;
            // ChildAlarms holds '/'-separated child names and must be non-null for Split. Names
            // not found in _BindableCollection are skipped.
            string[] childNames = dataItem.Definition.ChildAlarms.Split('/');
            foreach (string name in childNames)
            {
                if (_BindableCollection.Contains(name))
                {
                    DataItem bindableDataItem = _BindableCollection[name] as DataItem;
                    // This TagStatusMonitorParams row for the selected data set holds each child's
                    // state column. It is fetched again for every child name in the loop.
                    DataRow dr = _Database.GetRowbyDataSetID("TagStatusMonitorParams", "DatasetID", _SelectedDataSetID);
                    // A child counts only when that row exists, the child has a column name, and
                    // its DependentAlarmItem is set.
                    if (dr != null && !string.IsNullOrEmpty(bindableDataItem.Definition.TableColumnName) && bindableDataItem.Definition.DependentAlarmItem != null)
                    {
                        // "Yes" means the child's state is read directly: 1 marks active, any
                        // other non-null value marks inactive, and DBNull marks nothing.
                        if(bindableDataItem.Definition.DependentAlarmItem.Equals("Yes"))
                        {
                             if (!DBNull.Value.Equals(dr[bindableDataItem.Definition.TableColumnName]))
                             {
                                if (Convert.ToInt16(dr[bindableDataItem.Definition.TableColumnName]) == 1)
                                 {
                                    bActive = true;
                                 }
                                 else
                                 {
                                    bInActive = true;
                                 }
                             }
                        }
                        else
                        {
                            // Any other DependentAlarmItem value names a gating item, whose column
                            // in its own table for this data set is read as a Boolean. False marks
                            // the group disabled and skips the child's state. True reads the
                            // child's state from the TagStatusMonitorParams row, as above.
                            // Convert.ToBoolean treats non-zero numbers as true and also accepts
                            // "True"/"False" text.
                            DataItem dependentDataItem = GetDataItem(bindableDataItem.Definition.DependentAlarmItem);
                            if(dependentDataItem!=null && dependentDataItem.Definition.TableColumnName!=null && dependentDataItem.Definition.TableName!=null)
                            {
                                DataRow drDependent = _Database.GetRowbyDataSetID(dependentDataItem.Definition.TableName, "DatasetID", _SelectedDataSetID);
                                if (drDependent != null && !DBNull.Value.Equals(drDependent[dependentDataItem.Definition.TableColumnName]))
                                {
                                    if (!Convert.ToBoolean(drDependent[dependentDataItem.Definition.TableColumnName]))
                                    {
                                        bDisable = true;
                                    }
                                    else
                                    {
                                        if (!DBNull.Value.Equals(dr[bindableDataItem.Definition.TableColumnName]))
                                        {
                                            if (Convert.ToInt16(dr[bindableDataItem.Definition.TableColumnName]) == 1)
                                                bActive = true;
                                            else
                                                bInActive = true;
                                        }
                                    }
                                }
                            }
                        }
                    }                    
                }
            }
            // Flags combine across all children with priority Active, then Inactive, then Disable.
            // For example, one inactive child and one disabled child give "Inactive", and a group
            // with no readable child also shows "Inactive". ActiveAlarmsCount grows by one per
            // active group, however many of its children are active.
            if (bActive)
            {
                control.UpdateDataSetValue("Active");
                ActiveAlarmsCount = ActiveAlarmsCount + 1;
            }
           else if (bInActive)
            {
                control.UpdateDataSetValue("Inactive");
            }
            else if (bDisable)
            {
                control.UpdateDataSetValue("Disable");
            }
            else
            {
                control.UpdateDataSetValue("Inactive");
            }
        }


        /// <summary>
        /// Nothing happens without a widget controller. Two controls under the name
        /// VA_DeviceStatus, the VAColorStateControl header and the VAImageStateControl, always
        /// receive the same state, and both must be found.
        /// </summary>
        private void UpdateDeviceStatus(DataRow tableRow)
        {
            if (_WidgetController != null)
            {
                VAColorStateControl dashBoardTabHeaderControl = _WidgetController.GetControl("VA_DeviceStatus") as VAColorStateControl;
                IControl control = _WidgetController.GetControlByControlTtype("VA_DeviceStatus", "VAImageStateControl");
                if (control == null || dashBoardTabHeaderControl == null)
                {
                    return;
                }
                // Categories are checked from "0" to "3", and the first one with a true condition
                // wins. So Failed beats Maintainance, OffSpec and Check. Each check rescans every
                // bindable item.
                if (CheckDeviceConditions(tableRow, "0"))
                {
                    control.UpdateDataSetValue("Failed");
                    dashBoardTabHeaderControl.UpdateDataSetValue("Failed");
                    return;
                }

                if (CheckDeviceConditions(tableRow, "1"))
                {
                    control.UpdateDataSetValue("Maintainance");
                    dashBoardTabHeaderControl.UpdateDataSetValue("Maintainance");
                    return;
                }
                if (CheckDeviceConditions(tableRow, "2"))
                {
                    control.UpdateDataSetValue("OffSpec");
                    dashBoardTabHeaderControl.UpdateDataSetValue("OffSpec");
                    return;
                }
                if (CheckDeviceConditions(tableRow, "3"))
                {
                    control.UpdateDataSetValue("Check");
                    dashBoardTabHeaderControl.UpdateDataSetValue("Check");
                    return;
                }
                // An RTS device shows its global status instead of Good, but only when no category
                // above was raised.
                if (Device.Identity.DeviceModel == "RTS")
                {
                    UpdateRTSDeviceStatus(dashBoardTabHeaderControl, control, tableRow);
                    return;
                }

                control.UpdateDataSetValue("Good");
                dashBoardTabHeaderControl.UpdateDataSetValue("Good");
            }

        }

        private void UpdateRTSDeviceStatus(VAColorStateControl dashBoardTabHeaderControl, IControl control, DataRow tableRow)
        {
            // A missing or incomplete VA_GlobalStatus definition leaves globalStatus at 0, which
            // shows Ready.
            object storedGlobalStatus = null;
            int globalStatus = 0;
            DataItem dataItem = GetDataItem("VA_GlobalStatus");
            // The value is read from the row passed in, by column name, and that row must contain
            // the column. The definition's TableName is only tested for being non-blank.
            if (dataItem != null && dataItem.Definition != null && !string.IsNullOrWhiteSpace(dataItem.Definition.TableName) && !string.IsNullOrWhiteSpace(dataItem.Definition.TableColumnName))
            {
                // A DBNull here is treated like a missing value.
                storedGlobalStatus = tableRow[dataItem.Definition.TableColumnName];
            }
            if (storedGlobalStatus != null && !DBNull.Value.Equals(storedGlobalStatus))
            {
                // Convert.ToInt16 throws for non-numeric text or for values outside the short
                // range.
                globalStatus = Convert.ToInt16(storedGlobalStatus);
            }
            // Values outside 0 to 4 match no case and leave both controls in their previous state.
            // For 0, the image control shows Ready while the header shows Good.
            switch (globalStatus)
            {
                case 0:
                    control.UpdateDataSetValue("Ready");
                    dashBoardTabHeaderControl.UpdateDataSetValue("Good");
                    break;
                case 1:
                    control.UpdateDataSetValue("PowerOn");
                    dashBoardTabHeaderControl.UpdateDataSetValue("PowerOn");
                    break;
                case 2:
                    control.UpdateDataSetValue("Warning");
                    dashBoardTabHeaderControl.UpdateDataSetValue("Warning");
                    break;
                case 3:
                    control.UpdateDataSetValue("VA_NotReady");
                    dashBoardTabHeaderControl.UpdateDataSetValue("VA_NotReady");
                    break;
                case 4:
                    control.UpdateDataSetValue("NotActivated");
                    dashBoardTabHeaderControl.UpdateDataSetValue("NotActivated");
                    break;

            }
        }
        
        /// <summary>
        /// Returns true when any bindable item in the requested category has a column in tableRow
        /// whose text parses as true. AlarmCategory is split at '_': the first part names a
        /// tableRow column that must be non-null, and the second part is the category compared with
        /// categoryValue. For example, an AlarmCategory of "Grp_2" is checked only for category
        /// "2", and only when both Grp and the item's column hold values.
        /// </summary>
        private bool CheckDeviceConditions(DataRow tableRow, string categoryValue)
        {
            bool condition = false;
            foreach (DataItem item in _BindableCollection)
            {
                if (!string.IsNullOrEmpty(item.Definition.AlarmCategory))
                {
                    // A non-empty AlarmCategory without '_' has no second part and throws at the
                    // comparison. Both categoryKey and the item's column name must exist as
                    // columns in tableRow.
                    string[] string_array = item.Definition.AlarmCategory.Split('_');
                    string categoryKey = string_array[0];
                    if (!DBNull.Value.Equals(tableRow[item.Definition.TableColumnName]) && !DBNull.Value.Equals(tableRow[categoryKey]))
                    {
                        int value = Convert.ToInt16(tableRow[categoryKey]);
                        if (string_array[1] == categoryValue)
                        {
                            // Boolean.TryParse accepts only "True" or "False" text, ignoring case,
                            // so a column holding 1 yields false. A failed parse resets condition
                            // to false, but the loop stops at the first true. The result is
                            // therefore true exactly when some matching item parsed as true.
                            Boolean.TryParse(tableRow[item.Definition.TableColumnName].ToString(), out condition);
                            if (condition)
                                break;
                        }
                    }
                }
            }
            return condition;
        }
        /// <summary>
        /// All three firmware columns must hold values, or the control keeps its current text. The
        /// dataItem supplies only the name of the control to update.
        /// </summary>
        private void UpdateFirmwareDate(DataItem dataItem, DataRow dataRow)
        {
            if (DBNull.Value.Equals(dataRow["FirmwareDate"]) || DBNull.Value.Equals(dataRow["FirmwareMonth"])
                || DBNull.Value.Equals(dataRow["FirmwareYear"]))
            {
                return;
            }
            int day = Convert.ToInt16(dataRow["FirmwareDate"]);
            int month = Convert.ToInt16(dataRow["FirmwareMonth"]);
            int year = Convert.ToInt16(dataRow["FirmwareYear"]);
            // The DateTime constructor throws ArgumentOutOfRangeException for an impossible
            // combination, such as month 13 or day 31 in a 30-day month. The year is used exactly
            // as stored.
            DateTime date = new DateTime(year, month, day);
            IControl control = GetControl(dataItem.Name);
            if (control != null)
            {
                // "dd-MMM-yy" gives a two-digit day, the current culture's abbreviated month name
                // and the last two digits of the year.
                control.UpdateDataSetValue(date.ToString("dd-MMM-yy"));
            }
        }

    }
}

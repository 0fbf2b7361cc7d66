/*
 * Builds the data for one report page. It points the report viewer at an RDLC layout and collects
 * header values into a dictionary. It then handles the widget that is being reported: it either
 * sets report parameters on the viewer or fills a CustomReportData object with dataset captions,
 * notes, graphs and per-model visibility flags. Control runs through LoadHeaderLabels, then an
 * optional quick-report block that adds tag details, then one switch case chosen by widget name,
 * and finally SetStringTemplateAttribute. The shared fields _ReportViewer, _Device and
 * _IsCustomReport decide how far the method gets and which output it writes. For non-custom
 * reports a text template is read, filled from the dictionary and written over the same RDLC path
 * the viewer was given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Resources;
using Antlr.StringTemplate;
using DCMCoreV2;
using DCMCoreV2.Identity;
using DPI.Application;
using DPI.Network;
using DPI.Dorrero.MultiTurn;
using DPI.Dorrero.RTS;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Reporting.WinForms;
using Microsoft.Win32;
using PRINENOR.Controls.Reports.DisplayReport;
using VA.DialogService;

namespace PRINENOR.Controls.Reports
{
	public partial class CurrentDataSetViewModel : BaseViewModel
	{
		/// <summary>
		/// Prepares one report for the widget named by widgetName and returns nothing. Its results
		/// land in _ReportViewer.LocalReport parameters, in customReportData, and in the RDLC file
		/// rewritten at the end. The _IsCustomReport field picks the custom path, not the presence
		/// of customReportData, so a call made with that field true and a matching widget case
		/// needs a non-null customReportData. A null, empty or whitespace-only datasetID skips the
		/// body of every case, but the header and template steps still run.
		/// </summary>
		private void LoadHeaderInformation(string tagName, string widgetName, string datasetID, string textFileTemplate, string rdlcFileTemplate, bool isQuickReport, CustomReportData customReportData = null)
        {
            // The image folder is checked before either early return below. Any call that reaches
            // this line leaves the folder in place, even one that then stops because the viewer or
            // device is missing. GetAbsoultePath receives the folder name with a separator on both
            // sides.
            if (!Directory.Exists(App.GetAbsoultePath("\\Report Images\\")))
            {
                // CreateDirectory also creates any missing parent folders of the resolved path.
                Directory.CreateDirectory(App.GetAbsoultePath("\\Report Images\\"));
            }

            // Without a viewer there is nowhere to set the layout or parameters, so the method
            // ends quietly here. No header values are gathered and no template file is read or
            // written.
            if (_ReportViewer == null)
                return;         

            // The path is built by plain string concatenation, so rdlcFileTemplate must begin with
            // whatever separator App.Path lacks. For non-custom reports, this same path is
            // overwritten at the end of the method with the rendered text template.
            _ReportViewer.LocalReport.ReportPath = App.Path + rdlcFileTemplate;
            // LocalReport does not load images from external file paths or URLs unless this flag
            // is on. It is set here, before the switch, so it holds whichever widget case runs.
            _ReportViewer.LocalReport.EnableExternalImages = true;

            // A missing device or resource provider ends the call after the layout path is already
            // set. The viewer then keeps the new RDLC path but receives none of the parameters
            // below, and no template is written.
            if (_Device == null || _Device.ResourceProvider == null)
                return;
            // Collects header values keyed by attribute name, and SetStringTemplateAttribute later
            // applies them to the text template or to customReportData. Dictionary.Add throws
            // ArgumentException on a repeated key, so each key may be added only once per call.
            Dictionary<string, string> propertyDictList = new Dictionary<string, string>();

            // Runs before the quick-report block, so its entries are in the dictionary first. If
            // it adds any of TagName, ActuatorName, ProtocolMode or DCMlinkRevision, the matching
            // Add below throws.
            LoadHeaderLabels( propertyDictList, tagName, datasetID, customReportData, isQuickReport);                   

            // Quick reports add four tag-level values, taken from the row of the Tag table and
            // from GetVersion. Other reports carry only what LoadHeaderLabels supplied.
            if (isQuickReport)
            {
                // Fetches the Tag-table row whose Tag column matches tagName. The code that
                // follows indexes its ProtocolType and ActuatorModel columns directly.
                DataRow dr = this.Database.GetRow("Tag", "Tag", tagName, "");
                string protocolType = dr["ProtocolType"].ToString();
                // Stays empty when ActuatorModel holds DBNull, so the header still gets an
                // ActuatorName entry, with empty text, in that case.
                string actuatorName = string.Empty;
                if (dr["ActuatorModel"] != DBNull.Value)
                {
                    // Only a non-null ActuatorModel is handed to GetActuatorModel, and it is
                    // passed in its string form.
                    actuatorName = GetActuatorModel(dr["ActuatorModel"].ToString());
                }
                // TagName is the tagName argument exactly as passed in, not a value read back from
                // the row.
                propertyDictList.Add("TagName", tagName);
                propertyDictList.Add("ActuatorName", actuatorName);
                // ProtocolType is turned into text and then into a byte, so it must hold a whole
                // number from 0 to 255. Convert.ToByte throws FormatException for non-numeric
                // text, which includes the empty string that a DBNull gives. It throws
                // OverflowException for numbers outside that range. For example, a stored 3
                // becomes the string "3", then byte 3, which is passed to GetProtocolType.
                propertyDictList.Add("ProtocolMode", GetProtocolType(Convert.ToByte(dr["ProtocolType"].ToString())));
                propertyDictList.Add("DCMlinkRevision", GetVersion());
            }

            // The widget name selects at most one case, using ordinal, case-sensitive string
            // comparison. A name that matches no case sets no section parameters and touches no
            // customReportData fields, but the method still goes on to the template step.
            switch (widgetName)
            {
                // Status monitor section. Its graph goes to TrendGraph rather than to a
                // section-named graph parameter, and its caption has no profile type.
                case "StatusMonitorWidget":

                    // A null, empty or whitespace-only datasetID skips the whole case, including
                    // the section flags. Every caption below is built by parsing datasetID as a
                    // date, so a blank value could not be formatted.
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                            // For full (non-quick) reports, every section flag except the one
                            // named after this widget is set, and here StatusMonitor is the one
                            // left out. Each case repeats this pattern and leaves out its own
                            // section. The flags always go to the viewer, even when
                            // _IsCustomReport is true.
                            if (!isQuickReport)
                            {
                                // Each SetParameters call passes one ReportParameter, and every
                                // flag value is the string "True", not a bool.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                            }
                          
                            // Convert.ToDateTime parses datasetID under the current culture and
                            // throws FormatException when it is not a date. The result is
                            // re-formatted as a two-digit day, abbreviated month name, four-digit
                            // year and 24-hour time with seconds, and the month abbreviation also
                            // follows the current culture. This text is both the argument to
                            // GetGraph and the start of the dataset caption.
                            var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));

                            // Custom reports keep the values on customReportData instead of the
                            // viewer. The caption, notes and graph strings are built the same way
                            // in both branches.
                            if (_IsCustomReport)
                            {
                                // GetGraph receives the formatted timestamp text, not the raw
                                // datasetID, and the custom branch stores its result in
                                // TrendGraph.
                                customReportData.TrendGraph = GetGraph(datasetNaming);
                                // String.Format with a single {0} turns a null from GetNotes into
                                // an empty string, so the stored notes text is never null.
                                customReportData.StatusMonitorNoteText = String.Format("{0}", GetNotes(datasetID));
                                // The caption is the formatted timestamp, two spaces, then the
                                // result of GetDescription for the raw datasetID.
                                customReportData.StatusMonitorDataset = String.Format("{0}  {1}", datasetNaming, GetDescription(datasetID));
                            }
                            else
                            {
                                // The non-custom branch sets the same three values as viewer
                                // parameters named TrendGraph, StatusMonitorDataset and
                                // StatusMonitorNoteText.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TrendGraph", GetGraph(datasetNaming)));                            
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitorDataset", String.Format("{0}  {1}", datasetNaming, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitorNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }
                            

                            // Model checks use exact, case-sensitive equality on DeviceModel, and
                            // all the tested names differ, so at most one of these blocks fires
                            // for a given device. Each block sets its flag on customReportData or
                            // as a viewer parameter, following the same branch as the caption.
                            if (_Device.Identity.DeviceModel == "M2CP")
                            {
                                if (_IsCustomReport)
                                    customReportData.M2CPDataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("M2CPDataItemsVisibility", "True"));
                            }
                            
                            // Five model names share the XTE3000 flag. A device reporting
                            // ICON2000, for example, gets XTE3000DataItemsVisibility set to "True"
                            // just as an XTE3000 would.
                            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" || _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" || _Device.Identity.DeviceModel == "F01")
                            {
                                if (_IsCustomReport)
                                    customReportData.XTE3000DataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTE3000DataItemsVisibility", "True"));
                            }

                            if (_Device.Identity.DeviceModel == "RTS")
                            {
                                if (_IsCustomReport)
                                    customReportData.RTSDataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("RTSDataItemsVisibility", "True"));
                            }

                            // A model named in none of these blocks, such as TEC2000 in this case,
                            // sets no model flag at all. Only the detailed setup case also checks
                            // TEC2000 and TEC2.
                            if (_Device.Identity.DeviceModel == "EHO")
                            {
                                if (_IsCustomReport)
                                    customReportData.EHODataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("EHODataItemsVisibility", "True"));
                            }
                    }
                    break;

                // Detailed setup section, with caption and notes only and no graph. It has the
                // widest model check of any case: six flags covering ten model names (EHO, M2CP,
                // the five-model group, RTS, TEC2000 and TEC2).
                case "DetailedSetUpWidget":
                    // Same guard as the status monitor case: nothing below runs without a
                    // non-blank datasetID.
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                            // This list leaves out DetailedSetup and, unlike the status monitor
                            // case, includes StatusMonitor.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                            }

                            // The timestamp is formatted as in the status monitor case, but here
                            // it feeds only the caption because no graph is fetched.
                            var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                // Custom-report caption and notes go to the DetailSetup fields,
                                // using the same string layouts as the viewer parameters in the
                                // other branch.
                                customReportData.DetailSetupDataset = String.Format("{0}  {1}", datasetNaming, GetDescription(datasetID));
                                customReportData.DetailSetupNoteText = String.Format("{0}", GetNotes(datasetID));                              
                            }
                            else
                            {
                                // The viewer parameters DetailSetupDataset and DetailSetupNoteText
                                // receive the same two texts.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailSetupDataset", String.Format("{0}  {1}", datasetNaming, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailSetupNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }
                            

                            // EHO is checked first here, unlike the status monitor case. Because
                            // the model names are distinct, the order does not change which flags
                            // end up set.
                            if (_Device.Identity.DeviceModel == "EHO")
                            {
                                if (_IsCustomReport)
                                    customReportData.EHODataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("EHODataItemsVisibility", "True"));
                            }

                            if (_Device.Identity.DeviceModel == "M2CP")
                            {
                                if (_IsCustomReport)
                                    customReportData.M2CPDataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("M2CPDataItemsVisibility", "True"));
                            }

                            // The five-model group again maps to the single
                            // XTE3000DataItemsVisibility flag.
                            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" || _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" || _Device.Identity.DeviceModel == "F01")
                            {
                                if (_IsCustomReport)
                                    customReportData.XTE3000DataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTE3000DataItemsVisibility", "True"));
                            }
                            if (_Device.Identity.DeviceModel == "RTS")
                            {
                                if (_IsCustomReport)
                                    customReportData.RTSDataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("RTSDataItemsVisibility", "True"));
                            }

                            // TEC2000 and TEC2 are compared as whole strings. TEC2 does not match
                            // TEC2000, so each model sets only its own flag.
                            if (_Device.Identity.DeviceModel == "TEC2000")
                            {
                                if (_IsCustomReport)
                                    customReportData.TEC2000DataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("TEC2000DataItemsVisibility", "True"));
                            }

                            if (_Device.Identity.DeviceModel == "TEC2")
                            {
                                if (_IsCustomReport)
                                    customReportData.TEC2DataItemsVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("TEC2DataItemsVisibility", "True"));
                            }
                    }
                    break;

                // Factory setting section, which sets a caption only, with neither notes nor
                // graph. Its model flags cover the five-model group, EHO and M2CP.
                case "FactorySettingWidget":
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        // FactorySetting is the flag left out of this list.
                        if (!isQuickReport)
                        {
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                        }

                        // The caption uses the same timestamp layout, followed by two spaces and
                        // the description.
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                        // FactoryDataset on customReportData and the FactoryDataset viewer
                        // parameter carry identical text.
                        if (_IsCustomReport)
                        {
                            customReportData.FactoryDataset = String.Format("{0}  {1}", datasetNaming, GetDescription(datasetID));
                        }
                        else
                        {
                            _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactoryDataset", String.Format("{0}  {1}", datasetNaming, GetDescription(datasetID))));
                        }
                        
                        // This case has no RTS check, so an RTS device sets no model flag for this
                        // section.
                        if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" || _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" || _Device.Identity.DeviceModel == "F01")
                        {
                            if (_IsCustomReport)
                                customReportData.XTE3000DataItemsVisibility = "True";
                            else
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTE3000DataItemsVisibility", "True"));
                        }

                        if(_Device.Identity.DeviceModel == "EHO")
                        {
                            if (_IsCustomReport)
                                customReportData.EHODataItemsVisibility = "True";
                            else
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EHODataItemsVisibility", "True"));
                        }

                        if (_Device.Identity.DeviceModel == "M2CP")
                        {
                            if (_IsCustomReport)
                                customReportData.M2CPDataItemsVisibility = "True";
                            else
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("M2CPDataItemsVisibility", "True"));
                        }
                    }
                    break;

                // Torque profile section, where the caption gains a profile type and a graph and
                // notes are added. From here on, the non-quick flag list is applied after the
                // section values instead of before them.
                case "TorqueProfileWidget":
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        // GetProfileType runs before the date parse. Its result sits between the
                        // timestamp and the description, separated by single spaces rather than
                        // the double space of the earlier cases. With profile type P and
                        // description D, the caption reads "timestamp P D".
                        var profileType = GetProfileType(datasetID);
                        // A datasetID that is not a date throws here, after GetProfileType has
                        // already been called with it.
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                // In custom reports the caption goes to the shared TorqueDataset
                                // field, which the later profile, curve and pressure cases also
                                // write. Only one case runs per call, so across calls on the same
                                // customReportData the last call decides that field's value.
                                customReportData.TorqueProfileGraph = GetGraph(datasetNaming);
                                customReportData.TorqueDataset = String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID));
                                customReportData.TorqueProfileNoteText = String.Format("{0}", GetNotes(datasetID));
                            }
                            else
                            {
                                // Viewer parameters here are named per section:
                                // TorqueProfileGraph, TorqueProfileDataset and
                                // TorqueProfileNoteText.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfileGraph", GetGraph(datasetNaming)));                          
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfileDataset", String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfileNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }
                            

                            // TorqueProfile is the flag left out of this list.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));                                
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                            }
                            
                            // The custom and viewer outputs use different names here. Custom
                            // reports set XTE3000TorqueProfileVisibility, while the viewer gets
                            // the general XTE3000DataItemsVisibility parameter.
                            if (_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" || _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" || _Device.Identity.DeviceModel == "F01")
                            {
                                if (_IsCustomReport)
                                    customReportData.XTE3000TorqueProfileVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTE3000DataItemsVisibility", "True"));
                            }

                            // M2CP follows the same split: a section-specific custom field versus
                            // the general M2CPDataItemsVisibility viewer parameter.
                            if (_Device.Identity.DeviceModel == "M2CP")
                            {
                                if (_IsCustomReport)
                                    customReportData.M2CPTorqueProfileVisibility = "True";
                                else
                                    _ReportViewer.LocalReport.SetParameters(new ReportParameter("M2CPDataItemsVisibility", "True"));
                            }
                    }
                    break;

                // Maximum torque profile section, laid out like the torque profile case but with
                // its own graph, caption and notes names.
                case "MaxTorqueProfileWidget":
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        var profileType = GetProfileType(datasetID);
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                // Custom reports again write their caption to the shared
                                // TorqueDataset field.
                                customReportData.MaxTorqueProfileGraph = GetGraph(datasetNaming);
                                customReportData.TorqueDataset = String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID));
                                customReportData.MaxTorqueProfileNoteText = String.Format("{0}", GetNotes(datasetID));
                            }
                            else
                            {
                                // The viewer parameters are MaxTorqueProfileGraph,
                                // MaxTorqueProfileDataset and MaxTorqueProfileNoteText.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfileGraph", GetGraph(datasetNaming)));                           
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfileDataset", String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfileNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }
                           

                            // MaxTorqueProfile is the flag left out of this list.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                            }
                            
                            // Only custom reports get a model flag in this case. A non-custom M2CP
                            // report sets no M2CP parameter here, and other models set nothing.
                            if (_Device.Identity.DeviceModel == "M2CP"&& _IsCustomReport)
                                customReportData.M2CPMaxTorqueProfileVisibility = "True";
                    }
                    break;

                // PSTFST torque profile section, with the same layout as the maximum torque
                // profile case.
                case "PSTFSTTorqueProfileWidget":
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        var profileType = GetProfileType(datasetID);
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                customReportData.PSTFSTTorqueProfileGraph = GetGraph(datasetNaming);
                                customReportData.TorqueDataset = String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID));
                                customReportData.PSTFSTTorqueProfileNoteText = String.Format("{0}", GetNotes(datasetID));
                            }
                            else
                            {
                                // The viewer parameters carry the PSTFSTTorqueProfile prefix for
                                // graph, caption and notes.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfileGraph", GetGraph(datasetNaming)));                              
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfileDataset", String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfileNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }

                            // PSTFSTTorqueProfile is the omitted flag.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                            }
                           
                            // As in the maximum torque case, the M2CP flag is set only on
                            // customReportData.
                            if (_Device.Identity.DeviceModel == "M2CP" && _IsCustomReport)
                                customReportData.M2CPPSTFSTTorqueProfileVisibility = "True";
                    }
                    break;

                // Torque curve section. Its custom model flag covers the five-model group rather
                // than M2CP.
                case "TorqueCurveWidget":
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        var profileType = GetProfileType(datasetID);
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                customReportData.TorqueCurveGraph = GetGraph(datasetNaming);
                                customReportData.TorqueDataset = String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID));
                                customReportData.TorqueCurveNoteText = String.Format("{0}", GetNotes(datasetID));
                            }
                            else
                            {
                                // The viewer parameters are TorqueCurveGraph, TorqueCurveDataset
                                // and TorqueCurveNoteText.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurveGraph", GetGraph(datasetNaming)));                           
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurveDataset", String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurveNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }

                            // TorqueCurve is the omitted flag.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                            }

                            // The flag is set only for custom reports on a device in the
                            // five-model group. Non-custom reports set no model parameter in this
                            // case.
                            if ((_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" || _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" || _Device.Identity.DeviceModel == "F01")
                                && _IsCustomReport)
                                customReportData.XTE3000TorqueCurveVisibility = "True";
            }
                    break;

                // RS232 torque curve section. It reuses the torque curve names for caption and
                // notes, both on customReportData (TorqueDataset, TorqueCurveNoteText) and on the
                // viewer (TorqueCurveDataset, TorqueCurveNoteText). Only the graph has its own
                // name.
                case "XTERS232TorqueCurveWidget":
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        var profileType = GetProfileType(datasetID);
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                customReportData.XTERS232TorqueCurveGraph = GetGraph(datasetNaming);
                                customReportData.TorqueDataset = String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID));
                                customReportData.TorqueCurveNoteText = String.Format("{0}", GetNotes(datasetID));
                            }
                            else
                            {
                                // XTERS232TorqueCurveGraph is the one viewer parameter unique to
                                // this case.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurveGraph", GetGraph(datasetNaming)));                           
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurveDataset", String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurveNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }

                            // XTERS232TorqueCurve is the omitted flag, and TorqueCurve is
                            // included.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                            }

                            // This custom-only flag for the five-model group goes to its own
                            // XTERS232TorqueCurveVisibility field.
                            if((_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" || _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" || _Device.Identity.DeviceModel == "F01")
                                && _IsCustomReport)
                                customReportData.XTERS232TorqueCurveVisibility = "True";
                    }
                    break;

                // PST curve section, with the same shape as the torque curve case.
                case "PSTCurveWidget":
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        var profileType = GetProfileType(datasetID);
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                customReportData.PSTCurveGraph = GetGraph(datasetNaming);
                                customReportData.TorqueDataset = String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID));
                                customReportData.PSTCurveNoteText = String.Format("{0}", GetNotes(datasetID));
                            }
                            else
                            {
                                // The viewer parameters are PSTCurveGraph, PSTCurveDataset and
                                // PSTCurveNoteText.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurveGraph", GetGraph(datasetNaming)));                           
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurveDataset", String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurveNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }

                            // PSTCurve is omitted, and EFSCurve sits at the end of the list. Each
                            // flag is set by its own call, so the position does not change which
                            // flags are set.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                            }

                            // Custom-only flag for the five-model group, stored on
                            // XTE3000PSTCurveVisibility.
                            if ((_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" || _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" || _Device.Identity.DeviceModel == "F01")
                                && _IsCustomReport)
                                customReportData.XTE3000PSTCurveVisibility = "True";
            }
                    break;

                // EFS curve section, mirroring the PST curve case.
                case "EFSCurveWidget":
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        var profileType = GetProfileType(datasetID);
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                customReportData.EFSCurveGraph = GetGraph(datasetNaming);
                                customReportData.TorqueDataset = String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID));
                                customReportData.EFSCurveNoteText = String.Format("{0}", GetNotes(datasetID));
                            }
                            else
                            {
                                // The viewer parameters are EFSCurveGraph, EFSCurveDataset and
                                // EFSCurveNoteText.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurveGraph", GetGraph(datasetNaming)));                           
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurveDataset", String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurveNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }

                            // EFSCurve is omitted, and PSTCurve comes last in the list.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                            }

                            // Custom-only flag for the five-model group, stored on
                            // XTE3000EFSCurveVisibility.
                            if ((_Device.Identity.DeviceModel == "XTE3000" || _Device.Identity.DeviceModel == "ICON3000" || _Device.Identity.DeviceModel == "ICON2000" || _Device.Identity.DeviceModel == "EFS" || _Device.Identity.DeviceModel == "F01")
                                && _IsCustomReport)
                                customReportData.XTE3000EFSCurveVisibility = "True";
                    }
                    break;

                // Pressure profile section. Its only model flag is for EHO, and only in custom
                // reports.
                case "PressureProfileWidget":
                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        var profileType = GetProfileType(datasetID);
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                customReportData.PressureProfileGraph = GetGraph(datasetNaming);
                                customReportData.TorqueDataset = String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID));
                                customReportData.PressureProfileNoteText = String.Format("{0}", GetNotes(datasetID));
                            }
                            else
                            {
                                // The viewer parameters are PressureProfileGraph,
                                // PressureProfileDataset and PressureProfileNoteText.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfileGraph", GetGraph(datasetNaming)));                           
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfileDataset", String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfileNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }

                            // PressureProfile is the omitted flag.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibration", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                            }
                            
                            // A non-custom EHO report gets no EHO parameter from this case.
                            if (_Device.Identity.DeviceModel == "EHO" && _IsCustomReport)
                                customReportData.EHOPressureProfileVisibility = "True";
                    }
                    break;

                // Self-calibration section. The widget name differs from the flag it omits
                // (SelfCalibration) and from its caption and notes names, which drop the
                // PressureProfile part. Only the graph keeps the full
                // SelfCalibrationPressureProfile name.
                case "SelfCalibrationPressureProfileWidget":

                    if (!string.IsNullOrWhiteSpace(datasetID))
                    {
                        var profileType = GetProfileType(datasetID);
                        var datasetNaming = String.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(datasetID));
                            if (_IsCustomReport)
                            {
                                customReportData.SelfCalibrationPressureProfileGraph = GetGraph(datasetNaming);
                                customReportData.TorqueDataset = String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID));
                                customReportData.SelfCalibrationNoteText = String.Format("{0}", GetNotes(datasetID));
                            }
                            else
                            {
                                // The viewer parameters are SelfCalibrationPressureProfileGraph,
                                // SelfCalibrationDataset and SelfCalibrationNoteText.
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibrationPressureProfileGraph", GetGraph(datasetNaming)));                            
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibrationDataset", String.Format("{0} {1} {2}", datasetNaming, profileType, GetDescription(datasetID))));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("SelfCalibrationNoteText", String.Format("{0}", GetNotes(datasetID))));
                            }

                            // SelfCalibration is the omitted flag.
                            if (!isQuickReport)
                            {
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("HeaderTemplate", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("StatusMonitor", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("DetailedSetup", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("MaxTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTFSTTorqueProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("XTERS232TorqueCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PSTCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("EFSCurve", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("PressureProfile", "True"));
                                _ReportViewer.LocalReport.SetParameters(new ReportParameter("FactorySetting", "True"));
                            }
                           
                            
                            // EHO flag for custom reports only, stored on
                            // EHOSelfCalibrationVisibility.
                            if (_Device.Identity.DeviceModel == "EHO" && _IsCustomReport)
                                customReportData.EHOSelfCalibrationVisibility = "True";
                    }

                    break;

            }

            // Left null for custom reports, and SetStringTemplateAttribute is still called with
            // that null alongside customReportData.
            StringTemplate stTemplate = null;
            if(!_IsCustomReport)
                stTemplate = new StringTemplate(new StreamReader(App.Path + textFileTemplate).ReadToEnd());

            // Called after the switch, so customReportData already holds the section values when
            // the header dictionary is applied to it or to the template. The dictionary is passed
            // whole, quick-report keys included.
            SetStringTemplateAttribute(propertyDictList, stTemplate, customReportData);

            // Only non-custom reports rewrite the layout file. Custom reports finish with their
            // values held in customReportData.
            if(!_IsCustomReport)
            {
                // StreamWriter(path) creates the file or truncates an existing one, so the file at
                // App.Path + rdlcFileTemplate is fully replaced by the rendered template. This is
                // the same path that ReportPath was set to at the start. The using block disposes
                // the writer even if Write throws.
                using (StreamWriter stFile = new StreamWriter(App.Path + rdlcFileTemplate))
                {
                    // The template object is converted to text through Convert.ToString with an
                    // en-US format provider, and the result is written in a single call.
                    stFile.Write(Convert.ToString(stTemplate,new  System.Globalization.CultureInfo("en-US")));
                    stFile.Flush();
                    stFile.Close();
                }
            }
        }
	}
}

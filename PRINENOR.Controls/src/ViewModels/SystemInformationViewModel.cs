/*
 * Builds label/value rows (LogoViewData) for a system-information view. DatabaseLogoViewModel
 * describes the database resolved from the container. IOPortNodeViewModel describes the I/O
 * peripheral children of a selected node, using running processes and installed Windows services
 * to fill in status. Both models subscribe to ResourceProvider.LanguageChanged in their
 * constructors and re-translate their rows when the language changes. Dispose unsubscribes and
 * drops the row list. Each constructor must create its list before loading, because loading only
 * appends rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Windows;
using DPI.Core;
using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using VA.Database;

namespace PRINENOR.Controls.ViewModels
{
    public class DatabaseLogoViewModel : DPIBase
	{
		#region Global variables
		/// <summary>
		/// Resolved once in the constructor. It is read for the connection type, the tag count and
		/// the file location.
		/// </summary>
		private SQLDatabase _Database;

		private string _DatabaseInformation = string.Empty;
		#endregion

		#region Properties
		/// <summary>
		/// Rows are appended with List.Add, which raises no notification. Only assigning a whole
		/// new list through the setter notifies the view.
		/// </summary>
		private List<LogoViewData> _LogoViewDataCollection;
		public List<LogoViewData> LogoViewDataCollection
		{
			get { return _LogoViewDataCollection; }
			set { _LogoViewDataCollection = value; OnPropertyChanged("LogoViewDataCollection"); }
		}

		private DataTemplate _NodeInformationTemplate;
		public DataTemplate NodeInformationTemplate
		{
			get { return _NodeInformationTemplate; }
			set { _NodeInformationTemplate = value; OnPropertyChanged("NodeInformationTemplate"); }
		}

		public string DatabaseInformation
		{
			get { return _DatabaseInformation; }
			set { _DatabaseInformation = value; OnPropertyChanged("DatabaseInformation"); }
		}
		#endregion

		public DatabaseLogoViewModel(IDPIContainer unityContainer, IResourceProvider resourceProvider,INode selectedNode) : base(unityContainer, resourceProvider)
		{
			//Get Database object
			_Database = unityContainer.Resolve<SQLDatabase>();
			// Created before LoadDataBaseViewInformation runs, because that method calls Add and
			// would throw on a null list.
			_LogoViewDataCollection = new List<LogoViewData>();

			ResourceProvider.LanguageChanged += OnLanguageChanged;

            LoadDataBaseViewInformation();
        }

        /// <summary>
        /// Load DataBase  page display basic information 
        /// </summary>
        public void LoadDataBaseViewInformation()
        {
            // Application.FindResource throws if the key is absent. The as-cast yields null when
            // the resource exists but is not a DataTemplate.
            NodeInformationTemplate = Application.Current.FindResource("DatabaseNodeTemplate") as DataTemplate;
            DatabaseInformation = ResourceProvider.GetString("res_DatabaseInformation");
            // Rows are appended rather than replaced, so each call adds five more. The file name
            // depends on the connection type: SQLCE gives "dlink.sdf", and any other type gives
            // "dlink.mdf".
            LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DatabaseName", _Database.DatabaseConnectionType == DatabaseConnectionType.SQLCE ? "dlink.sdf" : "dlink.mdf") { IsTabIndex = true });
            LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DatabaseLocation", GetDataBaseLocation()) { IsTabIndex = true });
            LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DatabaseType", _Database.DatabaseConnectionType == DatabaseConnectionType.SQLCE ? "SQLCE" : "SQL Server"));
            LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TagLimit", ResourceProvider.GetString("res_Unlimited")) { IsTabIndex = true });

			// The row shows how many values ReadSingleColumnValues returns for "Tag"; for example,
			// 42 values shows "42".
			LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TagsUsed", _Database.ReadSingleColumnValues("Tag", "Tag").Count.ToString()) { IsTabIndex = true });

        }

        /// <summary>
        /// Change the ResourceString value based on latest Culture Information
        /// </summary>
        /// <param name="culture"></param>
        public void OnLanguageChanged(string culture)
		{
			// Each row's Label is looked up again from its LabelID. Data is looked up only when
			// DataID is non-empty, so rows with no DataID keep their current value. The culture
			// argument is not read.
			_LogoViewDataCollection.ForEach(LVD =>
			{
				LVD.Label = LVD.ResourceProvider.GetString(LVD.LabelID);
				if (!string.IsNullOrEmpty(LVD.DataID))
				{
					LVD.Data = LVD.ResourceProvider.GetString(LVD.DataID);
				}
			});
		}

		/// <summary>
		/// To Get Database path
		/// </summary>
		/// <returns></returns>
		private string GetDataBaseLocation()
		{
			// This value is returned unchanged when the lookup throws.
			string DataBasepath = "Unknown";
			try
			{
				if (_Database.DatabaseConnectionType == DatabaseConnectionType.SQLCE)
				{
					DataBasepath = DPI.Application.App.GetAbsoultePath("dlink.sdf");
				}
				else
				{
					// For a server database, the location is the physical_name from
					// sys.master_files for the file named 'dlink'. If the query returns no rows,
					// Rows[0] throws, the exception is logged, and "Unknown" is returned.
					string QueryStr = "SELECT physical_name AS current_file_location FROM sys.master_files where name='dlink'";


					DataBasepath = Convert.ToString(_Database.GetDataTablebyQuery(QueryStr).Rows[0][0]);
				}
			}
			catch (Exception ex)
			{
				DPI.Log.Error("Exception Occured while fetching database Path: DatabaseLogoViewModel::GetDataBaseLocation() " + ex.ToString());
			}
			return DataBasepath;
		}

		/// <summary>
		/// Unsubscribing keeps the provider from holding this instance alive. It also stops
		/// OnLanguageChanged from running after the list below is set to null, where ForEach would
		/// throw.
		/// </summary>
		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable)
			{
				if (ResourceProvider != null)
				{
					ResourceProvider.LanguageChanged -= OnLanguageChanged;
				}
				if (_LogoViewDataCollection != null)
				{
					_LogoViewDataCollection.Clear();
					_LogoViewDataCollection = null;
				}
				_NodeInformationTemplate = null;
			}
			base.Dispose(isDisposable);
		}

    }

	public class IOPortNodeViewModel : DPIBase
	{	
		#region Properties
		private List<LogoViewData> _IONodeLogoViewDataCollection;
		public List<LogoViewData> IONodeLogoViewDataCollection
		{
			get { return _IONodeLogoViewDataCollection; }
			set { _IONodeLogoViewDataCollection = value; OnPropertyChanged("IONodeLogoViewDataCollection"); }
		}

		private DataTemplate _NodeInformationTemplate;
		public DataTemplate NodeInformationTemplate
		{
			get { return _NodeInformationTemplate; }
			set { _NodeInformationTemplate = value; OnPropertyChanged("NodeInformationTemplate"); }
		}

		private string _IONodeInformation = string.Empty;
		public string IONodeInformation
		{
			get { return _IONodeInformation; }
			set { _IONodeInformation = value; OnPropertyChanged("IONodeInformation"); }
		}

		private string _SerialPortInformation = string.Empty;
		public string SerialPortInformation
		{
			get { return _SerialPortInformation; }
			set { _SerialPortInformation = value; OnPropertyChanged("SerialPortInformation"); }
		}
		#endregion

		public IOPortNodeViewModel(IDPIContainer unityContainer, IResourceProvider resourceProvider, INode selectedNode) : base(unityContainer, resourceProvider)
		{
			ResourceProvider.LanguageChanged += OnLanguageChanged;
			// Created after subscribing but before LoadProtocolLogoViewData, which appends to it.
			IONodeLogoViewDataCollection = new List<LogoViewData>();
			LoadProtocolLogoViewData(selectedNode);
		}

		/// <summary>
		/// To Fill the IOPort Node ViewModel 
		/// </summary>
		/// <param name="selectedNode"></param>
		private void LoadProtocolLogoViewData(INode selectedNode)
		{
			// The template is set even when selectedNode is null. In that case the method returns
			// with the list empty.
			NodeInformationTemplate = Application.Current.FindResource("IOPortNodeTemplate") as DataTemplate;
			if (selectedNode == null) return;
			// These defaults apply when the Emerson branch finds no matching process or service,
			// or when a child has neither connection type. The values are not reset for each
			// child, so a child of another type repeats the previous child's mode and status.
			string ServiceStatus = ResourceProvider.GetString("res_NotInstalled"); ;
			string Mode = string.Empty;
			IONodeInformation = selectedNode.Label;

            // The process list is a single snapshot taken once and shared by every child checked
            // below.
            Process[] ProcessList = Process.GetProcesses();
			foreach (INode ChildNode in selectedNode.Childrens)
            {
                if(ChildNode != null)
                {
                    // Each non-null child is cast to IOPeriPheralNode. Rows are added only when
                    // its ConnectionProperties is set.
                    if ((ChildNode as IOPeriPheralNode).ConnectionProperties != null)
                    {
                        // The device name comes from the parent node's label. With two qualifying
                        // children, the same name appears twice.
                        IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceName", selectedNode.Label));
                        // The dictionary indexer throws KeyNotFoundException if "CONNECTIONTYPE"
                        // is missing.
                        if (((Dictionary<string, string>)(ChildNode as IOPeriPheralNode).ConnectionProperties)["CONNECTIONTYPE"].Equals("dpi.emerson.ff"))
                        {
                            IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Manufacturer", ResourceProvider.GetString("res_EmersonProcessManagement")));
                            IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_NoOfDevices", GetConnectedDevice(selectedNode)));

                            // Status comes from the service only if a process named
                            // 770FieldbusService is running and a service of that name is
                            // installed. Otherwise the defaults are used: the not-installed text
                            // and an empty mode.
                            if (ProcessList.Any(N => N.ProcessName.Equals("770FieldbusService")))
                            {
                                if (ServiceController.GetServices().Any(N => N.ServiceName.Equals("770FieldbusService")))
                                {
                                    ServiceController dpiService = new ServiceController();
                                    dpiService.ServiceName = "770FieldbusService";
                                    // A Running service gives Running/Enabled. Any other status,
                                    // such as Paused, gives Stopped/Disabled.
                                    ServiceStatus = dpiService.Status.Equals(ServiceControllerStatus.Running) ? ResourceProvider.GetString("res_Running") : ResourceProvider.GetString("res_Stopped");
                                    Mode = dpiService.Status.Equals(ServiceControllerStatus.Running) ? ResourceProvider.GetString("res_Enabled") : ResourceProvider.GetString("res_Disabled");
                                }
                            }
                        }
                        else if (((Dictionary<string, string>)(ChildNode as IOPeriPheralNode).ConnectionProperties)["CONNECTIONTYPE"].Equals("dpi.ni.ff"))
                        {
                            IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Manufacturer", ResourceProvider.GetString("res_NIManufacturer")));
                            IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceMode", ResourceProvider.GetString("res_NonLAS")));
                            // The board and interface counts are fixed at "1".
                            IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_NoofBoards", "1"));
                            IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_NoofInterfaces", "1"));
                            IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_NoofDevices", GetConnectedDevice(selectedNode)));

                            // If an nifb process is present, the row shows Running/Enabled; if
                            // absent, it shows "-"/Disabled.
                            ServiceStatus = ProcessList.Any(N => N.ProcessName.Equals("nifb")) ? ResourceProvider.GetString("res_Running") : "-";
                            Mode = ProcessList.Any(N => N.ProcessName.Equals("nifb")) ? ResourceProvider.GetString("res_Enabled") : ResourceProvider.GetString("res_Disabled");
                        }
                        // These two rows are added for every child that has connection properties,
                        // whatever its type.
                        IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_CommunicationMode", Mode));
                        IONodeLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Status", ServiceStatus));
                    }
                }
            }
		}

        /// <summary>
        /// Counts, across all children of the node, the grandchildren whose connection type is
        /// either fieldbus type. For example, children with 3 and 2 matching devices give "5", and
        /// every child's row shows that same total. The foreach casts each grandchild to DeviceNode
        /// and throws if one is another type.
        /// </summary>
        private string GetConnectedDevice(INode selectedNode)
        {
			int DevicesCount = 0;
            foreach (INode ChildNode in selectedNode.Childrens)
            {
				foreach(DeviceNode DeviceNode in ChildNode.Childrens)
                {
					if(DeviceNode.DeviceInfo.ConnectionType.Equals("dpi.emerson.ff") || DeviceNode.DeviceInfo.ConnectionType.Equals("dpi.ni.ff"))
                    {
						DevicesCount++;
                    }
                }
            }
			return DevicesCount.ToString();
        }

		private void OnLanguageChanged(string culture)
		{
			// Labels and data are re-resolved exactly as in DatabaseLogoViewModel. Rows with an
			// empty DataID keep their data.
			IONodeLogoViewDataCollection.ForEach(LVD =>
			{
				LVD.Label = LVD.ResourceProvider.GetString(LVD.LabelID);
				if (!string.IsNullOrEmpty(LVD.DataID))
				{
					LVD.Data = LVD.ResourceProvider.GetString(LVD.DataID);
				}
			});
		}

        protected override void Dispose(bool isDisposable)
        {
			if (isDisposable)
			{
				if (ResourceProvider != null)
				{
					// Removing the handler here matters: once the list below is null, a later
					// language change would make OnLanguageChanged throw.
					ResourceProvider.LanguageChanged -= OnLanguageChanged;
				}
				if (_IONodeLogoViewDataCollection != null)
				{
					_IONodeLogoViewDataCollection.Clear();
					_IONodeLogoViewDataCollection = null;
				}
				_NodeInformationTemplate = null;
			}
			base.Dispose(isDisposable);
        }
    }

	
}

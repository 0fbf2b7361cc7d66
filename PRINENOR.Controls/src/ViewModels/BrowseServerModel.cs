namespace PRINENOR.Controls.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Data.Common;
    using System.Data.Sql;
    using System.Data.SqlClient;
    using System.Threading;
    using DPI.UI;
    using DPI.Localization;
    using Microsoft.Practices.Composite.Events;

    /// <summary>
    /// ViewModel for browse server.
    /// </summary>
    public partial class BrowseServerViewModel : BaseViewModel
    {
        /// <summary>
        /// Local server with properties
        /// </summary>
        private ObservableCollection<BrowseServerItem> _LocalServer;
        /// <summary>
        /// Network Server with properties.
        /// </summary>
        private ObservableCollection<BrowseServerItem> _NetworkServers;
        
        /// <summary>
        /// Local Server property.
        /// </summary>
        public ObservableCollection<BrowseServerItem> LocalServer
        {
            get { return _LocalServer; }
            set
            {
                _LocalServer = value;
                base.OnPropertyChanged("LocalServer");
            }
        }

        /// <summary>
        /// Network server property.
        /// </summary>
        public ObservableCollection<BrowseServerItem> NetworkServers
        {
            get { return _NetworkServers; }
            set
            {
                _NetworkServers = value;
                OnPropertyChanged("NetworkServers");
            }
        }

        /// <summary>
        /// SQL server Details.
        /// </summary>
        public SQLServerData SQLServerData
        { get; set; }
        
        /// <summary>
        /// To close the browse server window.
        /// </summary>
        public event PRINENOR.Controls.BaseViewModel.OnClosedDelegate Close;
        
        /// <summary>
        /// Initializes a new instance of the BrowseServerViewModel class.
        /// </summary>
        public BrowseServerViewModel(DPI.UI.IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, SQLServerData sqlServerData)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            this.SQLServerData = sqlServerData;
            Initialize();
        }

        /// <summary>
        /// Closes the browse server window.
        /// </summary>
        /// <param name="parameter"></param>
        public override void Save(object parameter)
        {
            CloseView();
        }

        /// <summary>
        /// To Cancel network server details window.
        /// </summary>
        public override void Cancel(object parameter)
        {
            CloseView();
        }


        /// <summary>
        /// Closes the browse server window.
        /// </summary>
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }
        /// <summary>
        /// To Get Data Table Using Query from SQL Server
        /// </summary>
        /// <param name="Query"></param>
        /// <returns></returns>
        public DataTable GetDataTablebyQuery(string Query)
        {
            DataSet dataSet = new DataSet();
            using (SqlDataAdapter dataAdapter = new SqlDataAdapter(Query, Database.SqlServerConnection))
            {
                using (SqlCommandBuilder commandbuilder = new SqlCommandBuilder(dataAdapter))
                {
                    dataAdapter.Fill(dataSet);
                    // Only the first result table is returned; a query producing no result set
                    // leaves Tables empty and this index throws.
                    return dataSet.Tables[0];
                }
            }
        }
        /// <summary>
        /// Fills the local and network server trees in the background.
        /// </summary>
        public void Initialize()
        {
            // The lists are rebuilt off the UI thread because enumerating instances can block;
            // LocalServer and NetworkServers are assigned from this thread, so bindings receive
            // the change notification from a non-UI thread.
            Thread InitializeThread= new Thread(() =>
            {
                // Both lists are cleared before being reassigned, so any other holder of the old
                // list instances sees them empty rather than stale.
                SQLServerData.LocalList.Clear();
                SQLServerData.NetworkList.Clear();
                SQLServerData.LocalList = GetLocalServerList();
                // The root item is never shown; only its Children collection is bound, giving a
                // single "Database Engine" node with the instances beneath it.
                BrowseServerItem localServerItem = new BrowseServerItem(null);
                BrowseServerItem networkServerItem = new BrowseServerItem(null);
                BrowseServerItem localparentItem = new BrowseServerItem(localServerItem) { Name = ResourceProvider.GetString("res_DatabaseEngine") };
                localServerItem.Children.Add(localparentItem);
                foreach (string connectedName in SQLServerData.LocalList)
                {
                    BrowseServerItem childnode = new BrowseServerItem(localparentItem) { Name = connectedName };
                    localparentItem.Children.Add(childnode);
                }
                // Local servers are published before the network scan starts, so they appear while
                // the slower network enumeration is still running.
                LocalServer = localServerItem.Children;


                BrowseServerItem networkparentItem = new BrowseServerItem(networkServerItem) { Name = ResourceProvider.GetString("res_DatabaseEngine") };
                networkServerItem.Children.Add(networkparentItem);
                SQLServerData.NetworkList = GetNetworkServerList();
                foreach (string connectedName in SQLServerData.NetworkList)
                {
                    BrowseServerItem childnode = new BrowseServerItem(networkparentItem) { Name = connectedName };
                    networkparentItem.Children.Add(childnode);
                }
                NetworkServers = networkServerItem.Children;
            });
            InitializeThread.Start();
        }

        /// <summary>
        /// Get all the Network Server Details from SQLBrowser Service.
        /// </summary>
        /// <returns></returns>
        private List<string> GetNetworkServerList()
        {
            List<string> network = new List<string>();
            foreach (DataRow N in SqlDataSourceEnumerator.Instance.GetDataSources().Rows)
            {
                // Column 0 is the server name and column 1 the instance name; a default instance
                // has an empty instance name and yields "HOST", a named one "HOST\INSTANCE".
                network.Add(N[0].ToString() + ((!string.IsNullOrEmpty(N[1].ToString())) ? @"\" + N[1].ToString() : string.Empty));
            }
            return network;
        }

        /// <summary>
        /// Disposes the specified is disposable.
        /// </summary>
        /// <param name="isDisposable">If set to <c>true</c> is disposable.</param>
        protected override void Dispose(bool isDisposable )
        {
            if (isDisposable)
            {
                // Dropping subscribers stops a late Close call from reaching a disposed view.
                this.Close = null;
            }
            base.Dispose(isDisposable);
        }
    }

    public class SQLServerData
    {
        public List<string> LocalList { get; set; }

        public List<string> NetworkList { get; set; }

        /// <summary>
        /// Holds the chosen server name; starts empty until a server is picked.
        /// </summary>
        public string serverName = string.Empty;

        public SQLServerData()
        {
            LocalList = new List<string>();
            NetworkList = new List<string>();
        }
    }
}

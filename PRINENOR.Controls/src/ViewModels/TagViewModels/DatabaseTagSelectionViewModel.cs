/*
 * Lets the user pick a node and, on save, passes it to UpdateDataBaseNode and then
 * UpdateDeviceDBTag before raising Close. The caller supplies the node list and the current
 * DeviceNode through the constructor, and the chosen node arrives through SelectedNode1.
 * IsNodeUpdated records the outcome. It is true only when a selection existed and both update
 * calls returned without throwing, and false after Cancel or an exception.
 */
using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PRINENOR.Controls.ViewModels.TagViewModels
{
    public class DatabaseTagSelectionViewModel : NavigationViewModel
    {
        #region Events
        
        public bool IsNodeUpdated { get; set; } 

        public event OnClosedDelegate Close;

        #endregion

        #region Local Variables

        List<INode> DbNodeList = null;
        internal DeviceNode DeviceNode
        {
            get { return _DeviceNode; }
            set { _DeviceNode = value; }
        }
        DeviceNode _DeviceNode = null;

        internal INode SelectedNode1
        {
            get { return _SelectedNode; }
            set { _SelectedNode = value; }
        }
        INode _SelectedNode = null;

        #endregion


        #region Constructor

        public DatabaseTagSelectionViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, List<INode> dbNodeList, DeviceNode deviceNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            DeviceNode = deviceNode;
            DbNodeList = dbNodeList;

            
        }

        #endregion
        
        #region IViewModel Methods
        
        /// <summary>
        /// With no selected node nothing is updated and IsNodeUpdated keeps its earlier value. On
        /// every path Close fires last, after IsNodeUpdated has been set.
        /// </summary>
        public override void Save(object parameter)
        {
            try
            {
                if (_SelectedNode != null)
                {
                    // The as cast yields null when the selection is not a DeviceNode, and that
                    // result replaces the stored DeviceNode before both update calls.
                    DeviceNode = SelectedNode1 as DeviceNode;

                    UpdateDataBaseNode(DeviceNode);
                    UpdateDeviceDBTag(DeviceNode);

                    IsNodeUpdated = true;
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException("DatabaseTagSelectionViewModel :: Save() :: Exception raised while opening selected tag." + ex.StackTrace, ex);
                IsNodeUpdated = false;
            }

            CloseView();
        }

        public void CloseView()
        {
            if (Close != null)
                Close();
        }


        public override void Cancel(object parameter)
        {

            IsNodeUpdated = false;

            CloseView();
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Setting the event to null drops every subscriber, so this view model no longer
                // holds references to them after disposal.
                if (Close != null)
                    Close = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion

    }
}

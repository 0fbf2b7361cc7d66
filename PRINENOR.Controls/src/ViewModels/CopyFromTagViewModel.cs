/*
 * Lets the user pick another tag from the database's "Tag" table and one of that tag's stored
 * datasets, then has the device's first widget controller load that dataset. The constructor reads
 * the tags once into ActuatorInfoCollection. It keeps that full list in
 * _FilterActuatorInfoCollection and records the current device's actuator model in _ActuatorModel.
 * Setting SelectedTagItem reloads DataSetCollection for the widget set the device is showing. The
 * filter checkbox narrows the tag list to compatible models. Save warns when the models differ,
 * with models 1 and 2 treated as compatible, then runs the load, writes an audit entry and raises
 * Close.
 */
using DPI.Common;
using DPI.Database;
using DPI.Network;
using DPI.UI;
using DPI.Util;
using Microsoft.Practices.Composite.Events;
using System;
using System.Xml.Serialization;
using VA.Database;
using DPI.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using VA.Database.Model;


namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Provides users to copy from similar tag configuration
    /// </summary>
    public class CopyFromTagViewModel : BaseViewModel
    {
        /// <summary>
        /// Implementation of On Close event
        /// </summary>
        public event OnClosedDelegate Close;

        /// <summary>
        /// Device whose tag is the reference for the copy. GetDataSetCollection and Save cast it to
        /// DeviceUI, so it must be a DeviceUI at run time or those calls throw
        /// InvalidCastException.
        /// </summary>
        private IDevice _Device;
        /// <summary>
        /// Keeps the unfiltered tag list. FilterActuatorTags builds a new list with ToList, so this
        /// reference still holds every tag and unchecking the filter can restore it.
        /// </summary>
        private List<ActuatorInfoData> _FilterActuatorInfoCollection;  

        /// <summary>
        /// Actuator model of the current device's own tag. It stays 255 when that tag has no row or
        /// its model cell is DBNull, and a model of 2 is stored as 1.
        /// </summary>
        private int _ActuatorModel = 255;
		/// <summary>
        /// Gets or sets TagItem
        /// </summary>
        private ActuatorInfoData _SelectedTagItem;
        /// <summary>
        /// A non-null tag replaces DataSetCollection with that tag's datasets. A null tag empties
        /// the existing collection in place, so that collection must never be null here.
        /// </summary>
        public ActuatorInfoData SelectedTagItem
        {
            get
            {
                return _SelectedTagItem;
            }

            set
            {
                _SelectedTagItem = value;
                
                if (_SelectedTagItem != null)
                {
                    this.GetDataSetCollection();
                }
                else
                {
                    this.DataSetCollection.Clear();
                }
                OnPropertyChanged("SelectedTagItem");
            }
        }
        
        private PRINENOR.Database.DataSetValue _SelectedDataSetItem;
        /// <summary>
        /// Gets or sets SelectedDataSetItem
        /// </summary>
        public PRINENOR.Database.DataSetValue SelectedDataSetItem
        {
            get
            {
                return _SelectedDataSetItem;
            }

            set
            {
                _SelectedDataSetItem = value;
                OnPropertyChanged("SelectedDataSetItem");
            }
        }
		
        private List<ActuatorInfoData> _ActuatorInfoCollection;
        /// <summary>
        /// Gets or sets ActuatorInfoCollection
        /// </summary>
        public List<ActuatorInfoData> ActuatorInfoCollection
        {
            get
            {
                return _ActuatorInfoCollection;
            }

            set
            {
                _ActuatorInfoCollection = value;
                OnPropertyChanged("ActuatorInfoCollection");
            }
        }

        public ObservableCollection<PRINENOR.Database.DataSetValue> _DataSetCollection;
        /// <summary>
        /// Gets or sets DataSetCollection
        /// </summary>
        public ObservableCollection<PRINENOR.Database.DataSetValue> DataSetCollection
        {
            get
            {
                return _DataSetCollection;
            }

            set
            {
                _DataSetCollection = value;
                OnPropertyChanged("DataSetCollection");

            }
        }

        bool _IsFileterChecked;
        /// <summary>
        /// Gets or sets IsFileterChecked
        /// </summary>
        public bool IsFileterChecked
        {
            get
            {
                return _IsFileterChecked;
            }

            set
            {
                _IsFileterChecked = value;
                // Filtering runs before the change notification and may itself reassign
                // SelectedTagItem, which reloads the datasets.
                this.FilterActuatorTags();
                OnPropertyChanged("IsFileterChecked");
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyFromTagViewModel"/> class
        /// </summary>
        public CopyFromTagViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IDevice device)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            // The order matters. Both collections must exist before GetActuatorTagItems, because
            // it adds to ActuatorInfoCollection and, when there are no tags, sets a null selection
            // that clears DataSetCollection.
            this._Device = device;
            this._ActuatorInfoCollection = new List<ActuatorInfoData>();
            this._DataSetCollection = new ObservableCollection<PRINENOR.Database.DataSetValue>();
            this.GetActuatorTagItems();
        }

        private void GetActuatorTagItems()
        {
            // When GetDataTable returns null, the tag list stays empty and the selection becomes
            // null.
            DataTable tagTable = this.Database.GetDataTable("Tag");

	        if (tagTable != null) 
            {
				foreach (DataRow row in tagTable.Rows) 
                {
					// Only the first row for each tag name is kept. Later duplicate rows cannot
					// change that tag's model or the device's _ActuatorModel.
					if(!this.ActuatorInfoCollection.Any(T => T.Tag == row["Tag"].ToString())) 
                    {
                        //Getting the tag to be displayed in the drop down box and to get the Actuator Model.
						if(	row["Tag"].ToString() == this._Device.Identity.DeviceTag && !System.DBNull.Value.Equals(row["ActuatorModel"])) 
                        {
							// Model 2 is folded into 1. For example, a device row with model 2
							// gives _ActuatorModel = 1, and a source tag with model 2 then passes
							// the 1/2 pair check in Save without a warning.
							_ActuatorModel = Convert.ToInt16(row["ActuatorModel"]);

							if(_ActuatorModel == 2) 
                            {
								_ActuatorModel = 1;
							}
						}
						
						// Unlike the device's own model, the list entries keep their raw model,
						// with 2 left as 2 and DBNull stored as 255.
						int actModel = 255;
						if(!System.DBNull.Value.Equals(row["ActuatorModel"])) 
                        {
							actModel = Convert.ToInt16(row["ActuatorModel"].ToString());
						}
						
						ActuatorInfoCollection.Add(new ActuatorInfoData() {Tag = row["Tag"].ToString(),ActuatorModel = actModel});
					}	
				}	
			}
			// Selecting the first tag triggers the first dataset load. The unfiltered list is
			// captured only after all rows are added.
			SelectedTagItem = this.ActuatorInfoCollection.FirstOrDefault();
			_FilterActuatorInfoCollection = this.ActuatorInfoCollection;
        }

        /// <summary>
        /// To get the dataset Collection
        /// </summary>
        public void GetDataSetCollection()
        {
            // Only the "FactorySettingWidget" and "DetailedSetUpWidget" widget sets load datasets.
            // Any other name leaves DataSetCollection unchanged.
            string strCurrentDeviceWidgetName = ((DeviceUI)this._Device).WidgetSetName;
            switch (strCurrentDeviceWidgetName)
            {
                case "FactorySettingWidget":
                    this.DataSetCollection = this.Database.GetDatasetCollection("FactorySettingWidget", this._SelectedTagItem.Tag, false, "");
                    break;
                case "DetailedSetUpWidget":
                    this.DataSetCollection = this.Database.GetDatasetCollection("DetailedSetUpWidget", this._SelectedTagItem.Tag, false, "");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// To save the dataset value based on user selected tag
        /// </summary>
        /// <param name="parameter"></param>
        public override void Save(object parameter)
        {
            // Without a selected tag, Save does nothing, not even close the view.
            if (this._SelectedTagItem == null)
            {
                return;
            }

            // A warning appears only when the models differ and are not the 1/2 pair. For example,
            // a device at 1 and a tag at 255 ask Yes/No, and a device at 1 with a tag at 2
            // proceeds silently.
            if(this._ActuatorModel != this._SelectedTagItem.ActuatorModel)
            {
				if(1 != this._ActuatorModel || 2 != this.SelectedTagItem.ActuatorModel) 
                {
					if(2 != this._ActuatorModel || 1 != this.SelectedTagItem.ActuatorModel) 
                    {
						MessageBoxResult result = VAMessageBox.Show_YesNo(this._Device.ResourceProvider, this._Device.ResourceProvider.GetString("res_ActuatorModelDonotMatch"), "res_ApplicationTitle", MessageIcon.WarningIcon,true);
                        
						// A dismissed dialog (None) is handled like No and cancels the copy.
						if(result == MessageBoxResult.No || result == MessageBoxResult.None) 
                        {
							return;
						}
					}
				}
			}

            // The first widget of the device must be a WidgetControl with content and a
            // controller, and a dataset must be selected. Otherwise Save returns without closing,
            // even after the user accepted the warning.
            WidgetControl copyFromTagWidgetControl = this._Device.WidgetCollection[0].Widget as WidgetControl;

            if (copyFromTagWidgetControl == null || copyFromTagWidgetControl.Content == null || copyFromTagWidgetControl.Controller == null || _SelectedDataSetItem == null)
            {
                return;
            }
            else
            {
                ((DeviceUI)this._Device).IsCopyFromTag = true;
                IWidgetController copyFromTagWidgetController = copyFromTagWidgetControl.Controller;
                // The operation is identified by name and carries the dataset's ActualValue plus
                // the source tag in Description.
                ControlDefinition currentAction = new ControlDefinition();
                currentAction.Name = "LoadDataSetOperation";
                currentAction.Value = _SelectedDataSetItem.ActualValue;
                currentAction.Description = SelectedTagItem.Tag;
                copyFromTagWidgetController.ExecuteOperation(currentAction);

                // The audit entry is written once ExecuteOperation returns. Nothing here inspects
                // a result from the controller.
                this._Device.AuditLogEntry("Copy from tag " + this._SelectedTagItem._Tag + " is successful", EventCategories.Application, "", "");

                this.CloseView();
            }
        }
		
		public void FilterActuatorTags() 
        {
			// Keeps tags with the same model or the 1/2 pair. With _ActuatorModel 1, tags at 1 and
			// 2 stay and tags at 255 go. With 255, only other 255 tags stay.
			if(this.IsFileterChecked) 
            {
                this.ActuatorInfoCollection = this.ActuatorInfoCollection.Where(T => T.ActuatorModel == this._ActuatorModel || T.ActuatorModel == 1 && this._ActuatorModel == 2 || T.ActuatorModel == 2 && this._ActuatorModel == 1).ToList();
				// The first remaining tag is reselected so the datasets belong to a visible tag.
				// Unchecking restores the full list but keeps the current selection.
				SelectedTagItem = this.ActuatorInfoCollection.FirstOrDefault();
			}
			else 
            {
				this.ActuatorInfoCollection = this._FilterActuatorInfoCollection;
			}
		}

        /// <summary>
        /// Close the Copy From Tag window 
        /// </summary>
        /// <param name="parameter">null</param>
        public override void Cancel(object parameter)
        {
            this.CloseView();
        }

        /// <summary>
        /// Close the CopyFromTag View
        /// </summary>
        public void CloseView()
        {
            // Close is raised only when a handler is attached. Dispose sets it to null, so closing
            // after disposal does nothing.
            if (Close != null)
            {
                Close();
            }
        }             


      
        /// <summary>
        /// Dispose the resource
        /// </summary>
        /// <param name="isDisposable">true,if it needs to dispose </param>
        protected override void Dispose(bool isDisposable)
        {
            // The selected tag and dataset objects are disposed, not just released, so the view
            // must no longer use them.
            if (isDisposable)
            {
                this.Close = null;

                if (this._Device != null)
                {
                    this._Device = null;
                }

                if (this._FilterActuatorInfoCollection != null)
                {
                    this._FilterActuatorInfoCollection.Clear();
                    this._FilterActuatorInfoCollection = null;
                }

                if (this._SelectedTagItem != null)
                {
                    this._SelectedTagItem.Dispose();
                    this._SelectedTagItem = null;
                }

                if (this._SelectedDataSetItem != null)
                {
                    this._SelectedDataSetItem.Dispose();
                    this._SelectedDataSetItem = null;
                }
                if (this._ActuatorInfoCollection != null)
                {
                    this._ActuatorInfoCollection.Clear();
                    this._ActuatorInfoCollection = null;
                }
                
                if (this._DataSetCollection != null)
                {
                    this._DataSetCollection.Clear();
                    this._DataSetCollection = null;
                }

            }

            base.Dispose(isDisposable);
        }
    }
}

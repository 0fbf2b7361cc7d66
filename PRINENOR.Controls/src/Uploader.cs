#pragma warning disable MET1601 // Missing XML Comment for Public Type or Member

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Linq;

namespace PRINENOR.Controls
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public class UPLOADER : System.ComponentModel.INotifyPropertyChanged, ICloneable
    {
		private string dEVICE_TYPEField;
		
		private string rEVISIONField;
		
		private string dATEField;

		private string nOTESField;

		private string eXPORTFILE_EXTNField;
		
		private byte pOLLING_IDField;
		
		private string cONFIRMATION_NOField;

        private string iTEMNUMBERField;
		
		private string pOSITION_NOField;

		private string cFG_FILENAMEField;

		private UPLOADERAUTO_BAUD_CHANGE aUTO_BAUD_CHANGEField;
		
		private UPLOADERSET_DATETIME sET_DATETIMEField;
 		       
        private ObservableCollection<UPLOADERGROUP> gROUP_LISTField;

        private UPLOADERCOMMANDS cOMMANDSField;

        private ObservableCollection<UPLOADERFILTER> uI_FILTERSField;

        private UPLOADERUSE_CURRENTDATE uSE_CURRENTDATEField;

        private UPLOADERNO_REPORT_FAILED nO_REPORT_FAILEDField;

        private UPLOADERNO_REPORT_CHANGED nO_REPORT_CHANGEDField;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <remarks/>
        public string DEVICE_TYPE
        {
            get
            {
                return this.dEVICE_TYPEField;
            }
            set
            {
                this.dEVICE_TYPEField = value;
            }
        }

        /// <remarks/>
        public string REVISION
        {
            get
            {
                return this.rEVISIONField;
            }
            set
            {
                this.rEVISIONField = value;
            }
        }

        /// <remarks/>
        public string DATE
        {
            get
            {
                return this.dATEField;
            }
            set
            {
                this.dATEField = value;
            }
        }

		/// <remarks/>
		public string NOTES
		{
			get
			{
				return this.nOTESField;
			}
			set
			{
				this.nOTESField = value;
			}
		}

		/// <remarks/>
		public string EXPORTFILE_EXTN
		{
			get
			{
				return this.eXPORTFILE_EXTNField;
			}
			set
			{
				this.eXPORTFILE_EXTNField = value;
			}
		}
		

		/// <remarks/>
		public byte POLLING_ID
		{
			get
			{
				return this.pOLLING_IDField;
			}
			set
			{
				this.pOLLING_IDField = value;
			}
		}
		
		/// <remarks/>
		public string CONFIRMATION_NO
		{
			get
			{
				return this.cONFIRMATION_NOField;
			}
			set
			{
				this.cONFIRMATION_NOField = value;
			}
		}

		/// <remarks/>
		public string ITEMNUMBER
		{
			get
			{
				return this.iTEMNUMBERField;
			}
			set
			{
				this.iTEMNUMBERField = value;
			}
		}
		
		/// <remarks/>
		public string POSITION_NO
		{
			get
			{
				return this.pOSITION_NOField;
			}
			set
			{
				this.pOSITION_NOField = value;
			}
		}

		/// <remarks/>
		public string CFG_FILENAME
		{
			get
			{
				return this.cFG_FILENAMEField;
			}
			set
			{
				this.cFG_FILENAMEField = value;
			}
		}

		/// <remarks/>
		public UPLOADERAUTO_BAUD_CHANGE AUTO_BAUD_CHANGE
		{
			get
			{
				return this.aUTO_BAUD_CHANGEField;
			}
			set
			{
				this.aUTO_BAUD_CHANGEField = value;
			}
		}

        /// <remarks/>
        public UPLOADERSET_DATETIME SET_DATETIME
        {
            get
            {
                return this.sET_DATETIMEField;
            }
            set
            {
                this.sET_DATETIMEField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("GROUP", IsNullable = false)]
        public ObservableCollection<UPLOADERGROUP> GROUP_LIST
        {
            get
            {
                return this.gROUP_LISTField;
            }
            set
            {
                this.gROUP_LISTField = value;
            }
        }

        /// <remarks/>
        public UPLOADERCOMMANDS COMMANDS
        {
            get
            {
                return this.cOMMANDSField;
            }
            set
            {
                this.cOMMANDSField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("FILTER", IsNullable = false)]
        public ObservableCollection<UPLOADERFILTER> UI_FILTERS
        {
            get
            {
                return this.uI_FILTERSField;
            }
            set
            {
                this.uI_FILTERSField = value;
            }
        }

        /// <remarks/>
        public UPLOADERUSE_CURRENTDATE USE_CURRENTDATE
        {
            get
            {
                return uSE_CURRENTDATEField;
            }
            set
            {
                uSE_CURRENTDATEField = value;
            }
        }
        
        public UPLOADERNO_REPORT_FAILED NO_REPORT_FAILED
        {
            get
            {
                return this.nO_REPORT_FAILEDField;
            }
            set
            {
                this.nO_REPORT_FAILEDField = value;
            }
        }

        public UPLOADERNO_REPORT_CHANGED NO_REPORT_CHANGED
        {
            get
            {
                return this.nO_REPORT_CHANGEDField;
            }
            set
            {
                this.nO_REPORT_CHANGEDField = value;
            }
        }

        // Create the OnPropertyRaised method to raise the event
        private void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyname));
            }
        }

        public object Clone()
        {
            UPLOADER newObject = (UPLOADER)this.MemberwiseClone();
            if(SET_DATETIME != null)
                newObject.SET_DATETIME = SET_DATETIME.Clone();
            if (AUTO_BAUD_CHANGE != null)
                newObject.AUTO_BAUD_CHANGE = AUTO_BAUD_CHANGE.Clone();
            if (GROUP_LIST != null)
                newObject.GROUP_LIST = new ObservableCollection<UPLOADERGROUP>(
                    GROUP_LIST.Select(groupItem => groupItem.Clone()).ToList());
            if (UI_FILTERS != null)
                newObject.UI_FILTERS = new ObservableCollection<UPLOADERFILTER>(
                    UI_FILTERS.Select(filterItem => filterItem.Clone()).ToList());
            return newObject;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class UPLOADERGROUP : System.ComponentModel.INotifyPropertyChanged, ICloneable<UPLOADERGROUP>
	{
		
		private string nAMEField;
		
		private string eXPANDEDField;
		private bool isGroupVisible = true;
		

		private string cONTINUOUS_OBJECTSField;

		private ObservableCollection<UPLOADERGROUPOBJECT> oBJECT_LISTField;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <remarks/>
        public string NAME
		{
			get
			{
				return this.nAMEField;
			}
			set
			{
				this.nAMEField = value;
                // Call OnPropertyRaised whenever the property is updated
                OnPropertyRaised("NAME");
			}
		}
		
		/// <remarks/>
		public string EXPANDED
		{
			get
			{
				return this.eXPANDEDField;
			}
			set
			{
				this.eXPANDEDField = value;
                // Call OnPropertyRaised whenever the property is updated
                OnPropertyRaised("EXPANDED");
            }
		}
		
		/// <remarks/>
		public string CONTINUOUS_OBJECTS
		{
			get
			{
				return this.cONTINUOUS_OBJECTSField;
			}
			set
			{
				this.cONTINUOUS_OBJECTSField = value;
                // Call OnPropertyRaised whenever the property is updated
                OnPropertyRaised("CONTINUOUS_OBJECTS");
            }
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("OBJECT", IsNullable = false)]
		public ObservableCollection<UPLOADERGROUPOBJECT> OBJECT_LIST
		{
			get
			{
				return this.oBJECT_LISTField;
			}
			set
			{
				this.oBJECT_LISTField = value;
			}
		}		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsGroupVisible
		{
			get
			{
				return this.isGroupVisible;
			}
			set
			{
				this.isGroupVisible = value;
				// Call OnPropertyRaised whenever the property is updated
				OnPropertyRaised("IsGroupVisible");
			}
		}

		// Create the OnPropertyRaised method to raise the event
		private void OnPropertyRaised(string propertyname)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyname));
			}
		}

        public UPLOADERGROUP Clone()
        {
            UPLOADERGROUP newObject = (UPLOADERGROUP)this.MemberwiseClone();
            newObject.OBJECT_LIST = new ObservableCollection<UPLOADERGROUPOBJECT>(
                OBJECT_LIST.Select(objectItem => objectItem.Clone()).ToList());
            return newObject;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class UPLOADERGROUPOBJECT : System.ComponentModel.INotifyPropertyChanged, ICloneable<UPLOADERGROUPOBJECT>
	{
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [System.Xml.Serialization.XmlIgnore()]
        public Dictionary<string, string> EnumDictionary { get; private set; }

        private short idField;
		
		private string nAMEField;
		
		private string tYPEField;
		
		private string mULTI_PARAMField;
		
		private short bYTEINDEXField;
		
		private byte sIZEField;
		
		private string bITSIZEField;
		
		private string rwField;
		
		private string mASKField;
		
		private string mINField;
		
		private string mAXField;
		
		private string eNUM_LISTField;

        private string dEFAULT_VALUEField;

        private string bGCOLORField;

		private string sCALING_FACTORField;

        private string rEAD_CFGField;
		
		private string eNG_UNITField;
		
		private string aUTO_SELECTField;
		
		private string fAST_READField;
		
		private string sUBSETField;

		private string nOTESField;

		private string vALUEField;

		private string aCTUATORValue;

		private string cONFIGFILEValue;

		private bool sHOWPassStatus;

		private bool sHOWFailureStatus;

		 private bool isVissible = true;

        private string writeOperationResult;

        private string reportEvent;

        private string reportNotes;

        /// <remarks/>
        public short ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
                OnPropertyRaised("ID");
            }
        }
        
        /// <remarks/>
        public string NAME
        {
            get
            {
                return this.nAMEField;
            }
            set
            {
                this.nAMEField = value;
               OnPropertyRaised("NAME");
            }
        }
        
        /// <remarks/>
        public string TYPE
        {
            get
            {
                return this.tYPEField;
            }
            set
            {
                this.tYPEField = value;
                OnPropertyRaised("TYPE");
            }
        }
        
        /// <remarks/>
        public string MULTI_PARAM
        {
            get
            {
                return this.mULTI_PARAMField;
            }
            set
            {
                this.mULTI_PARAMField = value;
                OnPropertyRaised("MULTI_PARAM");
            }
        }
        
        /// <remarks/>
        public short BYTEINDEX
        {
            get
            {
                return this.bYTEINDEXField;
            }
            set
            {
                this.bYTEINDEXField = value;
                OnPropertyRaised("BYTEINDEX");
            }
        }
        
        /// <remarks/>
        public byte SIZE
        {
            get
            {
                return this.sIZEField;
            }
            set
            {
                this.sIZEField = value;
                OnPropertyRaised("SIZE");
            }
        }
        
        /// <remarks/>
        public string BITSIZE
        {
            get
            {
                return this.bITSIZEField;
            }
            set
            {
                this.bITSIZEField = value;
                OnPropertyRaised("BITSIZE");
            }
        }
        
        /// <remarks/>
        public string RW
        {
            get
            {
                return this.rwField;
            }
            set
            {
                this.rwField = value;
                OnPropertyRaised("RW");
            }
        }
        
        /// <remarks/>
        public string MASK
        {
            get
            {
                return this.mASKField;
            }
            set
            {
                this.mASKField = value;
                OnPropertyRaised("MASK");
            }
        }
        
        /// <remarks/>
        public string MIN
        {
            get
            {
                return this.mINField;
            }
            set
            {
                this.mINField = value;
                OnPropertyRaised("MIN");
            }
        }
        
        /// <remarks/>
        public string MAX
        {
            get
            {
                return this.mAXField;
            }
            set
            {
                this.mAXField = value;
                OnPropertyRaised("MAX");
            }
        }
        
        /// <remarks/>
        public string ENUM_LIST
        {
            get
            {
                return this.eNUM_LISTField;
            }
            set
            {
                this.eNUM_LISTField = value;

                if (!string.IsNullOrEmpty(eNUM_LISTField))
                {
                    // get the enum dictionary
                    this.EnumDictionary = new Dictionary<string, string>();
                    var enumraw = eNUM_LISTField.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var item in enumraw)
                    {
                        var enumitem = item.Split('~');
                        if (enumitem.Length > 1)
                        {
                            if (!EnumDictionary.ContainsKey(enumitem[0]))
                                EnumDictionary.Add(enumitem[0], enumitem[1]);
                        }
                    }
                }
                OnPropertyRaised("ENUM_LIST");

            }
        }

        /// <remarks/>
        public string DEFAULT_VALUE
        {
            get
            {
                return this.dEFAULT_VALUEField;
            }
            set
            {
                if (this.EnumDictionary != null && this.EnumDictionary.Count > 0 && value != null && this.EnumDictionary.ContainsKey(value))
                    this.EnumDictionary.TryGetValue(value, out this.dEFAULT_VALUEField);
                else
                    this.dEFAULT_VALUEField = value;
             
                OnPropertyRaised("DEFAULT_VALUE");
            }
        }

        /// <remarks/>
        public void SetDefaultEnumValue(string value)
        {
            this.dEFAULT_VALUEField = value;
        }

        /// <remarks/>
        public string BGCOLOR
        {
            get
            {
                return this.bGCOLORField;
            }
            set
            {
                this.bGCOLORField = value;
                OnPropertyRaised("BGCOLOR");
            }
        }

        /// <remarks/>
        public string SCALING_FACTOR
        {
            get
            {
                return this.sCALING_FACTORField;
            }
            set
            {
                this.sCALING_FACTORField = value;
                OnPropertyRaised("SCALING_FACTOR");
            }
        }

        /// <remarks/>
        public string READ_CFG
		{
			get
			{
				return this.rEAD_CFGField;
			}
			set
			{
				this.rEAD_CFGField = value;
                OnPropertyRaised("READ_CFG");
            }
		}
		
		/// <remarks/>
		public string ENG_UNIT
		{
			get
			{
				return this.eNG_UNITField;
			}
			set
			{
				this.eNG_UNITField = value;
                OnPropertyRaised("ENG_UNIT");
            }
		}
		
		/// <remarks/>
		public string AUTO_SELECT
		{
			get
			{
				return this.aUTO_SELECTField;
			}
			set
			{
				this.aUTO_SELECTField = value;
                OnPropertyRaised("AUTO_SELECT");
            }
		}
		
		/// <remarks/>
		public string FAST_READ
		{
			get
			{
				return this.fAST_READField;
			}
			set
			{
				this.fAST_READField = value;
                OnPropertyRaised("FAST_READ");
            }
		}
		
		/// <remarks/>
		public string SUBSET
		{
			get
			{
				return this.sUBSETField;
			}
			set
			{
				this.sUBSETField = value;
                OnPropertyRaised("SUBSET");
            }
		}
		

		/// <remarks/>
		public string NOTES
		{
			get
			{
				return this.nOTESField;
			}
			set
			{
				this.nOTESField = value;
                OnPropertyRaised("NOTES");
            }
		}

		/// <remarks/>
		public string VALUE
		{
			get
			{
				return this.vALUEField;
			}
			set
			{
				if(string.IsNullOrEmpty(value))
					this.vALUEField = null;
				else
					this.vALUEField = value;
				OnPropertyRaised("VALUE");
			}
		}

        [System.Xml.Serialization.XmlIgnore()]
        public string ActuatorValue
        {
            get
            {
                return this.aCTUATORValue;
            }
            set
            {
                if (this.EnumDictionary != null && this.EnumDictionary.Count > 0 && value != null 
                    && this.EnumDictionary.ContainsKey(value))
                    this.EnumDictionary.TryGetValue(value.ToString(), out this.aCTUATORValue);
                else
                    this.aCTUATORValue = value;

                OnPropertyRaised("ActuatorValue");
            }
        }

        
        public string CONFIGFILEVALUE
        {
            get
            {
                return cONFIGFILEValue;
            }
            set 
            {
                if (this.EnumDictionary != null && this.EnumDictionary.Count > 0 && value != null 
                    && this.EnumDictionary.ContainsKey(value))
                    this.EnumDictionary.TryGetValue(value.ToString(), out this.cONFIGFILEValue);
                else
                    this.cONFIGFILEValue = value;
                
                OnPropertyRaised("CONFIGFILEVALUE");
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool ShowPassStatus
        {
            get
            {
                return this.sHOWPassStatus;
            }
            set
            {
                this.sHOWPassStatus = value;
                OnPropertyRaised("ShowPassStatus");
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool ShowFailureStatus
        {
            get
            {
                return this.sHOWFailureStatus;
            }
            set
            {
                this.sHOWFailureStatus = value;
                OnPropertyRaised("ShowFailureStatus");
            }
        }

		[System.Xml.Serialization.XmlIgnore()]
		public bool IsVissible
		{
			get
			{
				return this.isVissible;
			}
			set
			{
				this.isVissible = value;
				OnPropertyRaised("IsVissible");
			}
		}

        [System.Xml.Serialization.XmlIgnore()]
        public string WriteOperationResult
        {
            get
            {
                return this.writeOperationResult;
            }
            set
            {
                this.writeOperationResult = value;
                OnPropertyRaised("WriteOperationResult");
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public string ReportEvent
        {
            get
            {
                return this.reportEvent;
            }
            set
            {
                this.reportEvent = value;
                OnPropertyRaised("ReportEvent");
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public string ReportNotes
        {
            get
            {
                return this.reportNotes;
            }
            set
            {
                this.reportNotes = value;
                OnPropertyRaised("ReportNotes");
            }
        }

		// Create the OnPropertyRaised method to raise the event
		private void OnPropertyRaised(string propertyname)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyname));
            }
        }

        public UPLOADERGROUPOBJECT Clone()
        {
            return (UPLOADERGROUPOBJECT)this.MemberwiseClone();
        }

    }
}

#pragma warning restore MET1601 // Missing XML Comment for Public Type or Member

/*
 * Drives a dialog that adds or edits an RTSACP serial communication setting stored in the
 * preferences. The constructor fetches the preference object through the network service and, if
 * one exists, lists the free COM ports and selects a default mode. For editing, Initialize then
 * loads the stored setting's port and delay. Save validates the delay, creates a new setting or
 * updates the stored one, and persists it with the node's previous port. On a good status it
 * publishes a tree refresh, writes an audit entry and raises Close.
 */
using DPI;
using DPI.Common;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPI.ServiceProxies;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls.ViewModels
{
  public class RTSACPSettingViewModel : BaseViewModel
  {
    #region Private Members

    /// <summary>
    /// True when adding a new setting, false when editing the one behind _SelectedNode. It decides
    /// create versus update in Save and whether the mode stays selectable.
    /// </summary>
    private bool _IsNew;
    private INode _SelectedNode;

    /// <summary>
    /// Timeout delay kept as text, default 2000; ValidateSettings accepts only whole numbers from
    /// 100 to 5000.
    /// </summary>
    private string _Delay = "2000";
    private bool _IsEnable = true;

    protected Preference _Preference;
    private IPreferenceSettingModel _PreferenceSettingModel;

    private RTSACPMode _SelectedMode;

    public event OnClosedDelegate Close;

    #endregion Private Members

    #region Constructor

    public RTSACPSettingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool isNew, INode selectedNode)
        : base(unityContainer, eventAggregator, resourceProvider)
    {
      _IsNew = isNew;
      _SelectedNode = selectedNode;
      if (NetworkService != null)
      {
        _PreferenceSettingModel = NetworkService.PreferenceSettingModel;
        if (_PreferenceSettingModel != null)
        {
          _Preference = _PreferenceSettingModel.GetPreferenceSetting();
        }
      }
      // Without a preference object nothing is loaded, so ports and mode stay unset.
      if (_Preference == null)
        return;

      LoadComPorts(string.Empty, "RTSACP");

      // Zero selects the first available mode; for an existing setting LoadModes also disables the
      // mode choice.
      LoadModes(0);
    }

    #endregion Constructor

    #region Private Members

    /// <summary>
    /// With an empty port (a new setting), lists the system serial ports minus those already used
    /// by saved RTSACP settings and selects the first free one. With a port name (editing), it
    /// keeps the full list and selects that port, or null if the port is no longer present.
    /// Example: system ports COM1, COM3 and COM4, with COM3 already saved, leave COM1 and COM4, and
    /// COM1 is selected.
    /// </summary>
    private void LoadComPorts(string comPort)
    {
      try
      {
        ComPorts = new ObservableCollection<string>(SerialPort.GetPortNames());

        if (string.IsNullOrEmpty(comPort))
        {
          if (_Preference.CommunicationSetting.RTSACPSettings != null)
          {
            _Preference.CommunicationSetting.RTSACPSettings.ToList().ForEach(M => {
              if (M.ComPort != null)
                ComPorts.Remove(M.ComPort);
            });
          }

          if (ComPorts != null && ComPorts.Count > 0)
            SelectedCom = ComPorts.FirstOrDefault();
        }
        else if (ComPorts != null && !string.IsNullOrEmpty(comPort))
        {
          SelectedCom = ComPorts.Where(CP => CP == comPort).FirstOrDefault();
        }
        else
        {
          SelectedCom = ComPorts.FirstOrDefault();
        }
      }
      catch (Exception ex)
      {
        Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
      }
    }

    //Save Clicked
    public override void Save(object parameter)
    {
      if (!ValidateSettings())
        return;

      try
      {
        RTSACPSetting rtsacpSetting = null;
        DiagnosticInfo diagnosticInfo = null;

        // A new setting is built from the form; an existing one is looked up by the node's ID and
        // has its Delay updated in place.
        rtsacpSetting = _IsNew ? RTSACPSetting() : UpdateRTSACPSetting();

        if (PreferenceSettingModel != null)
        {
          string oldComPort = string.Empty;
          // The selected node's current port is passed as the old port alongside the setting being
          // saved.
          oldComPort = _SelectedNode.ComPort;
          diagnosticInfo = PreferenceSettingModel.SaveRTSACPCommunicationSetting(rtsacpSetting, oldComPort);
        }

        if (diagnosticInfo != null && StatusCode.IsGood(diagnosticInfo.StatusCode))
        {
          // Only a new setting is appended to the in-memory list, because an edited one was taken
          // from that same list.
          if (_IsNew)
          {
            Preference.CommunicationSetting.RTSACPSettings.Add(rtsacpSetting);
            if (_UpdateControlEvent != null)
            {
              // For a new setting the refresh event carries "Comport"; the edit case below passes
              // the node's display string instead.
              _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnRefreshTreeEvent", ObjectInfo = "Comport", ObjectNode = rtsacpSetting, WidgetName = State.New.ToString() });
            }
          }
          else
          {
            if (_UpdateControlEvent != null)
            {
              _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnRefreshTreeEvent", ObjectInfo = _SelectedNode.DisplayString, ObjectNode = rtsacpSetting, WidgetName = State.Edit.ToString() });
            }
          }
          IsSaved = true;
          AuditLogEntry("Changed Preferences", EventCategories.Configuration, string.Empty, string.Empty);

          // The dialog closes only after a good save; on a bad status it stays open and shows the
          // returned message.
          CloseView();
        }
        else
        {
          VAMessageBox.Show(ResourceProvider, diagnosticInfo.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
        }
      }
      catch (Exception ex)
      {
        Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
      }
    }

    public bool ValidateSettings()
    {
      bool isValid = true;
      if (!IsValid(Delay))
      {
        VAMessageBox.Show(ResourceProvider, "res_TimeoutDelayRangeNotValid", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        isValid = false;
      }
      return isValid;
    }

    /// <summary>
    /// Accepts only integer text from 100 to 5000 inclusive: "2000" and "5000" pass, while "99",
    /// "5001" and "abc" fail.
    /// </summary>
    public static bool IsValid(string str)
    {
      int i;
      if (int.TryParse(str, out i))
      {
        return (i >= 100 && i <= 5000) ? true : false;
      }
      return false;
    }

    private RTSACPSetting RTSACPSetting()
    {
      return CreateRTSACPSetting();
    }

    /// <summary>
    /// Only raises Close; unlike Dispose it leaves the node and preference references in place.
    /// </summary>
    public override void Cancel(object parameter)
    {
      CloseView();
    }

    private void CloseView()
    {
      if (Close != null)
      {
        Close();
      }
    }

    public string Delay
    {
      get { return _Delay; }
      set
      {
        _Delay = value;
        OnPropertyChanged("Delay");
      }
    }

    public bool IsEnable
    {
      get { return _IsEnable; }
      set
      {
        _IsEnable = value;
        OnPropertyChanged("IsEnable");
      }
    }

    public RTSACPMode SelectedMode
    {
      get { return _SelectedMode; }
      set
      {
        _SelectedMode = value;
        OnPropertyChanged("SelectedMode");
      }
    }

    /// <summary>
    /// Finds the stored setting for the selected node and writes the current Delay onto entries in
    /// the preference list with the same ID and RTSACP mode. Port, baud rate and mode are not
    /// changed here, and the result is null when the lookup finds nothing.
    /// </summary>
    private RTSACPSetting UpdateRTSACPSetting()
    {
      RTSACPSetting rtsacp_ = GetRTSACPSetting(_SelectedNode.ID);

      try
      {
        if (rtsacp_ != null)
        {
          Preference.CommunicationSetting.RTSACPSettings.ToList().ForEach(M =>
          {
            if ((M.ID == rtsacp_.ID && M.Mode.Equals((int)ModeType.RTSACP)) || (M.ID == rtsacp_.ID && M.Mode.Equals((int)ModeType.RTSACP)))
            {
              M.Delay = Delay;
            }
          });
        }
      }
      catch (Exception ex)
      {
        Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
      }
      return rtsacp_;
    }

    /// <summary>
    /// Builds a new setting with a fresh GUID as ID, the chosen mode and port, and fixed serial
    /// parameters: 115200 baud, parity "0" and one stop bit. The Bluetooth flag records whether the
    /// chosen port maps to a Bluetooth device.
    /// </summary>
    private RTSACPSetting CreateRTSACPSetting()
    {
      RTSACPSetting rtsACPSetting = new RTSACPSetting();

      rtsACPSetting.ID = Guid.NewGuid().ToString();
      rtsACPSetting.Mode = SelectedMode.ID;
      rtsACPSetting.ComPort = SelectedCom;
      rtsACPSetting.BaudRate = "115200";

      rtsACPSetting.Parity = "0";
      rtsACPSetting.StopBit = "1";
      rtsACPSetting.Delay = Delay;
      rtsACPSetting.State = State.New;
      rtsACPSetting.BluetoothCOMPort = IsCOMPortMappedToBluetoothDevice(SelectedCom);
      return rtsACPSetting;
    }

    /// <summary>
    /// Used when editing: only nodes whose mode is RTSACP load stored values, and any other mode
    /// leaves the form as the constructor set it.
    /// </summary>
    internal void Initialize(INode selectedNode)
    {
      switch (selectedNode.Mode)
      {
        case (int)ModeType.RTSACP:
          InitializeRTSACPSetting(selectedNode.ID);
          break;
      }
    }

    private void InitializeRTSACPSetting(string id)
    {
      RTSACPSetting rtsacp_ = GetRTSACPSetting(id);
      if (rtsacp_ == null)
        return;

      LoadComPorts(rtsacp_.ComPort, "RTSACP");
      // Relists all ports and selects the stored one, overriding the selection made by the
      // previous call.
      LoadComPorts(rtsacp_.ComPort);

      // Replaces the default delay with the stored one.
      Delay = rtsacp_.Delay;

    }

    /// <summary>
    /// A positive modeID selects the mode with that ID, or null if none matches; otherwise the
    /// first mode is selected.
    /// </summary>
    private void LoadModes(int modeID)
    {
      if (!_IsNew)
        IsEnable = false;

      if (modeID > 0)
      {
        // on clicking on already added modes we need to select those modes by default
        SelectedMode = RTSACPMode.RTSACPModes(ResourceProvider).Where(MM => MM.ID == modeID).FirstOrDefault();
      }
      else
      {
        SelectedMode = RTSACPMode.RTSACPModes(ResourceProvider).FirstOrDefault();
      }
    }

    /// <summary>
    /// Returns null for an empty ID or missing preference data. A setting that is found is marked
    /// Edit before it is returned.
    /// </summary>
    private RTSACPSetting GetRTSACPSetting(string id)
    {
      RTSACPSetting rtsACPSetting = null;
      try
      {
        if (!string.IsNullOrEmpty(id))
        {
          if (Preference == null || Preference.CommunicationSetting == null || Preference.CommunicationSetting.RTSACPSettings == null)
            return null;

          rtsACPSetting = Preference.CommunicationSetting.RTSACPSettings.Where(M => M.ID == id).FirstOrDefault();
          rtsACPSetting.State = State.Edit;
        }
      }
      catch (Exception ex)
      {
        Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
      }
      return rtsACPSetting;
    }
    #endregion Private Members

    #region Dispose

    /// <summary>
    /// Disposes the selected node, clears the preference values and drops all Close subscribers
    /// before the base cleanup runs.
    /// </summary>
    protected override void Dispose(bool isDisposable)
    {
      if (isDisposable)
      {
        if (_SelectedNode != null)
        {
          _SelectedNode.Dispose();
          _SelectedNode = null;
        }

        if (_Preference != null)
        {
          ClerePreferenceValue(Preference);
          _Preference = null;
        }

        Close = null;
        _PreferenceSettingModel = null;
      }
      base.Dispose(isDisposable);
    }

    #endregion Dispose
  }
}

/*
 * Backs the prompt for one imported tag that already exists in the database, writing the user's
 * choice straight into the shared MasterTagData that ImportTagDataViewModel reads afterwards. Each
 * of the four option properties sets DBOperation when turned on, starting from Skip. Save checks a
 * Change name against the database and the other pending new names before marking the tag
 * completed, while Cancel flags the whole import as cancelled; both raise Close.
 */
using System;
using DPI;
using PRINENOR.Controls.Views;
using Microsoft.Practices.Composite.Events;
using System.Collections.Generic;
using DPI.Localization;
using DPI.UI;
using DPI.Controls;
using PRINENOR.Controls.Events;
using System.Linq;

namespace PRINENOR.Controls.ViewModels
{
  public class ImportTagViewModel:BaseViewModel
  {
    #region Constructor 
    public event OnClosedDelegate Close;

    /// <summary>
    /// The tag starts not cancelled and at SKIP through IsSkipChecked, so unless another option is
    /// turned on it is skipped.
    /// </summary>
    public ImportTagViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider,List<MasterTagData> masterTagDataCollection,MasterTagData masterTagData,string filePath) : base(unityContainer, eventAggregator, resourceProvider)
    {
      this.MasterTagData = masterTagData;
      this.MasterTagData.IsCancelled = false;
      this.MasterTagData.IsTagExist = true;
      this._MasterTagDataCollection = masterTagDataCollection;
      IsSkipChecked = true;
      FilePath = filePath;
      TagExistInfo = string.Format(ResourceProvider.GetString("res_TagExistInDCMlink"), masterTagData.TableValue);
    }
    #endregion

    #region Properties  
    public string FilePath
    {
        get => _FilePath;
        set
          {
            _FilePath = value;
            this.OnPropertyChanged(nameof(FilePath));
          }
    }
    public bool IsSkipChecked
    {
      get
      { return _IsSkipChecked; }
      set
      {
        // Setting false never resets DBOperation, so the last option set to true decides it, as in
        // a radio group.
        _IsSkipChecked = value;
        if (_IsSkipChecked)
        { this.MasterTagData.DBOperation = DBOperation.SKIP; }
        this.OnPropertyChanged(nameof(IsSkipChecked));
      }
    }
    public bool IsReplaceChecked
    {
      get
      { return _IsReplaceChecked; }
      set
      {
        _IsReplaceChecked = value;
        if (_IsReplaceChecked)
        { this.MasterTagData.DBOperation = DBOperation.REPLACE; }
        this.OnPropertyChanged(nameof(IsReplaceChecked));
      }
    }
    public bool IsMergeChecked
    {
      get
      { return _IsMergeChecked; }
      set
      {
        _IsMergeChecked = value;
        if (_IsMergeChecked)
        { this.MasterTagData.DBOperation = DBOperation.MERGE; }
        this.OnPropertyChanged(nameof(IsMergeChecked));
      }
    }
    public bool IsChangeChecked
    {
      get
      { return _IsChangeChecked; }
      set
      {
        _IsChangeChecked = value;
        if (_IsChangeChecked)
        { this.MasterTagData.DBOperation = DBOperation.CHANGE; }
        this.OnPropertyChanged(nameof(IsChangeChecked));
      }
    }
    public string ChangeTagName
    {
      get
      { return _ChangeTagName; }
      set
      {
        // NewTagName follows every edit, before Save validates it; UpdateTagDataToDatabase
        // performs a CHANGE only when NewTagName is non-empty.
        _ChangeTagName = value;
        //Update the New name into Master collection  
        this.MasterTagData.NewTagName = _ChangeTagName;
        this.OnPropertyChanged(nameof(ChangeTagName));
      }
    }
    public bool ApplyToAllTags
    {
      get
      { return _ApplyToAllTags; }
      set
      {
        _ApplyToAllTags = value;
        this.OnPropertyChanged(nameof(ApplyToAllTags));
      }
    }
   
    public string TagExistInfo
    {
      get
      { return _TagExistInfo; }
      set
      {
        _TagExistInfo = value;
        this.OnPropertyChanged(nameof(TagExistInfo));
      }
    }
    public MasterTagData MasterTagData { get; set; }

    #endregion

    #region Methods 

    /// <summary>
    /// Each early return keeps the view open so the name can be corrected. '~' is refused because
    /// GetTagDataCollection splits import lines on it. The tag is marked completed only after every
    /// check passes.
    /// </summary>
    public override void Save(Object parameter)
    {
      //Verify Name Exist 
      if (_IsChangeChecked)
      {
        if (string.IsNullOrEmpty(_ChangeTagName))
        { VAMessageBox.Show(ResourceProvider, "res_PleaseEnterTagName", "res_ApplicationTitle", MessageIcon.InformationIcon, true); return; }
        if (_ChangeTagName.Contains("~")) { VAMessageBox.Show(ResourceProvider, "res_TildeRestrictedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true); return; }
        if (_ChangeTagName.Contains(",")) { VAMessageBox.Show(ResourceProvider, "res_CommaRestrictedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true); return; }
        if (_IsChangeChecked && CheckTagNameExist())
        { 
          VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_DuplicateTagFound"), TagName), "res_ApplicationTitle", MessageIcon.WarningIcon, true); return; 
        }
      }
      this.MasterTagData.IsCompleted = true;
      CloseView();
    }
    /// <summary>
    /// Database names are compared ignoring case. Names chosen for other tags in this import are
    /// compared exactly, excluding this tag by UniqueID.
    /// </summary>
    private bool CheckTagNameExist()
    {
      var tags = Database.ReadSingleColumnValues("Tag", "Tag");
      if (tags != null && tags.Count > 0 && tags.Contains(_ChangeTagName, StringComparer.OrdinalIgnoreCase))
      {
        return true;
      }
      if (_MasterTagDataCollection.Where(T => !T.UniqueID.Equals(this.MasterTagData.UniqueID) && T.NewTagName!=null && T.NewTagName.Equals(_ChangeTagName)).FirstOrDefault() != null)
      {
        return true;
      }
      return false;
    }
    public void CloseView()
    {
      if (Close != null)
        Close();
    }
    /// <summary>
    /// IsCancelled makes ImportTagDataViewModel abort the whole import once this view has closed.
    /// </summary>
    public override void Cancel(Object parameter)
    {
      if (this.MasterTagData!=null) { this.MasterTagData.IsCancelled = true; }
      CloseView();
    }
    protected override void Dispose(bool isDisposable)
    {
      base.Dispose(isDisposable);
      
    }
    #endregion

    #region Fields
    private List<MasterTagData> _MasterTagDataCollection;
    private string _FilePath = string.Empty;
    private bool _IsSkipChecked;
    private bool _IsReplaceChecked;
    private bool _IsMergeChecked;
    private bool _IsChangeChecked;
    private string _ChangeTagName = string.Empty;
    private bool _ApplyToAllTags;
    private string _TagExistInfo = string.Empty;

    #endregion
   
  }
}

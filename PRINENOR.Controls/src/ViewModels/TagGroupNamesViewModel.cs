/*
 * Edits the labels of the four tag groups stored in the TagGroup table. The constructor loads the
 * labels and remembers which position holds the user's default group. Save validates the edited
 * labels, points the user's default at the label in that same position, writes all four back and
 * raises Close.
 */
using System;
using System.Collections.Generic;
using DPI;
using DPI.UI;
using DPI.Localization;
using Microsoft.Practices.Composite.Events;
using DPI.Controls;

namespace PRINENOR.Controls.ViewModels
{
  public class TagGroupNamesViewModel : BaseViewModel
  {
    #region Constructor 
    public event OnClosedDelegate Close;

    public TagGroupNamesViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
      : base(unityContainer, eventAggregator, resourceProvider)
    {
      ReadGroupFromDatabase();
    }

    #endregion

    #region Method
   
    /// <summary>
    /// Expects at least four labels. The default index is the position of UserData.DefaultGroup, or
    /// 0 when that group is not found; with UserData null the index keeps its earlier value, or
    /// becomes 0 on the first load.
    /// </summary>
    public void ReadGroupFromDatabase()
    {
      var tagGroupNames = this.Database.ReadSingleColumnValues("TagGroup", "GroupLabel");
      TagGroup1 = tagGroupNames[0];
      TagGroup2 = tagGroupNames[1];
      TagGroup3 = tagGroupNames[2];
      TagGroup4 = tagGroupNames[3];

      if (UserData != null)
      {
        _DefaultGroupIndex = tagGroupNames.IndexOf(UserData.DefaultGroup);
      }
      if (_DefaultGroupIndex == -1)
      {
        _DefaultGroupIndex = 0;
      }
    }

    public override void Save(Object parameter)
    {
      // Labels are trimmed first, so the checks and the stored values both use the trimmed text.
      TagGroup1 = TagGroup1.Trim();
      TagGroup2 = TagGroup2.Trim();
      TagGroup3 = TagGroup3.Trim();
      TagGroup4 = TagGroup4.Trim();
      if (string.IsNullOrEmpty(TagGroup1) || string.IsNullOrEmpty(TagGroup2) || string.IsNullOrEmpty(TagGroup3) || string.IsNullOrEmpty(TagGroup4))
      {
        VAMessageBox.Show(ResourceProvider, "res_EnterNameForEveryTagGroup", "res_ApplicationTitle", MessageIcon.WarningIcon, true); return;
      }
      if (TagGroup1.Contains("~") || TagGroup2.Contains("~") || TagGroup3.Contains("~") || TagGroup4.Contains("~"))
      {
        VAMessageBox.Show(ResourceProvider, "res_TildeRestrictedMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        return;
      }
      //Check all four are not same - prompt alert to user for the same alert and revert back to the dialog for group across 4 
      List<string> allGroups = new List<string>() { TagGroup1.ToLower() };
      // Each label is compared, ignoring case, with every earlier one; e.g. 'Pumps1' and 'PUMPS1'
      // are rejected as the same.
      if (!allGroups.Contains(TagGroup2.ToLower()))
      {
        allGroups.Add(TagGroup2.ToLower());
        if (!allGroups.Contains(TagGroup3.ToLower()))
        {
          allGroups.Add(TagGroup3.ToLower());
          if (!allGroups.Contains(TagGroup4.ToLower())) { allGroups.Add(TagGroup4.ToLower()); }
          else
          { VAMessageBox.Show(ResourceProvider, "res_GroupNameNotSame", "res_ApplicationTitle", MessageIcon.ErrorIcon, true); return; }
        } else
        { VAMessageBox.Show(ResourceProvider, "res_GroupNameNotSame", "res_ApplicationTitle", MessageIcon.ErrorIcon, true); return; }
      } else
      { VAMessageBox.Show(ResourceProvider, "res_GroupNameNotSame", "res_ApplicationTitle", MessageIcon.ErrorIcon, true); return; }

      List<string> groups = new List<string>() { TagGroup1, TagGroup2, TagGroup3, TagGroup4 };
      // Each label must be 6 to 20 characters long after trimming.
      if (TagGroup1.Length < 6 || TagGroup1.Length > 20 || TagGroup2.Length < 6 || TagGroup2.Length > 20 || TagGroup3.Length < 6 || TagGroup3.Length > 20 || TagGroup4.Length < 6 || TagGroup4.Length > 20)
      {
        VAMessageBox.Show(ResourceProvider, "res_GroupCharactersLimit", "res_ApplicationTitle", MessageIcon.ErrorIcon, true); return;
      }
      // Uses the position found at load, so renaming the default group keeps it as the user's
      // default under its new name.
      UserGroupModelData.UpdateDefaultGroup(UserGroupModel.UserInfo.UserName, groups[_DefaultGroupIndex]);
      this.Database.WriteSingleColumnValues("TagGroup", "GroupLabel", groups);
      CloseView();
    }

    public override void Cancel(Object parameter)
    {
      CloseView();
    }

    public void CloseView()
    {
      if (Close != null)
        Close();
    }

    protected override void Dispose(bool isDisposable)
    {
      //Removing the UI objects
      if (isDisposable)
      {
        // Clearing Close releases the references this object holds to its subscribers.
        Close = null;
      }
      base.Dispose(isDisposable);
    }
    #endregion

    #region Fields
    private int _DefaultGroupIndex = -1;
    #endregion
  }
}

/*
 * Imports tags from a user-chosen .dxp export file into the database. ImportTagData drives the
 * whole flow: GetFilePath picks the file, ReadLinesFromFile and GetTagDataCollection turn its
 * '~'-separated lines into table rows, and GetMasterTagDataCollection groups those rows under
 * their Tag row, giving a positive PrimaryKey to tags whose name is already in the database.
 * UpdateImportItemsData then asks the user how to handle each existing tag through
 * ImportTagViewModel. UpdateTagDataToDatabase applies the chosen operation to each tag. _FilePath
 * is set first and read by the later steps.
 */
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DPI;
using DPI.Localization;
using DPI.UI;
using Microsoft.Win32;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Views;

namespace PRINENOR.Controls.ViewModels
{
  public class ImportTagDataViewModel : BaseViewModel
  {
    #region Constructor
    public ImportTagDataViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) : base(unityContainer, eventAggregator, resourceProvider)
    {

    }
    #endregion

    #region Fields

    /// <summary>
    /// File path of the Import/Export .dxp file 
    /// </summary>
    private string _FilePath = string.Empty;

    #endregion
   
    #region Methods
    /// <summary>
    /// Returns true only when at least one tag needed a write and every write succeeded. The ref
    /// flags say why false came back: fileSelectionSuccess is false when no file was chosen, the
    /// user cancelled, or every tag was skipped. A chosen file with no usable tag rows gives
    /// fileSelectionSuccess true and fileContentValid false. fileContentValid is written only on
    /// that path, so otherwise the caller's value stands.
    /// </summary>
    public bool ImportTagData(ref bool fileSelectionSuccess,ref bool fileContentValid)
    {
      bool retVal = false;
      // Get the file path 
      _FilePath = GetFilePath();
      if (string.IsNullOrEmpty(_FilePath))
      {
        fileSelectionSuccess = false;
        return false;
      }
      // Null or empty means the file could not be read, held no lines, or held no Tag row for
      // other rows to group under.
      List<MasterTagData> masterTagDataCollection = GetMasterTagDataCollection();
      if (masterTagDataCollection == null || masterTagDataCollection.Count <= 0) {
        fileSelectionSuccess = true; 
        fileContentValid = false;
        return false; }
      // Prompts for each tag already in the database; a cancel or a missing view model ends the
      // import before anything is written.
      if (!UpdateImportItemsData(masterTagDataCollection)) { fileSelectionSuccess = false; return false; }
      // Any tag that needs a write (NONE for new tags, REPLACE, MERGE or CHANGE) counts here, so
      // only a file where every tag was skipped reports fileSelectionSuccess = false and writes
      // nothing.
      var revalidatedDBOperations = masterTagDataCollection.Where(MTD => MTD.DBOperation != DBOperation.SKIP).FirstOrDefault();
      if (revalidatedDBOperations != null)
      {
        fileSelectionSuccess = true;
        // Update the Tag collection into Database
        retVal = UpdateTagDataToDatabase(masterTagDataCollection);
      }
      else {
        fileSelectionSuccess = false;
      }
      return retVal;
    }

    /// <summary>
    /// Walks the tags in file order and gives new tags (PrimaryKey not positive) NONE so they are
    /// inserted. For each existing tag an ImportTagDataView is built over an ImportTagViewModel
    /// that starts the tag at SKIP. The choice is read from the shared MasterTagData right after
    /// the view is constructed. ApplyToAllTags without Change copies the current tag's operation
    /// onto it and every later existing tag and stops prompting; with Change checked the loop goes
    /// on and prompts for the next tag.
    /// </summary>
    private bool UpdateImportItemsData(List<MasterTagData> masterTagDataCollection)
    {
      int Index = -1;
      foreach (var masterTagData in masterTagDataCollection)
      {
        Index++;
        if (masterTagData.PrimaryKey > 0)
        {
          ImportTagDataView Itdv = new ImportTagDataView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, masterTagDataCollection, masterTagData, _FilePath);

          ImportTagViewModel Itvm = Itdv.DataContext as ImportTagViewModel;
          if (Itvm == null) { return false; }
          // IsCancelled is set by ImportTagViewModel.Cancel, and the first cancelled tag aborts
          // the whole import, including tags already answered.
          if (masterTagData.IsCancelled) { VAMessageBox.Show(ResourceProvider, "res_ImportCancelled", "res_ApplicationTitle",MessageIcon.WarningIcon, true); return false; }
          //Check whether to apply all 
          if (Itvm.ApplyToAllTags)
          {
            if (!Itvm.IsChangeChecked)
            {
              // Index is already zero or more here, so the copy starts at the current tag.
              UpdatedCollection( Index > 0 ?  Index : 0, masterTagDataCollection, masterTagData);
              //Break the loop since all of following tags has to be updated with the same property 
              break;
            }
          }
        }
        else
        {
          masterTagData.IsCompleted = true;
          masterTagData.DBOperation = DBOperation.NONE;
        }
      }
      return true;
    }
    
    /// <summary>
    /// Updating the collection if the user selects the ApplyTo All Tags in the UI 
    /// </summary>
    /// <param name="index"></param>
    /// <param name="masterTagDataCollection"></param>
    /// <param name="masterTagData"></param>
    private void UpdatedCollection(int index,List<MasterTagData> masterTagDataCollection,MasterTagData masterTagData)
    {
      for (int i = index; i < masterTagDataCollection.Count; i++)
      {
        // Only existing tags take the shared operation; new tags in the range are only marked
        // completed here.
        if (masterTagDataCollection[i].PrimaryKey > 0)
        {
          masterTagDataCollection[i].DBOperation = masterTagData.DBOperation;
          masterTagDataCollection[i].IsTagExist = true;
        }
        masterTagDataCollection[i].IsCompleted = true;
      }
    }

    /// <summary>
    /// Read all the Import data from the file and prepare the collection
    /// </summary>
    /// <returns></returns>
    private List<MasterTagData> GetMasterTagDataCollection()
    {
      var lines = ReadLinesFromFile(_FilePath);
      if (lines != null && lines.Count > 0)
      {
        var tagDatas = GetTagDataCollection(lines);
        if (tagDatas.Count > 0)
          return GetMasterTagDataCollection(tagDatas );
      }
      // Null tells ImportTagData that the file yielded no lines or no parsed rows.
      return null;
    }

    /// <summary>
    /// Each Tag row opens a new entry, looked up by tag name, so PrimaryKey is positive only when
    /// the database already holds that name. Any other row joins the first entry with the same file
    /// TagKey; rows that come before every Tag row, or match none, are dropped. The Tag row is
    /// always first in TagCollection, which InsertTagDataset relies on to get the new key before
    /// inserting child rows.
    /// </summary>
    private List<MasterTagData> GetMasterTagDataCollection(List<ImportTagData> tagDatas)
    {
      var masterTagDatas = new List<MasterTagData>();
      foreach (var tagData in tagDatas)
      {
        if (tagData.TableName == "Tag")
        {
          int tagKey = this.Database.CheckForTag(tagData.TableValue);
          masterTagDatas.Add(new MasterTagData()
          {
            PrimaryKey = tagKey,
            TagKey = tagData.TagKey,
            TableValue = tagData.TableValue,
            DatasetID = GetDatasetID( tagData.TableName, tagData.Values),
            TagCollection = new List<ImportTagData>() { tagData }
          });
        }
        else if (masterTagDatas.Count > 0)
        {
         var masterTagData = masterTagDatas.Where(TD => TD.TagKey.Equals(tagData.TagKey)).FirstOrDefault();
         if (masterTagData != null)
         {
            tagData.DatasetID = GetDatasetID(tagData.TableName, tagData.Values);
            masterTagData.TagCollection.Add(tagData);
          }
        }
      }
      return masterTagDatas;
    }

    /// <summary>
    /// Parse the line into Tables and Values and Set them into object of Collection and return 
    /// </summary>
    /// <param name="lines"></param>
    /// <returns></returns>
    private List<ImportTagData> GetTagDataCollection(List<string> lines)
    {
      List<ImportTagData> tagDatas = new List<ImportTagData>();
      string tableName = string.Empty;
      string tableValue = string.Empty;
      string syncValue = string.Empty;
      List<string> values = new List<string>();

      // The first line is a header; when it splits on spaces into exactly three words, the third
      // is the format version. A header without '~' is then treated as a continuation line and,
      // with no table read yet, ignored.
      string versionInfo = string.Empty;
      if (lines != null && lines.Count > 0 )
      {
        string[] VersionParts = lines[0].Split(' ');
        if (VersionParts.Count() == 3)
          versionInfo = VersionParts[2];
      }

      for (int i = 0; i < lines.Count; i++)
      {
        string line = lines[i];
        // A line with '~' starts a record of table name, table value, a non-empty third field and
        // a fourth field that may run over the following lines without '~'. Those lines are
        // appended to the fourth field with '\n'; e.g. 'Notes~A~1~first' followed by 'second'
        // gives values[3] = 'first\nsecond'.
        var parts = line.Split('~');
        if (parts != null && parts.Count() > 1)
        {
          tableName = parts[0];
          if (string.IsNullOrEmpty(tableName)) { continue; }
          tableValue = parts[1];
          if (string.IsNullOrEmpty(tableValue)) { continue; }
          if (string.IsNullOrEmpty(parts[2])) { continue; }
          syncValue = parts[3];
          values = parts.ToList<string>();
        }
        else
        {
          if (!string.IsNullOrEmpty(tableName) && !string.IsNullOrEmpty(tableValue))
            syncValue = syncValue + "\n" + line;
        }
        if (!string.IsNullOrEmpty(tableName) && !string.IsNullOrEmpty(tableValue))
        {
          // A record is emitted only after its continuation lines are gathered, when the next line
          // starts a new record or when this is the last line.
          if (lines.Count > (i+1))
          {
            var nextLineParts = lines[i+1].Split('~');
            if (nextLineParts != null && nextLineParts.Count() > 1)
            {
              values[3] = syncValue;
              // Version 2.0 rows are reshaped by position. TagStatusMonitorParams drops columns 17
              // and 18, then, if still longer than 158, the two at 156 counted after that removal.
              // Tag gets an empty column inserted at 25.
              if (versionInfo.Equals("2.0"))
              {
                if (tableName.Equals("TagStatusMonitorParams"))
                {
                  if (values.Count() > 19)
                  {
                    values.RemoveRange(17, 2);
                    if (values.Count() > 158)
                      values.RemoveRange(156, 2);
                  }
                }
                else if (tableName.Equals("Tag"))
                {
                  values.Insert(25, "");
                }
              }

              tagDatas.Add(new ImportTagData(values));
              // Cleared so the next record's continuation text does not carry over this one's.
              syncValue = string.Empty;
            }
          }
          else
          {
            values[3] = syncValue;
            tagDatas.Add(new ImportTagData(values));
            syncValue = string.Empty;
          }
        }
      }
      return tagDatas;
    }

    /// <summary>
    /// Returns an empty string when the dialog is cancelled or the chosen name does not end in
    /// .dxp, case ignored; ImportTagData treats that as no file chosen.
    /// </summary>
    private string GetFilePath()
    {
      string filePath = string.Empty;
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.Filter = "Export Files(*.dxp)|*.dxp";
      if (openFileDialog.ShowDialog() == true && !string.IsNullOrEmpty(openFileDialog.FileName))
      {
        if (openFileDialog.FileName.ToLower().EndsWith(".dxp"))
          filePath = openFileDialog.FileName;
      }
      return filePath;
    }
    
    /// <summary>
    /// Keeps every line that is not blank or whitespace-only, untrimmed. A read error is logged and
    /// the lines read until then are returned, so a partly read file still goes on to parsing.
    /// </summary>
    private List<string> ReadLinesFromFile(string filePath)
    {
      List<string> records = new List<string>();
      try
      {
        using (StreamReader reader = new StreamReader(filePath))
        {
          while (reader.Peek() >= 0)
          {
            var line = reader.ReadLine();
            if (!string.IsNullOrEmpty(line.Trim()))
            {
              records.Add(line);
            }
          }
        }
      }
      catch (Exception ex)
      {
        Log.ErrorException("Exception occurred while reading the file ", ex);
      }
      return records;
    }

    /// <summary>
    /// Every tag is processed even after a failure, and each flag stays false once any tag with
    /// that operation fails. An exception stops the loop, yet retVal is then recalculated from
    /// the flags alone. SKIP writes nothing. CHANGE with an empty name is skipped and counted as
    /// success.
    /// </summary>
    private bool UpdateTagDataToDatabase(List<MasterTagData> masterTagDataCollection)
    {
      bool retVal = true; bool replaceSucceeded = true; bool mergeSucceeded = true; bool changeSucceeded = true; bool insertSucceeded = true; 
      try
      {
        foreach (var masterTagData in masterTagDataCollection)
        {
          // Tags are written in file order with no transaction in this method, so writes made
          // before a failure stay in the database.
          switch (masterTagData.DBOperation)
          {
            case DBOperation.REPLACE:
              replaceSucceeded &= ReplaceTagDataset(masterTagData);
              break;
            case  DBOperation.MERGE:
              mergeSucceeded &= MergeTagDataset(masterTagData);
              break;
            case DBOperation.CHANGE:
              if (!string.IsNullOrEmpty(masterTagData.NewTagName))
                changeSucceeded &= ChangedTagDataset(masterTagData);
              break;
            case DBOperation.NONE:
              insertSucceeded &= InsertTagDataset(masterTagData);
              break;
          }
        }
      }
      catch (Exception ex)
      {
        retVal = false;
        DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
      }
      if (replaceSucceeded && mergeSucceeded != false && changeSucceeded != false && insertSucceeded != false) { retVal = true; } else { retVal = false; }
      return retVal;
    }

    /// <summary>
    /// Acts only on a tag already in the database; otherwise it returns true with nothing written.
    /// It deletes the tag's rows by its old key from every listed table, with Tag last, tells
    /// listeners the tag name was deleted, and then inserts the file's rows as a fresh tag with a
    /// new key.
    /// </summary>
    private bool ReplaceTagDataset(MasterTagData masterTagData)
    {
      bool retVal = true;
      try
      {
        if (masterTagData.PrimaryKey>0)
        {
          // Delete the TagData  from all the tables
          List<string> tableNames = new List<string>() { "SchedulerTask", "SchedulerHistory", "Description", "Notes", "TagConfigurationParams", "TagIOParams", "TagProfile", "TagSMTrendParams", "TagStatusConfigParams", "TagStatusMonitorParams", "TagAlarmLogsParams", "TagWarningLogsParams", "Tag"};
          Database.DeleteReferencedTag(masterTagData.PrimaryKey.ToString(), "TagKey", tableNames);
          // Publish the tag deletion
          _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnDeleteTagEvent", ObjectInfo = (masterTagData.TableValue) });
          // A failed insert makes the replace report failure.
          retVal = InsertTagDataset(masterTagData);
        }
      }
      catch (Exception ex)
      {
        retVal = false;
        DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
      }
      return retVal;
    }
    /// <summary>
    /// Writes each child row of an existing tag under the tag's current key, leaving the Tag row
    /// and TagCustomIcon rows untouched. Rows of the dataset tables are matched by their DatasetID
    /// text, plus ParameterType for TagSMTrendParams; other tables are matched by TagKey alone. A
    /// match is updated in place and a miss is inserted. An exception stops the remaining rows and
    /// returns false.
    /// </summary>
    private bool MergeTagDataset(MasterTagData masterTagData)
    {
      bool retVal = true;
      try
      {
        foreach (var tagData in masterTagData.TagCollection)
        {
          if (masterTagData.PrimaryKey > 0)
          {
            // Check if the tables is TagCustomIcon and Tag; Skip the table
            if (tagData.TableName != "TagCustomIcon" && tagData.TableName != "Tag")
            {
              // Moves the row from the file's TagKey to the key of the tag already in the
              // database.
              tagData.Values[0] = tagData.TagKey = masterTagData.PrimaryKey.ToString();
              tagData.DatasetID = GetDatasetID(tagData.TableName, tagData.Values);
              //Check for the non existence tags and add or update in the table
              DataRow dataRow = null;
              if ("TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,TagDiagnosticsTrendParams,Notes,Description".Split(',').Contains(tagData.TableName))
              {
                // DatasetID is matched as text in the 'dd MMM yyyy HH:mm:ss.fff' form, and the
                // same text replaces column 1 so an insert stores it that way.
                var datasetID = string.Format("{0:dd MMM yyyy HH:mm:ss.fff}", tagData.DatasetID);
                string filter = tagData.TableName == "TagSMTrendParams" ? "TagKey = " + tagData.TagKey + " and ParameterType = " + tagData.Values[2] : "TagKey = " + tagData.TagKey;
                dataRow = this.Database.GetRow(tagData.TableName, "DatasetID", datasetID.ToString(), filter);
                tagData.Values[1] = datasetID;
              }
              else {
                dataRow = this.Database.GetRow(tagData.TableName, "TagKey", tagData.TagKey);
              }
              // A row whose first column is DBNull counts as missing.
              if (dataRow == null || dataRow.ItemArray[0] == System.DBNull.Value)
              {
                //Insert the tagData 
                this.Database.InsertTable(tagData.TableName, tagData.Values);
              }
              else
              {
                //Update the tagData 
                int ColumnCount = 0;
                // The stored row keeps its first two columns; each later column is overwritten by
                // the file value at the same position.
                object[] itemArray = dataRow.ItemArray;
                foreach (var columnData in tagData.Values)
                {
                  if (ColumnCount > 1)
                  {
                    itemArray[ColumnCount] = columnData;
                  }
                  ColumnCount++;
                }
                if ("TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,TagDiagnosticsTrendParams,Notes,Description".Split(',').Contains(tagData.TableName))
                {
                  this.Database.UpdateRow(tagData.TableName, "DatasetID", tagData.DatasetID.ToString(), itemArray, tagData.TableName == "TagSMTrendParams" ? "ParameterType = " + tagData.Values[2] : string.Empty);
                }
                else {
                  this.Database.UpdateRow(tagData.TableName, "TagKey", tagData.TagKey, itemArray, "");
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        retVal = false;
        DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
      }
      
      return retVal;
    }
    /// <summary>
    /// CHANGE keeps the existing tag and inserts the file's rows as a separate tag under
    /// NewTagName, which ImportTagViewModel has checked for duplicates.
    /// </summary>
    private bool ChangedTagDataset(MasterTagData masterTagData)
    {
      bool retVal = true;
      try
      {
        retVal = InsertTagDataset(masterTagData, true);
      }
      catch (Exception ex)
      {
        retVal = false;
        DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
      }
      return retVal;
    }
    /// <summary>
    /// Inserts the Tag row first and reads its new key back by name; each following row is
    /// rewritten to that key, and dataset rows to their DatasetID text, before insert. Rows seen
    /// before a Tag row and TagCustomIcon rows are skipped. With isNewName, the Tag row's name
    /// column and TableValue become NewTagName, so the key lookup finds the renamed tag.
    /// </summary>
    private bool InsertTagDataset(MasterTagData masterTagData,bool isNewName=false)
    {
      bool retVal = true;
      try
      {
        int PrimaryKey = -1;
        foreach (var tagData in masterTagData.TagCollection)
        {
          if (tagData.TableName == "Tag" )
          {
            if (isNewName) { tagData.Values[1] = tagData.TableValue = masterTagData.NewTagName;}
            this.Database.InsertTable(tagData.TableName, tagData.Values);
            PrimaryKey = this.Database.GetPrimaryKey(tagData.TableName, "Tag", "TagKey", tagData.TableValue);
            // Update the Navigation
            UpdateToNavigationView("OnAddNewTagEvent", tagData.TableValue);
          }
          else if (PrimaryKey > 0 )
          {
            // Check if the tables is TagCustomIcon and Tag; Skip the table
            if (tagData.TableName != "TagCustomIcon" && tagData.TableName != "Tag")
            {
              tagData.Values[0] = tagData.TagKey = PrimaryKey.ToString();
              if ("TagConfigurationParams,TagIOParams,TagStatusConfigParams,TagSMTrendParams,TagStatusMonitorParams,TagAlarmLogsParams,TagWarningLogsParams,TagProfile,TagDiagnosticsTrendParams,Notes,Description".Split(',').Contains(tagData.TableName))
              {
                tagData.Values[1] = string.Format("{0:dd MMM yyyy HH:mm:ss.fff}", tagData.DatasetID);
              }
              this.Database.InsertTable(tagData.TableName, tagData.Values);
            }
          }
        }
      }
      catch (Exception ex)
      {
        retVal = false;
        DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
      }
      return retVal;
    }
    /// <summary>
    /// Reads the tag back by name to build its tree node, and publishes nothing if the row or the
    /// node is missing. Otherwise listeners get the new node first, then the whole Tag table to
    /// rebuild the tree.
    /// </summary>
    private void UpdateToNavigationView(string eventName, string tag)
    {
      var row = this.Database.GetRow("Tag", "Tag", tag);
      if (row == null) { return; }
      var tagNode = CreateDataBaseNode(row, null);
      if (tagNode != null)
      {
        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = eventName, ObjectNode = tagNode, ObjectInfo = "Tag" });
        var dataTable = this.Database.GetDataTable("Tag");
        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnBuildDBTreeEvent", ObjectNode = dataTable });
      }
    }
    /// <summary>
    /// Tag rows take their dataset time from column 12 and the listed tables from column 1; any
    /// other table gets the current time. Convert.ToDateTime throws on text it cannot parse, which
    /// MergeTagDataset catches and reports as failure.
    /// </summary>
    private DateTime GetDatasetID(string tableName,List<string> values)
    {

      DateTime dateTime = DateTime.Now;
      switch (tableName)
      {
        case "Tag": dateTime = Convert.ToDateTime(values[12]); break;
        case "TagStatusMonitorParams":
        case "TagConfigurationParams":
        case "TagStatusConfigParams":
        case "TagSMTrendParams":
        case "TagAlarmLogsParams":
        case "TagWarningLogsParams":
        case "TagIOParams":
        case "Description":
        case "TagProfile":
        case "TagDiagnosticsTrendParams":
        case "TagGroup":
        case "Notes":dateTime = Convert.ToDateTime(values[1]);break;
      }
      return dateTime;
    }

    #endregion
  }
}

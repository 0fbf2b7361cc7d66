/*
 * Writes backup records through the business and data-access classes against a live database. Each
 * test tags its rows with the current tick count so rows left by earlier runs never match its
 * filters. The first test covers insert, count, paged listing and fetch by RID. The second inserts
 * inside a transaction, rolls it back, and confirms nothing was stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.FX.Core.Model;
using Xunit;
using Business = PRINENOR.FX.Core.Business;
using DataAccess = PRINENOR.FX.Core.DataAccess;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 013's backup records through SQLHelper, Mono's SqlClient and the SQL Server stand-in.
    /// </summary>
    [Trait("db", "1")]
    public class DatabaseBackupTests
    {
        /// <summary>
        /// Builds a complete record whose name and path come from the given name, so each row can
        /// be told apart by name alone.
        /// </summary>
        private static DatabaseBackupInfo NewBackup(string name)
        {
            return new DatabaseBackupInfo
            {
                Backup_Database_Name = "prinenor",
                Backup_Name = name,
                Backup_Path = "/tmp/" + name + ".bak",
                Backup_Length = "1024",
                Backup_Date = DateTime.Now,
                Operator_Code = "0000",
                Operator_Name = "admin"
            };
        }

        [Fact]
        public void AddedBackupsAreListedPagedAndCounted()
        {
            // Called first in every test, before any business or data-access object is used.
            WebContext.Use();
            var backups = new Business.DatabaseBackup();
            string tag = "t" + DateTime.Now.Ticks;
            Assert.True(backups.Add(NewBackup(tag + "a"), out string error));
            Assert.Null(error);
            Assert.True(backups.Add(NewBackup(tag + "b"), out error));

            // The filter is a bare condition without WHERE. The count and list methods take it in
            // that form.
            string filter = "Backup_Name LIKE '" + tag + "%'";
            Assert.Equal(2, backups.GetDataListCnt(filter));
            // Page 1 with a page size of 1, ordered by name descending, returns only the "b"
            // record, because "…b" sorts after "…a".
            List<DatabaseBackupInfo> page = backups.GetList(1, 1, filter, "Backup_Name DESC");
            Assert.Single(page);
            Assert.Equal(tag + "b", page[0].Backup_Name);
            // The RID taken from the listed row fetches the stored record again, which shows the
            // path was written as given.
            DatabaseBackupInfo stored = backups.GetEntity(page[0].RID);
            Assert.Equal("/tmp/" + tag + "b.bak", stored.Backup_Path);
            // A filter that already starts with WHERE makes the generated query invalid, and
            // GetList surfaces this as an Exception.
            Assert.Throws<Exception>(() => backups.GetList(1, 10, "WHERE " + filter, "RID"));
        }

        [Fact]
        public void AnInsertRolledBackLeavesNoRecord()
        {
            WebContext.Use();
            string tag = "r" + DateTime.Now.Ticks;
            // The insert runs on the wrapper's transaction, so the rollback undoes it. The count
            // after the using block then sees no row with that tag.
            using (var tw = new PRINENOR.Utils.TransactionWrapper(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                tw.BeginTrans();
                Assert.True(new DataAccess.DatabaseBackup().Insert(NewBackup(tag), tw.Transaction));
                tw.Rollback();
            }
            Assert.Equal(0, new Business.DatabaseBackup().GetDataListCnt("Backup_Name = '" + tag + "'"));
        }
    }
}

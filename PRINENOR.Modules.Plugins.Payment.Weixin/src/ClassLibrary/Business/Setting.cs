/*
 * Saves the merchant payment settings as one transaction and reads them back, working through the
 * data-access class DataAccess.Setting. Update opens a ReadCommitted transaction on the shared
 * connection string and runs the four table updates inside it. The changes are kept only when each
 * update touches at least one row. Any failure below comes out as an Exception whose message is
 * prefixed with CODE_PATH and the method name, so one message shows the call chain.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.DataAccess;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Business
{
    /// <summary>
    /// 商家设置
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// Prefix for rethrown messages. For example, a failing base-table update reads
        /// "Core.Setting.Setting.Update(...):DAL.Setting.Setting.Update(...):" followed by the SQL
        /// error text.
        /// </summary>
        private const string CODE_PATH = "Core.Setting.";

        private DataAccess.Setting settingObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Setting()
        {
            settingObj = new DataAccess.Setting();
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(SettingInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is only ever set to null here; a failure shows up as a false return or as
            // an exception.
            errorMsg = null;
            try
            {
                using (TransactionWrapper tranWrapper = new TransactionWrapper(Config.DBConfig.ConnectionString, System.Data.IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        tranWrapper.BeginTrans();

                        //更新基础参数
                        bool update = settingObj.Update(entity, tranWrapper.Transaction);                       
                        //更新JSSDK参数
                        bool update_JSSDK = settingObj.Update_JSSDK(entity, tranWrapper.Transaction);
                        //更新MICROPAY参数
                        bool update_MICROPAY = settingObj.Update_MICROPAY(entity, tranWrapper.Transaction);
                        //更新NATIVE参数
                        bool update_NATIVE = settingObj.Update_NATIVE(entity, tranWrapper.Transaction);
                        
                        // All four updates run before this check, so a false from the base update
                        // does not stop the other three. If any table had no row to update, for
                        // example an empty JSAPI table, all four changes are rolled back and false
                        // is returned.
                        if (update && update_JSSDK && update_MICROPAY && update_NATIVE)
                        {
                            tranWrapper.Complete();
                            return true;
                        }
                        else
                        {
                            tranWrapper.Rollback();
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        // Rolls back before rethrowing, so no partial update is kept; the outer
                        // catch then puts CODE_PATH in front of the message.
                        tranWrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        tranWrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"Setting.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到实体
        /// </summary>
        /// <returns></returns>
        public SettingInfo GetEntity()
        {
            try
            {
                return settingObj.GetEntity();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + @"Setting.GetEntity(...):" + ex.Message);
            }
        }
    }//Class_End
}

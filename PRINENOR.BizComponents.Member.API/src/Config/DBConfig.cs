/*
 * Exposes the database connection string and the name prefixes for tables, views, functions and
 * stored procedures as static read-only properties. The connection string comes from the core
 * framework's DBConfig, and all four prefixes return the same fixed literal.
 */
using PRINENOR.FX.Core;

namespace PRINENOR.BizComponents.Member.API.Config
{
   /// <summary>
   /// 数据库配置
   /// </summary>
   public class DBConfig
   {
      private static string _ConnectionString = null;
      public static string ConnectionString
      {
         get
         {
            // Reads the core framework's value on each access rather than keeping a copy here.
            return PRINENOR.FX.Core.Config.DBConfig.ConnectionString;
         }
      }
      /// <summary>
      /// 表
      /// </summary>
      public static string Tb_Prefix
      {
         get
         {
            // Each prefix is its own literal, so changing one leaves the others unchanged.
            return "va_";
         }
      }
      /// <summary>
      /// 视图
      /// </summary>
      public static string View_Prefix
      {
         get
         {
            return "va_";
         }
      }
      /// <summary>
      /// 函数
      /// </summary>
      public static string Function_Prefix
      {
         get
         {
            return "va_";
         }
      }
      /// <summary>
      /// 存储过程
      /// </summary>
      public static string Sp_Prefix
      {
         get
         {
            return "va_";
         }
      }
   }
}

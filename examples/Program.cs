/*
 * Runs the common module once from the command line. It points the shared connection string at a
 * database and builds a user from the first argument. It then prints the setting, date, post and
 * dictionary lookups, does a barcode lookup on a connection of its own, and uploads an image file
 * and makes a thumbnail from the same bytes.
 */
using System;
using System.Data;
using System.IO;
using Brisalin.IBOSS.PRD.Basics.BaseResources.Constant;
using Brisalin.IBOSS.PRD.Basics.DataAccess;
using Brisalin.IBOSS.PRD.Service.DataModels;
using Brisalin.IBOSS.PRD.WCF.DataModels;
using Logic = Brisalin.IBOSS.PRD.Service.CommonModuleLogic.CommonModuleLogic;

namespace Brisalin.IBOSS.PRD.Example
{
    /// <summary>
    /// 公共模块示例：按命令行参数调用公共模块，打印其结果
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 参数：账户ID 设定编码 字典类型 条码 图片文件
        /// </summary>
        public static void Main(string[] args)
        {
            // This is set first because the lookups read DataManager.ConnectionString; the
            // IBOSS_DB environment variable overrides the local default.
            DataManager.ConnectionString = Environment.GetEnvironmentVariable("IBOSS_DB")
                ?? "Host=localhost;Username=iboss;Password=iboss;Database=iboss";
            // A missing or non-numeric argument throws here or where it is first read.
            SUserInfo user = new SUserInfo { AccountID = int.Parse(args[0]) };

            Print("Setting", Logic.GetSysSettingBySettingType(args[1], user).Tables[0]);
            Console.WriteLine("AccountDate: " + Logic.GetAccountDate(user).ToString("yyyy-MM-dd"));
            Console.WriteLine("SystemDate: " + Logic.GetSystemDate(SystemDateType.SystemDateTime, user).ToString("yyyy-MM-dd HH:mm:ss"));
            Print("Post", Logic.GetMSTPostInfo(user).Tables[0]);
            Print("Dictionary", Logic.GetDataDictionaryByType(user, args[2]));

            // The barcode lookup takes an already open connection, so this one is opened before
            // the call and closed after it.
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            conn.Open();
            Console.WriteLine("Barcode: " + Logic.GetBarcode(conn, args[3], user));
            conn.Close();

            byte[] image = File.ReadAllBytes(args[4]);
            Console.WriteLine("Image: " + Logic.UpLoadImg("Example", DateTime.Now, image));
            Console.WriteLine("Thumbnail: " + Logic.ConvertThumbnail("Example", DateTime.Now, image));
        }

        private static void Print(string title, DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                // ItemArray gives the row's values in column order, so each row prints as one
                // comma-separated line.
                Console.WriteLine(title + ": " + string.Join(", ", row.ItemArray));
            }
        }
    }
}

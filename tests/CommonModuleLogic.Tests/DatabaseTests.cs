/*
 * Checks the database lookups of the common module against a live database. Each test first
 * inserts its own rows through a raw Npgsql command, keyed by an account ID that no other test
 * inserts under, and builds the user from that same ID. Rows under that ID plus 1000, or IDs with
 * no rows at all, play the part of other accounts, which keeps each test's rows apart from the
 * others'. The static constructor sets the shared connection string before any test reaches the
 * module.
 */
using System;
using System.Data;
using System.Linq;
using Brisalin.IBOSS.PRD.Basics.BaseResources.Constant;
using Brisalin.IBOSS.PRD.Basics.DataAccess;
using Brisalin.IBOSS.PRD.Service.DataModels;
using Brisalin.IBOSS.PRD.WCF.DataModels;
using Npgsql;
using Xunit;
using Logic = Brisalin.IBOSS.PRD.Service.CommonModuleLogic.CommonModuleLogic;

namespace Brisalin.IBOSS.PRD.Service.CommonModuleLogic.Tests
{
    /// <summary>
    /// 数据库相关功能的测试，每个测试用自己的账户插入数据
    /// </summary>
    public class DatabaseTests
    {
        static DatabaseTests()
        {
            DataManager.ConnectionString = Environment.GetEnvironmentVariable("IBOSS_DB")
                ?? "Host=localhost;Username=iboss;Password=iboss;Database=iboss";
        }

        private static SUserInfo Insert(int accountID, string sql)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(DataManager.ConnectionString))
            {
                conn.Open();
                // Each @a is replaced by the account ID as text, so '@a + 1000' becomes '101 +
                // 1000', which the database evaluates to 1101.
                new NpgsqlCommand(sql.Replace("@a", accountID.ToString()), conn).ExecuteNonQuery();
            }
            return new SUserInfo { AccountID = accountID };
        }

        private static void AssertSystemDateTimeError(Action action)
        {
            // xUnit's Assert.Throws requires exactly the type Exception, not a subclass, and the
            // message must also match.
            Assert.Equal("SystemDateTimeError", Assert.Throws<Exception>(action).Message);
        }

        /// <summary>
        /// 设定：只返回本账户该编码的行
        /// </summary>
        [Fact]
        public void GetSysSettingBySettingType_ReturnsAccountRows()
        {
            // The three rows are the match under 101, the same code under 1101, and another code
            // under 101; only the first may come back.
            SUserInfo user = Insert(101, "insert into TP_MST_SYSTEMSETTING values (@a, 'S1', 'mine'), (@a + 1000, 'S1', 'other'), (@a, 'S2', 'x')");
            DataTable table = Logic.GetSysSettingBySettingType("S1", user).Tables[0];
            // Assert.Single fails unless exactly one row is returned, which is how rows of the
            // other account or the other code are ruled out.
            Assert.Equal("mine", Assert.Single(table.Rows.Cast<DataRow>())["SettingValue"]);
        }

        /// <summary>
        /// 账户日期：连接与事务上都取系统日期时间的日期部分，没有时报错
        /// </summary>
        [Fact]
        public void GetAccountDate_ReturnsDatePart()
        {
            // Type 1 holds a date with a time and type 2 a different date, so the expected
            // 2026-03-04 shows the value comes from the type 1 row with its time dropped.
            SUserInfo user = Insert(102, "insert into TP_MST_SystemDate values (@a, 1, '2026-03-04 10:20:30'), (@a, 2, '2025-01-01')");
            Assert.Equal(new DateTime(2026, 3, 4), Logic.GetAccountDate(user));
            // The factory returns a transaction whose connection is already open, and the lookup
            // through it must give the same date.
            IDBTransaction tran = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            Assert.Equal(new DateTime(2026, 3, 4), Logic.GetAccountDate(tran, user));
            // Account 1102 has no rows, so the lookup inside the transaction must throw.
            AssertSystemDateTimeError(() => Logic.GetAccountDate(tran, new SUserInfo { AccountID = 1102 }));
            // Rollback closes the transaction's connection; the last check then goes through the
            // user-only overload.
            tran.Rollback();
            AssertSystemDateTimeError(() => Logic.GetAccountDate(new SUserInfo { AccountID = 1102 }));
        }

        /// <summary>
        /// 系统日期：取该类型的行，其他类型没有时取系统日期时间，都没有时报错
        /// </summary>
        [Fact]
        public void GetSystemDate_FallsBackToSystemDateTime()
        {
            SUserInfo user = Insert(103, "insert into TP_MST_SystemDate values (@a, 1, '2026-03-04 10:20:30'), (@a, 2, '2025-01-01')");
            Assert.Equal(new DateTime(2026, 3, 4, 10, 20, 30), Logic.GetSystemDate(SystemDateType.SystemDateTime, user));
            // Type 2 has its own row, so its date is returned instead of the type 1 value.
            Assert.Equal(new DateTime(2025, 1, 1), Logic.GetSystemDate((SystemDateType)2, user));
            // Type 3 has no row and falls back to the type 1 value, time included.
            Assert.Equal(new DateTime(2026, 3, 4, 10, 20, 30), Logic.GetSystemDate((SystemDateType)3, user));
            // Account 1103 has only a type 2 row, so both type 1 and the type 3 fallback must
            // throw. Account 2103 has no rows at all, so even type 2 throws.
            SUserInfo other = Insert(1103, "insert into TP_MST_SystemDate values (@a, 2, '2025-01-01')");
            AssertSystemDateTimeError(() => Logic.GetSystemDate(SystemDateType.SystemDateTime, other));
            AssertSystemDateTimeError(() => Logic.GetSystemDate((SystemDateType)3, other));
            AssertSystemDateTimeError(() => Logic.GetSystemDate((SystemDateType)2, new SUserInfo { AccountID = 2103 }));
        }

        /// <summary>
        /// 岗位：只返回有效的岗位
        /// </summary>
        [Fact]
        public void GetMSTPostInfo_ReturnsActivePosts()
        {
            // Post 1041 is inserted with 1 in the last column and 1042 with 0; only P1 is expected
            // back.
            SUserInfo user = Insert(104, "insert into TP_MST_Post values (1041, @a, 'P1', '岗位一', null, 1), (1042, @a, 'P2', '岗位二', null, 0)");
            DataTable table = Logic.GetMSTPostInfo(user).Tables[0];
            Assert.Equal("P1", Assert.Single(table.Rows.Cast<DataRow>())["PostCode"]);
        }

        /// <summary>
        /// 数据字典：本账户该类型的有效行，按ID排序
        /// </summary>
        [Fact]
        public void GetDataDictionaryByType_ReturnsActiveRowsInOrder()
        {
            // The IDs go in out of order, with 1053 before 1051, so the expected a, c shows
            // sorting by ID. The row flagged 0, the type U row and the row under account 1105 must
            // all be left out.
            SUserInfo user = Insert(105, "insert into TP_MST_DataDictionary values (1053, @a, 'T', 'c', 1), (1051, @a, 'T', 'a', 1), "
                + "(1052, @a, 'T', 'off', 0), (1054, @a, 'U', 'u', 1), (1055, @a + 1000, 'T', 'other', 1)");
            DataTable table = Logic.GetDataDictionaryByType(user, "T");
            // Assert.Equal compares the two sequences element by element, so order matters.
            Assert.Equal(new object[] { "a", "c" }, table.Rows.Cast<DataRow>().Select(row => row["DictionaryValue"]));
        }

        /// <summary>
        /// 条形码：按条码或标签码查找，其他账户的为空
        /// </summary>
        [Fact]
        public void GetBarcode_FindsByBarcodeOrLabel()
        {
            SUserInfo user = Insert(106, "insert into TP_MST_BarCode values (@a, 'B106', 'L106')");
            IDBConnection conn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            conn.Open();
            Assert.Equal("B106", Logic.GetBarcode(conn, "B106", user));
            // The label also finds the row, and the barcode is what comes back.
            Assert.Equal("B106", Logic.GetBarcode(conn, "L106", user));
            // Another account gets an empty string, not null.
            Assert.Equal("", Logic.GetBarcode(conn, "L106", new SUserInfo { AccountID = 1106 }));
            conn.Close();
            // The same lookup also runs on a transaction, and Commit then closes its connection.
            IDBTransaction tran = ClsDbFactory.CreateDBTransaction(DataBaseType.Oracle, DataManager.ConnectionString);
            Assert.Equal("B106", Logic.GetBarcode(tran, "L106", user));
            tran.Commit();
        }
    }
}

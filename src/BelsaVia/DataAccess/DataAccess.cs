using System.Data;

namespace Brisalin.IBOSS.PRD.Basics.DataAccess
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DataBaseType
    {
        /// <summary>
        /// Oracle数据库
        /// </summary>
        Oracle
    }

    /// <summary>
    /// 数据库连接
    /// </summary>
    public interface IDBConnection
    {
        /// <summary>
        /// 连接状态
        /// </summary>
        ConnectionState ConnState { get; }

        /// <summary>
        /// 打开连接
        /// </summary>
        void Open();

        /// <summary>
        /// 关闭连接
        /// </summary>
        void Close();

        /// <summary>
        /// 执行查询，返回数据集
        /// </summary>
        DataSet GetSqlResultToDs(string strSql, IDataParameter[] parameters);

        /// <summary>
        /// 执行查询，返回数据表（连接未打开时自行打开并关闭）
        /// </summary>
        DataTable GetSqlResultToDt(string strSql, IDataParameter[] parameters);

        /// <summary>
        /// 执行查询，返回第一行第一列
        /// </summary>
        object GetSqlResultToObj(string strSql, IDataParameter[] parameters);

        /// <summary>
        /// 执行查询，返回第一行第一列的字符串，NULL时为空字符串
        /// </summary>
        string GetSqlResultToStr(string strSql, IDataParameter[] parameters);

        /// <summary>
        /// 执行存储过程，返回数据集
        /// </summary>
        DataSet ExecStoredProcedure(string procedureName, IDataParameter[] parameters);
    }

    /// <summary>
    /// 数据库事务
    /// </summary>
    public interface IDBTransaction
    {
        /// <summary>
        /// 在事务中执行查询，返回第一行第一列
        /// </summary>
        object GetSqlResultToObj(string strSql, IDataParameter[] parameters);

        /// <summary>
        /// 在事务中执行查询，返回第一行第一列的字符串，NULL时为空字符串
        /// </summary>
        string GetSqlResultToStr(string strSql, IDataParameter[] parameters);

        /// <summary>
        /// 提交事务并关闭连接
        /// </summary>
        void Commit();

        /// <summary>
        /// 回滚事务并关闭连接
        /// </summary>
        void Rollback();
    }

    /// <summary>
    /// 数据库访问工厂
    /// </summary>
    public static class ClsDbFactory
    {
        /// <summary>
        /// 创建数据库连接（未打开）
        /// </summary>
        /// <param name="dataBaseType">数据库类型</param>
        /// <param name="connectionString">连接字符串</param>
        /// <returns>数据库连接</returns>
        public static IDBConnection CreateDBConnection(DataBaseType dataBaseType, string connectionString)
        {
            // Returns a new, unopened connection on every call; the caller opens it and is
            // responsible for closing it.
            return new OracleDBAccess(connectionString);
        }

        /// <summary>
        /// 创建数据库事务（连接已打开，事务已开始）
        /// </summary>
        /// <param name="dataBaseType">数据库类型</param>
        /// <param name="connectionString">连接字符串</param>
        /// <returns>数据库事务</returns>
        public static IDBTransaction CreateDBTransaction(DataBaseType dataBaseType, string connectionString)
        {
            // The connection is opened and the transaction begun before returning, so the caller
            // must finish with Commit or Rollback, which also close the connection.
            OracleDBAccess oracleDBAccess = new OracleDBAccess(connectionString);
            // If opening or beginning fails, the exception propagates and no transaction is
            // returned.
            oracleDBAccess.BeginTransaction();
            // The same object also implements IDBConnection, but callers receive only the
            // transaction view.
            return oracleDBAccess;
        }
    }
}

/*
 * Implements both the connection and the transaction interfaces over one OracleConnection, so the
 * factory can hand out the same object either as a plain connection or, after BeginTransaction, as
 * a transaction. Every query goes through CreateCommand, which binds the command to the connection
 * and to the current transaction, if there is one, and adds the caller's parameters. Commit and
 * Rollback also close the connection, so a transaction object serves a single unit of work.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;

namespace Brisalin.IBOSS.PRD.Basics.DataAccess
{
    /// <summary>
    /// Oracle数据库连接与事务
    /// </summary>
    internal class OracleDBAccess : IDBConnection, IDBTransaction
    {
        private readonly OracleConnection oracleConn;
        /// <summary>
        /// This is null until BeginTransaction; once it is set, every later command joins this
        /// transaction.
        /// </summary>
        private OracleTransaction oracleTran;

        /// <summary>
        /// 以连接字符串创建（连接未打开）
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        public OracleDBAccess(string connectionString)
        {
            oracleConn = new OracleConnection(connectionString);
        }

        /// <summary>
        /// 连接状态
        /// </summary>
        public ConnectionState ConnState
        {
            get { return oracleConn.State; }
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        public void Open()
        {
            oracleConn.Open();
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            oracleConn.Close();
        }

        /// <summary>
        /// 打开连接并开始事务
        /// </summary>
        internal void BeginTransaction()
        {
            oracleConn.Open();
            // Open has to come first, because a transaction can only start on an open connection.
            oracleTran = oracleConn.BeginTransaction();
        }

        /// <summary>
        /// 提交事务并关闭连接
        /// </summary>
        public void Commit()
        {
            oracleTran.Commit();
            // The connection is closed right after the commit, so any scalar query on this object
            // afterwards finds it closed.
            oracleConn.Close();
        }

        /// <summary>
        /// 回滚事务并关闭连接
        /// </summary>
        public void Rollback()
        {
            oracleTran.Rollback();
            oracleConn.Close();
        }

        /// <summary>
        /// 执行查询，返回数据集
        /// </summary>
        public DataSet GetSqlResultToDs(string strSql, IDataParameter[] parameters)
        {
            DataSet rsData = new DataSet();
            // The data adapter opens a closed connection for the fill and closes it again, and it
            // leaves an open one open, so this works with or without Open.
            new OracleDataAdapter(CreateCommand(strSql, parameters)).Fill(rsData);
            return rsData;
        }

        /// <summary>
        /// 执行查询，返回数据表（连接未打开时自行打开并关闭）
        /// </summary>
        public DataTable GetSqlResultToDt(string strSql, IDataParameter[] parameters)
        {
            DataTable dtData = new DataTable();
            new OracleDataAdapter(CreateCommand(strSql, parameters)).Fill(dtData);
            return dtData;
        }

        /// <summary>
        /// 执行查询，返回第一行第一列
        /// </summary>
        public object GetSqlResultToObj(string strSql, IDataParameter[] parameters)
        {
            // ExecuteScalar does not open the connection, so the caller must have opened it or be
            // in a transaction. It returns null when there are no rows and DBNull for a null
            // value.
            return CreateCommand(strSql, parameters).ExecuteScalar();
        }

        /// <summary>
        /// 执行查询，返回第一行第一列的字符串，NULL时为空字符串
        /// </summary>
        public string GetSqlResultToStr(string strSql, IDataParameter[] parameters)
        {
            // Convert.ToString turns both null and DBNull into an empty string, so "no row" and
            // "null value" look the same to callers.
            return Convert.ToString(GetSqlResultToObj(strSql, parameters));
        }

        /// <summary>
        /// 执行存储过程，返回数据集
        /// </summary>
        public DataSet ExecStoredProcedure(string procedureName, IDataParameter[] parameters)
        {
            OracleCommand oracleCmd = CreateCommand(procedureName, parameters);
            // This is set after CreateCommand so that the name runs as a procedure rather than as
            // SQL text.
            oracleCmd.CommandType = CommandType.StoredProcedure;
            DataSet rsData = new DataSet();
            new OracleDataAdapter(oracleCmd).Fill(rsData);
            return rsData;
        }

        private OracleCommand CreateCommand(string strSql, IDataParameter[] parameters)
        {
            OracleCommand oracleCmd = new OracleCommand(strSql, oracleConn);
            // When no transaction was begun this assigns null, which leaves the command outside
            // any transaction.
            oracleCmd.Transaction = oracleTran;
            // A null parameters array throws here, so callers without parameters pass an empty
            // array.
            foreach (IDataParameter parameter in parameters)
            {
                oracleCmd.Parameters.Add(parameter);
            }
            return oracleCmd;
        }
    }
}

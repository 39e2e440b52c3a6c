// 替代品：Oracle ODP.NET（Oracle.DataAccess.dll）在此无法获得，也没有 Oracle 服务器。
// 本程序集以 ODP.NET 的类型名，经 Npgsql 把每条语句交给代替 Oracle 的 PostgreSQL，
// 只含公共模块与数据访问层调用到的成员。
using System.Data;
using Npgsql;
using NpgsqlTypes;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// 参数的数据库类型
    /// </summary>
    public enum OracleDbType
    {
        /// <summary>
        /// 整数
        /// </summary>
        Int32,

        /// <summary>
        /// 字符串
        /// </summary>
        Varchar2,

        /// <summary>
        /// 游标
        /// </summary>
        RefCursor
    }

    /// <summary>
    /// 命令参数，由 NpgsqlParameter 完成绑定
    /// </summary>
    public class OracleParameter : NpgsqlParameter
    {
        private static readonly NpgsqlDbType[] npgsqlDbTypes = { NpgsqlDbType.Integer, NpgsqlDbType.Varchar, NpgsqlDbType.Refcursor };

        /// <summary>
        /// 以名称与值创建参数
        /// </summary>
        public OracleParameter(string parameterName, object value)
            : base(parameterName, value)
        {
        }

        /// <summary>
        /// 以名称与类型创建参数
        /// </summary>
        public OracleParameter(string parameterName, OracleDbType type)
            : base(parameterName, npgsqlDbTypes[(int)type])
        {
        }

        /// <summary>
        /// 以名称、类型、值与方向创建参数
        /// </summary>
        public OracleParameter(string parameterName, OracleDbType type, object value, ParameterDirection direction)
            : this(parameterName, type)
        {
            Value = value;
            Direction = direction;
        }
    }

    /// <summary>
    /// 数据库连接
    /// </summary>
    public class OracleConnection
    {
        internal readonly NpgsqlConnection NpgsqlConnection;

        /// <summary>
        /// 以连接字符串创建连接
        /// </summary>
        public OracleConnection(string connectionString)
        {
            NpgsqlConnection = new NpgsqlConnection(connectionString);
        }

        /// <summary>
        /// 连接状态
        /// </summary>
        public ConnectionState State
        {
            get { return NpgsqlConnection.State; }
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        public void Open()
        {
            NpgsqlConnection.Open();
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            NpgsqlConnection.Close();
        }

        /// <summary>
        /// 开始事务
        /// </summary>
        public OracleTransaction BeginTransaction()
        {
            return new OracleTransaction(NpgsqlConnection.BeginTransaction());
        }
    }

    /// <summary>
    /// 数据库事务
    /// </summary>
    public class OracleTransaction
    {
        internal readonly NpgsqlTransaction NpgsqlTransaction;

        internal OracleTransaction(NpgsqlTransaction npgsqlTransaction)
        {
            NpgsqlTransaction = npgsqlTransaction;
        }

        /// <summary>
        /// 提交事务
        /// </summary>
        public void Commit()
        {
            NpgsqlTransaction.Commit();
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        public void Rollback()
        {
            NpgsqlTransaction.Rollback();
        }
    }

    /// <summary>
    /// 数据库命令
    /// </summary>
    public class OracleCommand
    {
        internal readonly NpgsqlCommand NpgsqlCommand;

        /// <summary>
        /// 以语句与连接创建命令
        /// </summary>
        public OracleCommand(string commandText, OracleConnection connection)
        {
            NpgsqlCommand = new NpgsqlCommand(commandText, connection.NpgsqlConnection);
        }

        /// <summary>
        /// 命令所在事务
        /// </summary>
        public OracleTransaction Transaction
        {
            set { NpgsqlCommand.Transaction = value == null ? null : value.NpgsqlTransaction; }
        }

        /// <summary>
        /// 命令类型
        /// </summary>
        public CommandType CommandType
        {
            set { NpgsqlCommand.CommandType = value; }
        }

        /// <summary>
        /// 命令参数
        /// </summary>
        public NpgsqlParameterCollection Parameters
        {
            get { return NpgsqlCommand.Parameters; }
        }

        /// <summary>
        /// 执行命令，返回第一行第一列
        /// </summary>
        public object ExecuteScalar()
        {
            return NpgsqlCommand.ExecuteScalar();
        }
    }

    /// <summary>
    /// 数据适配器
    /// </summary>
    public class OracleDataAdapter
    {
        private readonly NpgsqlDataAdapter npgsqlDataAdapter;

        /// <summary>
        /// 以查询命令创建适配器
        /// </summary>
        public OracleDataAdapter(OracleCommand selectCommand)
        {
            npgsqlDataAdapter = new NpgsqlDataAdapter(selectCommand.NpgsqlCommand);
        }

        /// <summary>
        /// 填充数据集（连接未打开时自行打开并关闭）
        /// </summary>
        public int Fill(DataSet dataSet)
        {
            return npgsqlDataAdapter.Fill(dataSet);
        }

        /// <summary>
        /// 填充数据表（连接未打开时自行打开并关闭）
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            return npgsqlDataAdapter.Fill(dataTable);
        }
    }
}

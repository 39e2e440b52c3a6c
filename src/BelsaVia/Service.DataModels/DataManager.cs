namespace Brisalin.IBOSS.PRD.Service.DataModels
{
    /// <summary>
    /// 数据管理
    /// </summary>
    public static class DataManager
    {
        /// <summary>
        /// 数据库连接字符串，由宿主程序设定
        /// </summary>
        public static string ConnectionString { get; set; }
    }
}

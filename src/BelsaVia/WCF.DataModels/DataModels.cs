namespace Brisalin.IBOSS.PRD.WCF.DataModels
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class SUserInfo
    {
        /// <summary>
        /// 账户ID
        /// </summary>
        public int AccountID { get; set; }
    }

    /// <summary>
    /// 模板文件
    /// </summary>
    public class TempletFileEntity
    {
        /// <summary>
        /// 模板文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 模板文件内容
        /// </summary>
        public byte[] FileContent { get; set; }
    }
}

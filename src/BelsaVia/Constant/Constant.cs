namespace Brisalin.IBOSS.PRD.Basics.BaseResources.Constant
{
    /// <summary>
    /// 系统常量
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// 模板文件目录
        /// </summary>
        public const string SYSTEM_TEMPLET_FILE_PATH = "/TempletFile";

        /// <summary>
        /// 图片目录
        /// </summary>
        public const string SYSTEM_IMAGE_PATH = "/Images";

        /// <summary>
        /// 图片格式
        /// </summary>
        public const string SYSTEM_IMAGE_FORMAT = ".jpg";
    }

    /// <summary>
    /// 系统日期类型
    /// </summary>
    public enum SystemDateType
    {
        /// <summary>
        /// 系统日期时间
        /// </summary>
        SystemDateTime = 1
    }
}

/*
 * Static helpers for a service layer that read per-account data from Oracle (settings, account
 * date, system dates, posts, dictionary entries, barcodes) and that store and read files under the
 * application base directory (templates, images, thumbnails, uploads, downloads). Most database
 * methods create their own connection from DataManager.ConnectionString and close it in catch or
 * finally. The overloads taking an IDBConnection or IDBTransaction run on the caller's connection
 * and leave its state alone. File methods join the base directory with a relative path and check
 * the result with IsUnderDirectory before reading, moving or converting it. Thumbnail paths decode
 * bytes or a file, pass the image through ConvertThumbnail(Image), then save it with UpLoadImg,
 * which returns a relative path.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Data;
using System.Runtime.CompilerServices;
using Brisalin.IBOSS.PRD.Basics.DataAccess;
using Brisalin.IBOSS.PRD.Basics.BaseResources.Constant;
using Brisalin.IBOSS.PRD.Service.DataModels;
using Brisalin.IBOSS.PRD.WCF.DataModels;
using Oracle.DataAccess.Client;


namespace Brisalin.IBOSS.PRD.Service.CommonModuleLogic
{
    /// <summary>
    /// 公共模块数据访问
    /// </summary>
    public static class CommonModuleLogic
    {
        /// <summary>
        /// 取Setting数据接口
        /// </summary>
        /// <param name="pSettingType">设定编码</param>
        /// <param name="sUserInfo">用户信息</param>
        /// <returns>设定数据</returns>
        public static DataSet GetSysSettingBySettingType(string pSettingType, SUserInfo sUserInfo)
        {
            // The connection belongs to this call. It is closed in the try on success and again in
            // catch/finally otherwise, and the ConnState check keeps a second Close from running
            // on an already closed connection.
            IDBConnection oracleConn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                // Rows are filtered by both the setting code and the caller's account, so one code
                // can hold different values per account; every column is returned.
                string strSql = @"Select * From TP_MST_SYSTEMSETTING Where SettingCode = :settingType And accountid = :accountId";
                OracleParameter[] parameter ={new OracleParameter(":settingType", pSettingType),
                                                            new OracleParameter(":accountId", sUserInfo.AccountID)};
                oracleConn.Open();
                // No row-count check is made, so an unknown setting code yields a DataSet whose
                // table has zero rows and the caller must handle that.
                DataSet rsData = oracleConn.GetSqlResultToDs(strSql, parameter);
                oracleConn.Close();
                return rsData;
            }
            catch (Exception ex)
            {
                if (oracleConn.ConnState == ConnectionState.Open) { oracleConn.Close(); }
                throw ex;
            }
            finally
            {
                if (oracleConn.ConnState == ConnectionState.Open) { oracleConn.Close(); }
            }
        }

        /// <summary>
        /// 获取账户日期
        /// </summary>
        /// <returns>账户日期</returns>
        public static DateTime GetAccountDate(SUserInfo sUserInfo)
        {
            IDBConnection oracleConn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                // The date comes from the database function evaluated once against DUAL, not from
                // the application server's clock.
                string strSql = @"select FUN_CMN_GetAccountDate(:accountId) From DUAL";
                OracleParameter[] parameter ={new OracleParameter(":accountId", sUserInfo.AccountID)};
                oracleConn.Open();
                object obj = oracleConn.GetSqlResultToObj(strSql, parameter);

                // A null or DBNull result raises "SystemDateTimeError"; the finally block still
                // closes the connection.
                if (obj == null || obj == System.DBNull.Value)
                {
                    throw new Exception("SystemDateTimeError");
                }

                oracleConn.Close();

                DateTime dAccountDate = System.Convert.ToDateTime(obj);

                return dAccountDate;
            }
            catch (Exception ex)
            {
                if (oracleConn.ConnState == ConnectionState.Open) { oracleConn.Close(); }
                throw ex;
            }
            finally
            {
                if (oracleConn.ConnState == ConnectionState.Open) { oracleConn.Close(); }
            }
        }

        /// <summary>
        /// 获取账户日期
        /// </summary>
        /// <returns>账户日期</returns>
        public static DateTime GetAccountDate(IDBTransaction oracleTrConn, SUserInfo sUserInfo)
        {
            // Runs on the caller's transaction, so nothing is opened or closed here and the query
            // sees that transaction's view of the data.
            try
            {
                string strSql = @"select FUN_CMN_GetAccountDate(:accountId) From DUAL";
                OracleParameter[] parameter ={new OracleParameter(":accountId", sUserInfo.AccountID)};

                object obj = oracleTrConn.GetSqlResultToObj(strSql, parameter);

                if (obj == null || obj == System.DBNull.Value)
                {
                    throw new Exception("SystemDateTimeError");
                }

                DateTime dAccountDate = System.Convert.ToDateTime(obj);

                return dAccountDate;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取系统日期
        /// </summary>
        /// <param name="systemDateType">系统日期类型</param>
        /// <param name="sUserInfo">用户信息</param>
        /// <returns>系统日期</returns>
        public static DateTime GetSystemDate(SystemDateType systemDateType, SUserInfo sUserInfo)
        {
            try
            {
                IDBConnection oracleConn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
                try
                {
                    // All system-date rows for the account are loaded in one query and then
                    // filtered in memory by type.
                    string strSql = @"select SystemDateType,DateValue From TP_MST_SystemDate where AccountID=:accountID";
                    OracleParameter[] parameter ={new OracleParameter(":accountId", sUserInfo.AccountID)};
                    DataTable dtSystemDate = oracleConn.GetSqlResultToDt(strSql, parameter);
                    if (dtSystemDate != null && dtSystemDate.Rows.Count > 0)
                    {
                        // GetHashCode on an enum returns its underlying integer, so if the
                        // requested value's number were 2 the filter would be "SystemDateType=2".
                        DataRow[] dataRowSelected = dtSystemDate.Select("SystemDateType=" + systemDateType.GetHashCode());
                        if (dataRowSelected != null && dataRowSelected.Length > 0)
                        {
                            // Only the first matching row is used, and DateValue is parsed from
                            // its string form with the current culture.
                            return DateTime.Parse(dataRowSelected[0]["DateValue"].ToString());
                        }
                        else
                        {
                            // Fallback rule: if the requested type has no row, the SystemDateTime
                            // row is used instead. If SystemDateTime itself was requested and is
                            // missing, there is nothing to fall back to.
                            if (systemDateType == SystemDateType.SystemDateTime)
                            {
                                throw new Exception("SystemDateTimeError");
                            }
                            else
                            {
                                dataRowSelected = dtSystemDate.Select("SystemDateType=" + SystemDateType.SystemDateTime.GetHashCode());
                                if (dataRowSelected != null && dataRowSelected.Length > 0)
                                {
                                    return DateTime.Parse(dataRowSelected[0]["DateValue"].ToString());
                                }
                                else
                                {
                                    throw new Exception("SystemDateTimeError");
                                }
                            }
                        }
                    }
                    // Reached only when the query returned a null or empty table.
                    throw new Exception("SystemDateTimeError");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (oracleConn.ConnState == ConnectionState.Open) { oracleConn.Close(); }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 取岗位数据接口
        /// </summary>
        /// <param name="sUserInfo">用户信息</param>
        /// <returns>有效的岗位数据</returns>
        public static DataSet GetMSTPostInfo(SUserInfo sUserInfo)
        {
            IDBConnection oracleConn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                // Only posts with valueflag = 1 for the caller's account are returned.
                string strSql = "SELECT PostID,PostCode,PostName,Remarks FROM TP_MST_Post WHERE accountid = :in_accountid AND valueflag = 1";
                OracleParameter[] parameter ={new OracleParameter(":in_accountid", sUserInfo.AccountID)};
                oracleConn.Open();
                DataSet rsData = oracleConn.GetSqlResultToDs(strSql, parameter);
                oracleConn.Close();
                return rsData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (oracleConn.ConnState == ConnectionState.Open) { oracleConn.Close(); }
            }
        }

        /// <summary>
        /// 数据字典访问接口
        /// </summary>
        /// <param name="sUserInfo">用户信息</param>
        /// <param name="dictionaryType">字典类型</param>
        /// <returns>字典数据</returns>    
        public static DataTable GetDataDictionaryByType(SUserInfo sUserInfo, string dictionaryType)
        {
            IDBConnection oracleConn = ClsDbFactory.CreateDBConnection(DataBaseType.Oracle, DataManager.ConnectionString);
            try
            {
                oracleConn.Open();

                // valueFlag is passed as an Int32 input of 1, and rs_Dic is declared as an output
                // RefCursor for the procedure to fill.
                OracleParameter[] pParam =
              {
                   new  OracleParameter("accountID",sUserInfo.AccountID)
                  ,new  OracleParameter("dictionaryType",dictionaryType)
                  ,new  OracleParameter("valueFlag", OracleDbType.Int32, 1, ParameterDirection.Input)
                  ,new  OracleParameter("rs_Dic",OracleDbType.RefCursor) { Direction=ParameterDirection.Output}
               };

                DataSet rsData = oracleConn.ExecStoredProcedure("PRO_MST_GetDataDictionary", pParam);
                // Only the first table is returned; a DataSet with no tables would throw
                // IndexOutOfRangeException here.
                return rsData.Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (oracleConn.ConnState == ConnectionState.Open) { oracleConn.Close(); }
            }
        }

        /// <summary>
        /// 获取模板文件
        /// </summary>
        /// <param name="pFileName">模板文件名</param>
        /// <returns>模板文件，文件不存在时文件名为空</returns>
        public static TempletFileEntity GetTempletFileContentByUrl(string pFileName)
        {
            try
            {
                // FileName starts empty and FileContent is left unset, so an empty FileName is how
                // callers detect that no file was found.
                TempletFileEntity templetFileEntity = new TempletFileEntity();
                templetFileEntity.FileName = string.Empty;
                string pSavePath = AppDomain.CurrentDomain.BaseDirectory + Constant.SYSTEM_TEMPLET_FILE_PATH;

                // pFileName is appended as given; a name containing ".." could resolve outside the
                // template folder, which is why IsUnderDirectory is checked before any file
                // access.
                string templetFilePath = pSavePath + "/" + pFileName;
                // 判断模板目录是否存在
                if (!Directory.Exists(pSavePath))
                {
                    // Missing folder, a path outside the folder and a missing file all return the
                    // same empty-named entity, so callers cannot tell which case occurred.
                    return templetFileEntity;
                }

                // 模板文件必须位于模板目录内
                if (!IsUnderDirectory(templetFilePath, pSavePath))
                {
                    return templetFileEntity;
                }

                // 判断模板文件是否存在
                if (!File.Exists(templetFilePath))
                {
                    return templetFileEntity;
                }

                templetFileEntity.FileName = pFileName;
                // The whole file is read into memory at once.
                templetFileEntity.FileContent = File.ReadAllBytes(templetFilePath);

                return templetFileEntity;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="module">模块</param>
        /// <param name="dateTime">日期</param>
        /// <param name="image">图片</param>
        /// <returns>图片相对路径</returns>
        public static string UpLoadImg(string module, DateTime dateTime, Image image)
        {
            // Layout is image root/module/yyyyMM/dd/HHmmssfff. The "/" characters in the format
            // are the current culture's date separator, so they produce nested folders only where
            // that separator is "/".
            string savePath = Constant.SYSTEM_IMAGE_PATH + "/" + module + "/" + dateTime.ToString("yyyyMM/dd/HHmmssfff");
            string physicalPath = AppDomain.CurrentDomain.BaseDirectory + savePath;
            if (!Directory.Exists(physicalPath))
            {
                Directory.CreateDirectory(physicalPath);
            }

            // A new GUID name keeps files unique even when two saves share the same millisecond
            // folder.
            string name = "/" + Guid.NewGuid().ToString() + Constant.SYSTEM_IMAGE_FORMAT;
            savePath += name;
            physicalPath += name;

            // The extension comes from the constant, but Image.Save(string) chooses the encoding
            // from the image itself, not from the extension.
            image.Save(physicalPath);

            // The returned path is relative to the base directory, which is the form MoveImg,
            // ConvertThumbnail(string…) and DownloadFile expect as input.
            return savePath;
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="module">模块</param>
        /// <param name="dateTime">日期</param>
        /// <param name="images">图片数据</param>
        /// <returns>图片相对路径</returns>
        public static string UpLoadImg(string module, DateTime dateTime, byte[] images)
        {
            // Image.FromStream needs its stream to stay open for the image's lifetime, so the
            // stream is not disposed here.
            MemoryStream memoryStream = new MemoryStream(images);
            Image image = Image.FromStream(memoryStream);
            return UpLoadImg(module, dateTime, image);
        }

        /// <summary>
        /// 移动图片
        /// </summary>
        /// <param name="module">模块</param>
        /// <param name="dateTime">日期</param>
        /// <param name="path">源文件路径</param>
        /// <returns>移动后的相对路径，源文件不存在时为空</returns>
        public static string MoveImg(string module, DateTime dateTime, string path)
        {
            try
            {
                // path is relative to the base directory. A value such as "../x" resolves outside
                // it, and the method then returns "" instead of moving anything.
                string phyPath = AppDomain.CurrentDomain.BaseDirectory + path;
                if (!IsUnderDirectory(phyPath, AppDomain.CurrentDomain.BaseDirectory)) { return ""; }
                // A missing source file also yields "" rather than an exception.
                if (!File.Exists(phyPath)) { return ""; }

                string savePath = Constant.SYSTEM_IMAGE_PATH + "/" + module + "/" + dateTime.ToString("yyyyMM/dd/HHmmssfff");
                string physicalPath = AppDomain.CurrentDomain.BaseDirectory + savePath;
                if (!Directory.Exists(physicalPath))
                {
                    Directory.CreateDirectory(physicalPath);
                }

                string name = "/" + Guid.NewGuid().ToString() + Constant.SYSTEM_IMAGE_FORMAT;
                savePath += name;
                physicalPath += name;

                // The source file is removed. The destination carries a fresh GUID name in a new
                // timestamp folder, so the move does not collide with an existing file.
                File.Move(phyPath, physicalPath);

                return savePath;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取缩略图
        /// </summary>
        /// <param name="imgSource">传入图片</param>
        /// <returns>返回缩略图</returns>
        public static Image ConvertThumbnail(Image imgSource)
        {
            // The canvas is always 100 pixels wide, and its height is derived from the source
            // aspect ratio, so the canvas keeps the source's proportions.
            int towidth = 0;
            int toheight = 0;

            int bigWidth = imgSource.Width;
            int bigHeight = imgSource.Height;

            int smallWidth = 100;
            // Example: a 400x300 source gives ratio 1.333…, and 100 / 1.333… = 75, so the canvas
            // is 100x75.
            int smallHeight = GetSmallImageHeight(bigWidth, bigHeight, smallWidth);

            // Tracing the 400x300 source: 300 > 75, so this branch runs. A small 50x40 source
            // gives an 80-pixel-high canvas; since 40 ≤ 80 and 50 ≤ 100, it is drawn at its own
            // size.
            if (bigHeight > smallHeight || bigWidth > smallWidth)
            {
                // Aspect ratios are compared by cross-multiplying. For 400x300, 400*75 = 30000
                // equals 300*100, so the else branch sets height 75 and width 400*75/300 = 100,
                // which fills the canvas.
                if (bigWidth * smallHeight > bigHeight * smallWidth)
                {
                    towidth = smallWidth;
                    toheight = smallWidth * bigHeight / bigWidth;
                }
                else
                {
                    toheight = smallHeight;
                    towidth = bigWidth * smallHeight / bigHeight;
                }
            }
            else
            {
                towidth = bigWidth;
                toheight = bigHeight;
            }

            // The bitmap is always the full canvas size, even when the drawn image is smaller.
            // Uncovered areas keep the black fill.
            Bitmap bmp = new Bitmap(smallWidth, smallHeight);
            Graphics g = Graphics.FromImage(bmp);
            //清空画布并以黑色背景色填充
            g.Clear(Color.Black);
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;


            // The image is centred on the canvas. The 50x40 example lands at offset (25,20) on a
            // 100x80 canvas.
            g.DrawImage(imgSource, new Rectangle((smallWidth - towidth) / 2, (smallHeight - toheight) / 2, towidth, toheight), 0, 0, imgSource.Width, imgSource.Height, GraphicsUnit.Pixel);
            g.Dispose();
            // The source image is disposed here, so callers must not use the Image they passed in.
            // For Image.FromFile this also releases the file lock.
            imgSource.Dispose();

            return bmp;
        }

        /// <summary>
        /// 获取缩略图
        /// </summary>
        /// <param name="imgSource">传入图片</param>
        /// <returns>返回缩略图</returns>
        public static byte[] ConvertThumbnail(byte[] imgSource)
        {
            // A null array returns null. An empty or non-image array throws from Image.FromStream
            // instead.
            if (imgSource == null)
            {
                return null;
            }

            Image image = null;
            MemoryStream memoryStream1 = new MemoryStream(imgSource);
            image = Image.FromStream(memoryStream1);
            memoryStream1.Flush();

            Image smallImg = ConvertThumbnail(image);

            #region byte[]
            byte[] buffer = null;
            using (MemoryStream inputStream = new MemoryStream())
            {
                // The thumbnail is copied into a new Bitmap and re-encoded as JPEG, whatever the
                // source format was.
                using (Bitmap bmp = new Bitmap(smallImg))
                {
                    bmp.Save(inputStream, ImageFormat.Jpeg);
                    inputStream.Position = 0;

                    // After Position is rewound to 0, the buffer is sized to the stream length so
                    // a single Read copies the whole encoded image.
                    buffer = new byte[inputStream.Length];


                    inputStream.Read(buffer, 0, Convert.ToInt32(inputStream.Length));
                    inputStream.Flush();
                }

            }
            #endregion

            return buffer;
        }

        /// <summary>
        /// 获取图片换算高度
        /// </summary>
        /// <param name="BigWidth">原图宽</param>
        /// <param name="BigHeight">原图高</param>
        /// <param name="SmallWidth">缩略图宽</param>
        /// <returns>返回缩略图高</returns>
        public static int GetSmallImageHeight(int BigWidth, int BigHeight, int SmallWidth)
        {
            // Decimal division throws DivideByZeroException when BigHeight is 0.
            decimal ratio = Convert.ToDecimal(BigWidth) / Convert.ToDecimal(BigHeight);

            // Convert.ToInt32 on a decimal rounds to the nearest integer, with ties going to even.
            // For example, a 333x250 source gives ratio 1.332 and 100 / 1.332 = 75.07…, which
            // rounds to 75.
            return Convert.ToInt32(SmallWidth / ratio);
        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="module">模块</param>
        /// <param name="dateTime">日期</param>
        /// <param name="path">相对路径</param>
        /// <returns>返回缩略图对应路径</returns>
        public static string ConvertThumbnail(string module, DateTime dateTime, string path)
        {
            // The same base-directory containment and existence checks as MoveImg apply; failing
            // either returns "".
            path = AppDomain.CurrentDomain.BaseDirectory + path;
            if (!IsUnderDirectory(path, AppDomain.CurrentDomain.BaseDirectory)) { return ""; }
            if (!File.Exists(path)) { return ""; }

            Image img = Image.FromFile(path);

            Image smallImg = ConvertThumbnail(img);

            // The thumbnail becomes a new file in its own timestamp folder, and the original file
            // stays in place.
            string savePath = UpLoadImg(module, dateTime, smallImg);

            return savePath;
        }

        /// <summary>
        /// 缩略图生成并上传
        /// </summary>
        /// <param name="module">模块</param>
        /// <param name="dateTime">日期</param>
        /// <param name="buffer">二进制数据</param>
        /// <returns>返回文件路径</returns>
        public static string ConvertThumbnail(string module, DateTime dateTime, byte[] buffer)
        {
            // Unlike the byte[] ConvertThumbnail overload, a null buffer is not handled here and
            // makes the MemoryStream constructor throw.
            MemoryStream memoryStream1 = new MemoryStream(buffer);
            Image img = Image.FromStream(memoryStream1);

            Image smallImg = ConvertThumbnail(img);

            string savePath = UpLoadImg(module, dateTime, smallImg);

            return savePath;
        }

        /// <summary>
        /// 上传文件方法
        /// </summary>
        /// <param name="module">模块</param>
        /// <param name="dateTime">日期</param>
        /// <param name="fileType">文件类型</param>
        /// <param name="fileByte">二进制</param>
        /// <returns>文件相对路径</returns>
        public static string UpLoadFile(string module, DateTime dateTime, string fileType, Byte[] fileByte)
        {
            try
            {
                // Uses the same folder scheme and GUID naming as UpLoadImg, and the extension
                // always comes from the image-format constant.
                string savePath = Constant.SYSTEM_IMAGE_PATH + "/" + module + "/" + dateTime.ToString("yyyyMM/dd/HHmmssfff");
                string physicalPath = AppDomain.CurrentDomain.BaseDirectory + savePath;
                if (!Directory.Exists(physicalPath))
                {
                    Directory.CreateDirectory(physicalPath);
                }

                string name = "/" + Guid.NewGuid().ToString() + Constant.SYSTEM_IMAGE_FORMAT;
                savePath += name;
                physicalPath += name;

                // FileMode.Create overwrites any existing file. The bytes are written as-is, with
                // no decoding.
                using (FileStream fileSave = new FileStream(physicalPath, FileMode.Create))
                {
                    fileSave.Write(fileByte, 0, fileByte.Length);
                }

                return savePath;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>文件内容，空文件时为null</returns>
        public static Byte[] DownloadFile(string filePath)
        {
            try
            {
                // The path is taken relative to the base directory, and a path resolving outside
                // it throws UnauthorizedAccessException. A missing file throws from ReadAllBytes
                // rather than returning empty.
                filePath = AppDomain.CurrentDomain.BaseDirectory + filePath;
                if (!IsUnderDirectory(filePath, AppDomain.CurrentDomain.BaseDirectory))
                {
                    throw new UnauthorizedAccessException();
                }
                Byte[] fileSave = File.ReadAllBytes(filePath);

                // A zero-length file returns null instead of an empty array.
                if (fileSave.Length > 0)
                {
                    return fileSave;
                }

                return null;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取条形码
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <param name="barcode">条码</param>
        /// <param name="user">用户信息</param>
        /// <returns>条形码</returns>
        public static string GetBarcode(IDBConnection conn, string barcode, SUserInfo user)
        {
            // The barcode function is called with null as its second argument, and the scalar
            // result is returned as a string.
            string strsql = @"select FUN_CMN_GetBarCode(:barcode,null,:accountid) From DUAL";
            OracleParameter[] parameter = 
            {   new OracleParameter(":barcode", OracleDbType.Varchar2, barcode, ParameterDirection.Input),
                new OracleParameter(":accountid", OracleDbType.Int32, user.AccountID, ParameterDirection.Input),
            };
            // Uses the caller's connection as it is and neither opens nor closes it. The barcode
            // parameter is reused to hold the result.
            barcode = conn.GetSqlResultToStr(strsql, parameter);
            return barcode;
        }

        /// <summary>
        /// 获取条形码
        /// </summary>
        /// <param name="tran">数据库事务</param>
        /// <param name="barcode">条码</param>
        /// <param name="user">用户信息</param>
        /// <returns>条形码</returns>
        public static string GetBarcode(IDBTransaction tran, string barcode, SUserInfo user)
        {
            string strsql = @"select FUN_CMN_GetBarCode(:barcode,null,:accountid) From DUAL";
            OracleParameter[] parameter = 
            {   new OracleParameter(":barcode", OracleDbType.Varchar2, barcode, ParameterDirection.Input),
                new OracleParameter(":accountid", OracleDbType.Int32, user.AccountID, ParameterDirection.Input),
            };
            // Runs inside the caller's transaction, so the connection and commit are managed by
            // the caller.
            barcode = tran.GetSqlResultToStr(strsql, parameter);
            return barcode;
        }

        /// <summary>
        /// Both paths are normalised with Path.GetFullPath, which resolves "." and ".." segments.
        /// The base gets a trailing separator so that "C:\app" does not match "C:\app2\x". Example:
        /// "C:\app\..\secret.txt" becomes "C:\secret.txt", which is rejected.
        /// </summary>
        private static bool IsUnderDirectory(string path, string baseDirectory)
        {
            string basePath = Path.GetFullPath(baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            // The prefix test ignores case. A path equal to the base folder itself, with no
            // trailing separator, does not match.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }


    }
}

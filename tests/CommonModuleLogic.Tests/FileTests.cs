/*
 * Tests the template, image and file helpers of the common module on the real file system under
 * the application base directory. Images are built in memory as JPEGs of a known size and checked
 * by decoding them back, so dimensions are compared rather than bytes. A file one level above the
 * base directory stands for content outside the allowed folders, and paths aimed at it must yield
 * empty results or an exception. xUnit disposes the class instance after each test, which removes
 * both folders and that file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Brisalin.IBOSS.PRD.WCF.DataModels;
using Xunit;
using Logic = Brisalin.IBOSS.PRD.Service.CommonModuleLogic.CommonModuleLogic;

namespace Brisalin.IBOSS.PRD.Service.CommonModuleLogic.Tests
{
    /// <summary>
    /// 模板、图片与文件功能的测试，文件放在基目录下，测试后删除
    /// </summary>
    public class FileTests : IDisposable
    {
        private static readonly string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// GetFullPath collapses the '..', so this is a real path one level above the base
        /// directory.
        /// </summary>
        private static readonly string outsideFile = Path.GetFullPath(baseDirectory + "/../outside.jpg");

        /// <summary>
        /// 删除测试生成的目录与文件
        /// </summary>
        public void Dispose()
        {
            // These are the same folders as Constant.SYSTEM_TEMPLET_FILE_PATH and
            // SYSTEM_IMAGE_PATH; each is deleted recursively only if a test created it.
            foreach (string directory in new[] { "/TempletFile", "/Images" })
            {
                if (Directory.Exists(baseDirectory + directory))
                {
                    Directory.Delete(baseDirectory + directory, true);
                }
            }
            // File.Delete does not throw when the file is absent, so tests that never wrote it
            // still clean up.
            File.Delete(outsideFile);
        }

        private static byte[] Jpeg(int width, int height)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                // Saving a blank bitmap as JPEG gives real image bytes of the wanted size.
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        private static Size SizeOf(byte[] image)
        {
            // Only the size is read back, since JPEG encoding changes the bytes.
            using (Image thumbnail = Image.FromStream(new MemoryStream(image)))
            {
                return thumbnail.Size;
            }
        }

        /// <summary>
        /// 模板文件：找到时返回内容，不存在或位于模板目录之外时文件名为空
        /// </summary>
        [Fact]
        public void GetTempletFileContentByUrl_ReadsOnlyTemplatesInFolder()
        {
            // This runs before the folder exists, and a missing template still returns an entity
            // whose name is empty.
            Assert.Equal("", Logic.GetTempletFileContentByUrl("t.xlsx").FileName);
            Directory.CreateDirectory(baseDirectory + "/TempletFile");
            File.WriteAllText(baseDirectory + "/TempletFile/t.xlsx", "templet");
            File.WriteAllText(outsideFile, "outside");
            TempletFileEntity templet = Logic.GetTempletFileContentByUrl("t.xlsx");
            Assert.Equal("t.xlsx", templet.FileName);
            Assert.Equal(File.ReadAllBytes(baseDirectory + "/TempletFile/t.xlsx"), templet.FileContent);
            Assert.Equal("", Logic.GetTempletFileContentByUrl("none.xlsx").FileName);
            // Relative to the template folder this reaches the outside file, which exists at this
            // point, yet it must still be refused.
            Assert.Equal("", Logic.GetTempletFileContentByUrl("../../outside.jpg").FileName);
        }

        /// <summary>
        /// 图片上传、移动与下载：上传的图片在基目录加返回路径处，移动后原文件不在，源不存在或在基目录外时为空
        /// </summary>
        [Fact]
        public void UpLoadImg_MoveImg_DownloadFile_KeepImage()
        {
            byte[] image = Jpeg(40, 20);
            string path = Logic.UpLoadImg("m", DateTime.Now, image);
            // The returned path is relative to the base directory and starts with the image folder
            // and the given name.
            Assert.StartsWith("/Images/m/", path);
            Assert.Equal(new Size(40, 20), SizeOf(Logic.DownloadFile(path)));

            string moved = Logic.MoveImg("n", DateTime.Now, path);
            // Moving removes the source, so a second move of the same path must return empty.
            Assert.False(File.Exists(baseDirectory + path));
            Assert.Equal(new Size(40, 20), SizeOf(File.ReadAllBytes(baseDirectory + moved)));
            Assert.Equal("", Logic.MoveImg("n", DateTime.Now, path));
            File.WriteAllBytes(outsideFile, image);
            // '/../outside.jpg' resolves above the base directory, and even though that file
            // exists, the move must return empty.
            Assert.Equal("", Logic.MoveImg("n", DateTime.Now, "/../outside.jpg"));

            using (Image bitmap = new Bitmap(30, 10))
            {
                Assert.True(File.Exists(baseDirectory + Logic.UpLoadImg("m", DateTime.Now, bitmap)));
            }
        }

        /// <summary>
        /// 缩略图：400×200的图片缩为100×50，无论返回字节还是由路径或字节保存
        /// </summary>
        [Fact]
        public void ConvertThumbnail_ScalesToWidth100()
        {
            byte[] image = Jpeg(400, 200);
            // Height is scaled in proportion to width: 200 × 100 / 400 = 50.
            Assert.Equal(50, Logic.GetSmallImageHeight(400, 200, 100));
            Assert.Equal(new Size(100, 50), Logic.ConvertThumbnail(Image.FromStream(new MemoryStream(image))).Size);
            Assert.Equal(new Size(100, 50), SizeOf(Logic.ConvertThumbnail(image)));
            // The cast selects the byte[] overload, and null input must give null rather than
            // throw.
            Assert.Null(Logic.ConvertThumbnail((byte[])null));
            Assert.Equal(new Size(100, 50), SizeOf(Logic.DownloadFile(Logic.ConvertThumbnail("s", DateTime.Now, image))));
            string path = Logic.UpLoadImg("m", DateTime.Now, image);
            // The thumbnail is made from an already uploaded path and read back through
            // DownloadFile.
            Assert.Equal(new Size(100, 50), SizeOf(Logic.DownloadFile(Logic.ConvertThumbnail("s", DateTime.Now, path))));
        }

        /// <summary>
        /// 文件上传与下载：取回相同内容，空文件为null，基目录外的路径被拒绝
        /// </summary>
        [Fact]
        public void UpLoadFile_DownloadFile_RoundTrip()
        {
            byte[] content = { 1, 2, 3 };
            Assert.Equal(content, Logic.DownloadFile(Logic.UpLoadFile("f", DateTime.Now, "bin", content)));
            // An empty upload must read back as null, not as an empty array.
            Assert.Null(Logic.DownloadFile(Logic.UpLoadFile("f", DateTime.Now, "bin", new byte[0])));
            File.WriteAllBytes(outsideFile, content);
            // A path that leaves the base directory must be refused with
            // UnauthorizedAccessException.
            Assert.Throws<UnauthorizedAccessException>(() => Logic.DownloadFile("/../outside.jpg"));
        }
    }
}

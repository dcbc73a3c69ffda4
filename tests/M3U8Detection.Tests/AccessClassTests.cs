/*
 * Checks AccessClass against small database files built by TestData.MakeTable: Form1 filling its
 * list from 直播源.mdb, counting, reading, deleting and dropping in one file, and the results given
 * when the file does not exist.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace M3U8Detection.Tests
{
    public class AccessClassTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");
        /// <summary>
        /// Form1 reads this file from the startup directory, so it is created there before the form
        /// and removed in Dispose.
        /// </summary>
        private readonly string mdb = Path.Combine(Application.StartupPath, "直播源.mdb");

        public void Dispose()
        {
            File.Delete(path);
            File.Delete(mdb);
        }

        [Fact]
        public void Start_ListsTheSourcesInTheOriginalColour()
        {
            TestData.MakeTable(mdb, "直播源", new[] { "甲台", "http://127.0.0.1/a.m3u8" }, new[] { "乙台", "http://localhost/b.m3u8" });
            using (Form1 form = new Form1())
            {
                Assert.Equal(2, Sharing.List.Items.Count);
                Assert.Equal("乙台", Sharing.List.Items[1].Text);
                Assert.Equal("http://localhost/b.m3u8", Sharing.List.Items[1].SubItems[1].Text);
                Assert.Equal(Sharing.configure.originalColor, Sharing.List.Items[0].ForeColor);
            }
        }

        [Fact]
        public void CountReadAndStatement()
        {
            TestData.MakeTable(path, "源", new[] { "it's", "a" }, new[] { "b", "b" });
            // The space before the semicolon in the connection string shows the Data Source part
            // is still found.
            AccessClass access = new AccessClass("Provider=Microsoft.Jet.OLEDB.4.0 ;Data Source=" + path);
            Assert.True(access._IsAccessUsable);
            Assert.Equal(2, access.getCount("SELECT COUNT(*) FROM 源"));
            var reader = access.ReadFullTable("源");
            Assert.True(reader.Read());
            Assert.Equal("it's", reader[0]);
            Assert.True(reader.Read());
            Assert.False(reader.Read());
            reader.Close();
            // OfSqlText doubles the apostrophe and quotes the value, so the row named it's is
            // matched and deleted, leaving a count of one.
            access.ExecuteQuery("DELETE FROM 源 WHERE 名称 = " + Sharing.OfSqlText("it's"));
            Assert.Equal(1, access.getCount("SELECT COUNT(*) FROM 源"));
            // 非整数或空结果给 -1; 无此表给 null
            Assert.Equal(-1, access.getCount("SELECT 名称 FROM 源"));
            Assert.Equal(-1, access.getCount("SELECT COUNT(*) FROM 源 GROUP BY 名称 HAVING 0"));
            Assert.Null(access.ReadFullTable("无此表"));
            // A statement that cannot run must not throw out of ExecuteQuery; the test only needs
            // it to return.
            access.ExecuteQuery("无效的语句");
            // 读取失败的 getCount 也关闭读取器, 连接不被占住
            access.ExecuteQuery("DROP TABLE 源");
            Assert.Null(access.ReadFullTable("源"));
            access.CloseConnection();
        }

        [Fact]
        public void NotOpened_GivesMinusOneAndNull()
        {
            AccessClass access = new AccessClass("Provider=Microsoft.Jet.OLEDB.4.0 ;Data Source=" + path);
            Assert.False(access._IsAccessUsable);
            Assert.Equal(-1, access.getCount("SELECT COUNT(*) FROM 源"));
            Assert.Null(access.ReadFullTable("源"));
            // Opening a missing file fails instead of creating it, so the path still does not
            // exist.
            Assert.False(File.Exists(path));
        }
    }
}

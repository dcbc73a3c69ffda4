/*
 * Checks region lookup directly for a URL with an IP, a URL with a host name and a bare IP, and
 * through a full detection run where each row's region column is filled.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace M3U8Detection.Tests
{
    /// <summary>
    /// 需要 stubs/ipapi/start.sh 已启动 IP 归属地替身
    /// </summary>
    public class IPinquiryTests : IDisposable
    {
        private readonly string mdb = Path.Combine(Application.StartupPath, "直播源.mdb");

        public void Dispose()
        {
            File.Delete(mdb);
        }

        [Fact]
        public void Inquiry_OfAnIpOfAHostNameAndOfAnIpInNoRange()
        {
            IPinquiry inquiry = new IPinquiry();
            Assert.Equal("文档示例地址", inquiry.inquiry("http://192.0.2.7:8000/live.m3u8"));
            Assert.Equal("本机地址", inquiry.inquiry("http://localhost:8000/x.m3u8"));
            Assert.Equal("局域网", inquiry.inquiry("10.1.2.3"));
            // An address the lookup service places in no range comes back as 错误.
            Assert.Equal("错误", inquiry.inquiry("http://100.64.0.1/live.m3u8"));
        }

        [Fact]
        public void Detect_ShowsTheRegionOfEachRow()
        {
            TestData.MakeTable(mdb, "直播源", new[] { "甲", "http://127.0.0.1:9/live.m3u8" }, new[] { "乙", "http://localhost:9/x.m3u8" });
            using (Form1 form = new Form1())
            {
                // IP is switched on after the constructor has read the configuration, so Detection
                // creates an IPinquiry.
                Sharing.configure.IP = true;
                Assert.True(TestData.Detect(form));
                Assert.Equal(new[] { "本机地址", "本机地址" }, Sharing.List.Items.Cast<ListViewItem>().Select(item => item.SubItems[2].Text));
            }
        }
    }
}

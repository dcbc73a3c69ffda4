/*
 * Starts Form1 with and without an Initialization.ini in the startup directory and checks the
 * window bounds, column titles and widths, colours, timeout and IP switch it ends up with.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace M3U8Detection.Tests
{
    /// <summary>
    /// 启动: Form1 与 Initialization.ini (在 Application.StartupPath, 即测试宿主的目录)
    /// </summary>
    public class StartTests : IDisposable
    {
        private readonly string ini = Path.Combine(Application.StartupPath, "Initialization.ini");

        public void Dispose()
        {
            File.Delete(ini);
        }

        [Fact]
        public void Start_AppliesInitializationIni()
        {
            // 超时=3 is read as seconds and stored as 3000 ms, 假 turns IP off, and the spaces around
            // 超时色 and Olive do not stop the colour being read.
            File.WriteAllText(ini, "[exe]\r\nHeight=300\r\nWidth=700\r\nLeft=40\r\nTop=50\r\nColumns=200,300,100,150\r\n[配色]\r\n默认色=Green\r\n超时色 = Olive \r\n[检测]\r\n超时=3\r\nIP=假\r\n", Encoding.GetEncoding("gb2312"));
            using (Form1 form = new Form1())
            {
                Assert.Same(form, Form1.MainForm);
                Assert.Equal(new[] { 300, 700, 40, 50 }, new[] { form.Height, form.Width, form.Left, form.Top });
                Assert.Equal(new[] { "名称", "地址", "归属地", "状态" }, new[] { Sharing.List.Columns[0].Text, Sharing.List.Columns[1].Text, Sharing.List.Columns[2].Text, Sharing.List.Columns[3].Text });
                Assert.Equal(new[] { 200, 300, 100, 150 }, new[] { Sharing.List.Columns[0].Width, Sharing.List.Columns[1].Width, Sharing.List.Columns[2].Width, Sharing.List.Columns[3].Width });
                Assert.Equal("Green", Sharing.configure.originalColor.Name);
                Assert.Equal("Olive", Sharing.configure.overtimeColor.Name);
                Assert.Equal(3000, Sharing.configure.overtime);
                Assert.False(Sharing.configure.IP);
            }
            // The screenshot folder exists once the form has started, even after it is disposed.
            Assert.True(Directory.Exists(Path.Combine(Application.StartupPath, "screenshot")));
        }

        [Fact]
        public void Start_WithoutIni_CreatesItAndAppliesDefaults()
        {
            File.Delete(ini);
            using (Form1 form = new Form1())
            {
                // Without the file the form creates one and falls back to defaults: widths 138 and
                // 98, Black, a 20000 ms timeout and IP on.
                Assert.True(File.Exists(ini));
                Assert.Equal(138, Sharing.List.Columns[0].Width);
                Assert.Equal(98, Sharing.List.Columns[3].Width);
                Assert.Equal("Black", Sharing.configure.originalColor.Name);
                Assert.Equal(20000, Sharing.configure.overtime);
                Assert.True(Sharing.configure.IP);
                Assert.Empty(Sharing.List.Items);
            }
        }
    }
}

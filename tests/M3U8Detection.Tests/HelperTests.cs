/*
 * Exercises the helper libraries used by the example and the main form: ColorPicker filling,
 * selecting, drawing and notifying; ShutDownSys calls recorded to the log file named by
 * WIN32_STANDIN_LOG; and Sharing's SQL quoting, encryption round trip, capped bug log and folder
 * emptying.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using colorPicker;
using shutDown;
using Xunit;

namespace M3U8Detection.Tests
{
    /// <summary>
    /// colorPicker, shutDown 与 Sharing 的辅助方法
    /// </summary>
    public class HelperTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own temporary folder, created by the constructor and removed with its
        /// contents in Dispose, which also clears WIN32_STANDIN_LOG.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public HelperTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WIN32_STANDIN_LOG", null);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ColorPicker_KnownColoursReversed_SelectAndDrawnSwatch()
        {
            PaintedBox box = new PaintedBox();
            ColorPicker picker = new ColorPicker(box);
            string[] known = Enum.GetNames(typeof(KnownColor));
            Assert.Equal(known.Reverse(), box.Items.Cast<string>());
            Assert.Equal(0, box.SelectedIndex);
            Assert.Equal(ComboBoxStyle.DropDownList, box.DropDownStyle);
            // Selected trims surrounding spaces, so " Red " selects the Red item and sets
            // _SelectedColor; null selects nothing and returns false.
            Assert.True(picker.Selected(" Red "));
            Assert.Equal("Red", box.Text);
            Assert.Equal(Color.Red, picker._SelectedColor);
            Assert.False(picker.Selected(null));
            // 列表重绘其他项后, 所选颜色不变
            using (Bitmap bitmap = new Bitmap(20, 10))
            {
                // Item 0 of the reversed list is the last KnownColor name, so its swatch colour is
                // expected at pixel (10, 5) of the 20 by 10 item.
                box.Paint(0, bitmap);
                Assert.Equal(Color.FromName(known.Last()).ToArgb(), bitmap.GetPixel(10, 5).ToArgb());
            }
            Assert.Equal(Color.Red, picker._SelectedColor);
        }

        /// <summary>
        /// Subclass only to reach the protected OnDrawItem with a bitmap as the drawing surface.
        /// </summary>
        private class PaintedBox : ComboBox
        {
            public void Paint(int index, Bitmap bitmap)
            {
                OnDrawItem(new DrawItemEventArgs(Graphics.FromImage(bitmap), Font, new Rectangle(0, 0, bitmap.Width, bitmap.Height), index, DrawItemState.None));
            }
        }

        [Fact]
        public void ColorPicker_GivenList_HexIntAndChangeEvent()
        {
            ComboBox box = new ComboBox();
            ColorPicker picker = new ColorPicker(box, new List<string> { "Green", "Navy" });
            Assert.Equal(new[] { "Green", "Navy" }, box.Items.Cast<string>());
            Assert.Equal("Green", box.Text);
            // _getHex drops the alpha: FromArgb(128, 0xAD, 0xB8, 0xC9) gives "#ADB8C9", while
            // _ColorInt keeps it as ToArgb does.
            picker._SelectedColor = Color.FromArgb(128, 0xAD, 0xB8, 0xC9);
            Assert.Equal("#ADB8C9", picker._getHex);
            Assert.Equal(Color.FromArgb(128, 0xAD, 0xB8, 0xC9).ToArgb(), picker._ColorInt);
            // 选择改变时通知, 且所选颜色已更新
            Color seen = Color.Empty;
            EventHandler handler = delegate { seen = picker._SelectedColor; };
            picker.SelectColorChanged += handler;
            // Selecting index 1 raises SelectColorChanged after _SelectedColor is already Navy;
            // once unsubscribed, selecting 0 changes the colour to Green but not seen.
            box.SelectedIndex = 1;
            picker.SelectColorChanged -= handler;
            box.SelectedIndex = 0;
            Assert.Equal(Color.Navy, seen);
            Assert.Equal(Color.Green, picker._SelectedColor);
            // An empty list makes the constructor throw ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => new ColorPicker(new ComboBox(), new List<string>()));
        }

        [Fact]
        public void ShutDownSys_ShutRestartAndLogoutReachExitWindowsEx()
        {
            string log = Path.Combine(dir, "win32.log");
            Environment.SetEnvironmentVariable("WIN32_STANDIN_LOG", log);
            ShutDownSys.Restart();
            ShutDownSys.Logout();
            // Restart logs the privilege line and its request, while Logout logs only its request,
            // so exactly three lines are expected.
            Assert.Equal(new[]
            {
                "AdjustTokenPrivileges: SeShutdownPrivilege enabled",
                "ExitWindowsEx: restart (flags 0x2, reason 0xffff)",
                "ExitWindowsEx: log off (flags 0x0, reason 0xffff)",
            }, File.ReadAllLines(log));
            // 关机未生效时每 21 秒再请求一次, 由同一个线程: 44 秒内共三次
            string shut = Path.Combine(dir, "shut.log");
            Environment.SetEnvironmentVariable("WIN32_STANDIN_LOG", shut);
            ShutDownSys.Shut();
            // Requests at 0, 21 and 42 seconds fall inside the 44-second wait, giving the three
            // expected shut-down lines.
            Thread.Sleep(44000);
            Assert.Equal(3, File.ReadAllLines(shut).Count(line => line == "ExitWindowsEx: shut down (flags 0x1, reason 0xffff)"));
        }

        [Fact]
        public void Sharing_SqlQuotingAndDes()
        {
            Assert.Equal("'it''s'", Sharing.OfSqlText("it's"));
            string secret = Sharing.Encrypt("直播源 m3u8");
            Assert.NotEqual("直播源 m3u8", secret);
            Assert.Equal("直播源 m3u8", Sharing.Decrypt(secret));
            // Dropping the first character of a ciphertext must make Decrypt throw rather than
            // return text.
            Assert.ThrowsAny<Exception>(() => Sharing.Decrypt(Sharing.Encrypt("x").Substring(1)));
        }

        [Fact]
        public void Sharing_WriteBugIsCappedAndDelectDirEmptiesAFolder()
        {
            string bug = Path.Combine(Application.StartupPath, "Bug.txt");
            // The bug log lives in the startup directory and is removed first so the first write
            // is the whole file: one line ending in CRLF.
            File.Delete(bug);
            Sharing.WriteBug("一行");
            Assert.Equal("一行\r\n", File.ReadAllText(bug));
            Sharing.WriteBug(new string('x', 229376));
            // A single very long entry makes WriteBug remove the file instead of keeping it.
            Assert.False(File.Exists(bug));

            Directory.CreateDirectory(Path.Combine(dir, "sub", "deeper"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
            File.WriteAllText(Path.Combine(dir, "sub", "b.txt"), "b");
            // DeleteDir removes files and nested folders but keeps the folder itself; a missing
            // folder throws DirectoryNotFoundException.
            Sharing.DeleteDir(dir);
            Assert.True(Directory.Exists(dir));
            Assert.Empty(Directory.GetFileSystemEntries(dir));
            Assert.Throws<DirectoryNotFoundException>(() => Sharing.DeleteDir(Path.Combine(dir, "none")));
        }
    }
}

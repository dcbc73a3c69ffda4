/*
 * Builds test inputs and drives the form: a two-column table in a SQLite file, a sine-wave WAV, an
 * orange PNG, and a detection run that clicks the start button and pumps messages until the button
 * comes back.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mono.Data.Sqlite;

namespace M3U8Detection.Tests
{
    /// <summary>
    /// 测试数据与等待: 在 OleDb 替身所读的 SQLite 文件里建表并写入行(参数化)
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// Table names are bracketed so names like 直播源 work; each row must hold a name and an
        /// address, and values go in as parameters so text such as it's needs no quoting.
        /// </summary>
        public static void MakeTable(string path, string table, params string[][] rows)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                new SqliteCommand("CREATE TABLE [" + table + "] (名称 TEXT, 地址 TEXT)", connection).ExecuteNonQuery();
                foreach (string[] row in rows)
                {
                    SqliteCommand insert = new SqliteCommand("INSERT INTO [" + table + "] VALUES (@name, @address)", connection);
                    insert.Parameters.AddWithValue("@name", row[0]);
                    insert.Parameters.AddWithValue("@address", row[1]);
                    insert.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 单声道 8kHz 正弦波 WAV, 返回其 file:/// 地址
        /// </summary>
        public static string MakeWav(string path, int seconds)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                // 16-bit mono at 8000 Hz is 16000 bytes per second, so 3 seconds give 48000 data
                // bytes and a RIFF size of 36 + 48000.
                int bytes = 8000 * 2 * seconds;
                writer.Write(new[] { 'R', 'I', 'F', 'F' });
                writer.Write(36 + bytes);
                writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
                writer.Write(16);
                // Format 1 (PCM), one channel, 8000 Hz, 16000 bytes per second, 2-byte blocks, 16
                // bits per sample.
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                writer.Write(16000);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(new[] { 'd', 'a', 't', 'a' });
                writer.Write(bytes);
                for (int i = 0; i < bytes / 2; i++)
                {
                    // bytes / 2 samples, each a sine of amplitude 8000 stepping 0.1 radian per
                    // sample.
                    writer.Write((short)(8000 * Math.Sin(i / 10.0)));
                }
            }
            return new Uri(path).AbsoluteUri;
        }

        /// <summary>
        /// 一张 PNG 图片(libvlc 当作视频播放), 返回其 file:/// 地址
        /// </summary>
        public static string MakePng(string path)
        {
            using (Bitmap bitmap = new Bitmap(64, 48))
            {
                Graphics.FromImage(bitmap).Clear(Color.Orange);
                bitmap.Save(path, ImageFormat.Png);
            }
            return new Uri(path).AbsoluteUri;
        }

        /// <summary>
        /// 显示窗体, 按下开始检测: 按钮在检测中不可用, 检测结束后恢复
        /// </summary>
        public static bool Detect(Form1 form)
        {
            // The form must be shown so its handle exists; otherwise the worker's Invoke calls
            // have no window to run on.
            form.Show();
            Button start = form.Controls.OfType<Button>().Single();
            start.PerformClick();
            // The button must be disabled right after the click and enabled again within 30
            // seconds.
            return !start.Enabled && WaitFor(() => start.Enabled, 30000);
        }

        /// <summary>
        /// 处理窗体消息直到条件成立或超时
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                // DoEvents lets the UI thread run the worker's Invoke calls; without it Detection
                // would block on its first Invoke and never finish.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }
}

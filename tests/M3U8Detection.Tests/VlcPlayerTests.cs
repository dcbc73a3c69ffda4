/*
 * Tests that run the detection form over a table of local media files and an unresponsive loopback
 * URL, then drive the player wrapper through playback and snapshots. Each test gets a fresh temp
 * folder, created in the constructor and removed in Dispose together with the database file in the
 * application folder. The detection test writes shared static settings on Sharing and reads the
 * results back from Sharing.List.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using VlcPlayer;
using Xunit;

namespace M3U8Detection.Tests
{
    public class VlcPlayerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test writes its generated files into
        /// its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string mdb = Path.Combine(Application.StartupPath, "直播源.mdb");

        public VlcPlayerTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive delete also removes generated tones, images and snapshots.
            Directory.Delete(dir, true);
            File.Delete(mdb);
        }

        [Fact]
        public void Detect_MarksEachRowValidInvalidOrTimedOut()
        {
            // Port 0 lets the OS choose a free port; the listener never accepts or answers, so the
            // HTTP row must run into the overtime limit rather than be refused.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            string wav = TestData.MakeWav(Path.Combine(dir, "tone.wav"), 3);
            string png = TestData.MakePng(Path.Combine(dir, "image.png"));
            // Row order fixes the expected results at 45: the image and the tone are expected
            // valid, the ".none" path invalid and the silent URL timed out.
            TestData.MakeTable(mdb, "直播源", new[] { "image", png }, new[] { "有声", wav }, new[] { "无文件", wav + ".none" },
                new[] { "不应答", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/live.m3u8" });
            using (Form1 form = new Form1())
            {
                Sharing.configure.overtime = 3000;
                Sharing.configure.IP = false;
                Sharing.configure.screenshot = true;
                Assert.True(TestData.Detect(form));
                ListView.ListViewItemCollection items = Sharing.List.Items;
                // Column index 3 holds the status text written by detection.
                Assert.Equal(new[] { "有效", "有效", "无效", "超时" }, items.Cast<ListViewItem>().Select(item => item.SubItems[3].Text));
                Assert.Equal(new[] { Sharing.configure.availabilityColor, Sharing.configure.availabilityColor, Sharing.configure.invalidColor, Sharing.configure.overtimeColor }, items.Cast<ListViewItem>().Select(item => item.ForeColor));
            }
            silent.Stop();
            // Screenshots are enabled at 42, and the jpg is named after the row name "image".
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "screenshot", "image.jpg")));
        }

        [Fact]
        public void Player_PlayPauseVolumeMuteClose()
        {
            VlcPlayerBas player = new VlcPlayerBas(Application.StartupPath + "\\plugins");
            Assert.True(player._IsAxVlcNew);
            Assert.True(player.openUrl(TestData.MakeWav(Path.Combine(dir, "tone.wav"), 5)));
            // Before play is called, the state is -1.
            Assert.Equal(-1, player._State);
            player.play();
            // WaitFor polls the condition until it holds or the timeout in milliseconds passes;
            // time-changed shows that playback is running.
            Assert.True(TestData.WaitFor(() => player._State == VlcConstClose.MediaPlayerTimeChanged, 5000));
            Assert.True(player._IsPlayer);
            Assert.True(player.isPause());
            player.SetVolume(40);
            Assert.True(TestData.WaitFor(() => player.GetVolume() == 40, 2000));
            player.VlcMute(true);
            Assert.True(player._Mute);
            player.Pause();
            Assert.True(TestData.WaitFor(() => player._State == VlcConstClose.MediaPlayerPaused, 3000));
            Assert.False(player._IsPlayer);
            player.Stop();
            Assert.True(TestData.WaitFor(() => player._State == VlcConstClose.MediaPlayerStopped, 3000));
            player.Close();
            // Once the player is closed, a snapshot request returns false.
            Assert.False(player.TakeSnapShot(dir + "/", "closed"));
        }

        [Fact]
        public void Player_TakesASnapshotOfVideo()
        {
            string png = TestData.MakePng(Path.Combine(dir, "image.png"));
            VlcPlayerBas player = new VlcPlayerBas(Application.StartupPath + "\\plugins");
            player.openUrl(png);
            player.play();
            Assert.True(TestData.WaitFor(() => player._State == VlcConstClose.MediaPlayerTimeChanged, 5000));
            // The snapshot is retried until a frame can be captured, and ".jpg" is appended to the
            // given name.
            Assert.True(TestData.WaitFor(() => player.TakeSnapShot(dir + "/", "shot"), 3000));
            Assert.True(File.Exists(Path.Combine(dir, "shot.jpg")));
            player.Close();
        }
    }
}

/*
 * Loads live-stream sources from the 直播源 table into a four-column list and checks each one by
 * playing it. Construction sets the static MainForm, builds the controls, hands the list to
 * Sharing, reads the configuration and then loads rows. The start button copies names and
 * addresses off the list and gives them to a background thread. That thread drives one
 * VlcPlayerBas through every address in turn and marshals each row update back with Invoke.
 * Colours, timeout, screenshots and region lookup all come from Sharing.configure.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using VlcPlayer;

namespace M3U8Detection
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// 主窗体实例
        /// </summary>
        public static Form1 MainForm;

        private DoubleBufferListView listView;
        private Button startButton;

        /// <summary>
        /// Order matters: listView exists only after InitializeComponent, and LoadSources runs
        /// after readconfigure because it colours rows with Sharing.configure.originalColor.
        /// </summary>
        public Form1()
        {
            MainForm = this;
            InitializeComponent();
            Sharing.List = listView;
            Sharing.readconfigure();
            LoadSources();
        }

        /// <summary>
        /// 读取直播源表,填充列表
        /// </summary>
        private void LoadSources()
        {
            // A null reader, which AccessClass gives for a missing table or an unopened file, adds
            // no rows; any exception is written with WriteBug and the connection is still closed
            // in finally.
            AccessClass access = new AccessClass(Sharing.ConnectText);
            try
            {
                OleDbDataReader reader = access.ReadFullTable("直播源");
                if (reader != null)
                {
                    while (reader.Read())
                    {
                        ListViewItem item = listView.Items.Add(reader[0].ToString());
                        // Two empty subitems reserve the region and state columns, so SetRegion
                        // and SetState can index SubItems[2] and [3] later.
                        item.SubItems.AddRange(new[] { reader[1].ToString(), string.Empty, string.Empty });
                        item.ForeColor = Sharing.configure.originalColor;
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:读取直播源,原因:{0}", ex.Message));
            }
            finally
            {
                access.CloseConnection();
            }
        }

        #region 检测

        private void startButton_Click(object sender, EventArgs e)
        {
            // Stays disabled until Detection re-enables it at the end, so a second click cannot
            // start another thread while one runs.
            startButton.Enabled = false;
            // Names and addresses are copied here on the UI thread because the worker must not
            // read ListView items itself.
            string[] names = new string[listView.Items.Count];
            string[] addresses = new string[listView.Items.Count];
            for (int index = 0; index < names.Length; index++)
            {
                names[index] = listView.Items[index].Text;
                addresses[index] = listView.Items[index].SubItems[1].Text;
            }
            // A background thread does not keep the process alive after the form closes.
            new Thread(() => Detection(names, addresses)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 逐个播放直播源,按结果标记每行(在后台线程)
        /// </summary>
        private void Detection(string[] names, string[] addresses)
        {
            VlcPlayerBas player = new VlcPlayerBas(Application.StartupPath + "\\plugins");
            DocumentCompleted setState = SetState;
            DocumentCompleted setRegion = SetRegion;
            // Region lookup happens only when configure.IP is set; otherwise inquiry stays null
            // and the region column stays empty.
            IPinquiry inquiry = Sharing.configure.IP ? new IPinquiry() : null;
            for (int index = 0; index < addresses.Length; index++)
            {
                // Invoke runs the update on the UI thread and waits for it, so each row is marked
                // 检测中 before its source is opened.
                Invoke(setState, index, "检测中");
                if (inquiry != null)
                {
                    Invoke(setRegion, index, inquiry.inquiry(addresses[index]));
                }
                player.openUrl(addresses[index]);
                player.play();
                string state = "超时";
                Stopwatch watch = Stopwatch.StartNew();
                // overtime is in milliseconds: with 20000, the loop polls the player state about
                // 400 times at 50 ms before leaving the state as 超时.
                while (watch.ElapsedMilliseconds < Sharing.configure.overtime)
                {
                    // Playback time advancing counts as 有效; an error or a stop before that counts
                    // as 无效.
                    if (player._State == VlcConstClose.MediaPlayerTimeChanged)
                    {
                        state = "有效";
                        break;
                    }
                    if (player._State == VlcConstClose.MediaPlayerEncounteredError || player._State == VlcConstClose.MediaPlayerStopped)
                    {
                        state = "无效";
                        break;
                    }
                    Thread.Sleep(50);
                }
                // Screenshots are taken only of sources found valid, named after the row's name,
                // into the screenshot folder under the startup directory.
                if (state == "有效" && Sharing.configure.screenshot)
                {
                    player.TakeSnapShot(Path.Combine(Application.StartupPath, "screenshot") + Path.DirectorySeparatorChar, names[index]);
                }
                //停止后等待Stopped,以免迟到的事件标记下一个源
                player.Stop();
                watch.Restart();
                while (player._State != VlcConstClose.MediaPlayerStopped && watch.ElapsedMilliseconds < Sharing.configure.overtime)
                {
                    Thread.Sleep(50);
                }
                Invoke(setState, index, state);
            }
            player.Close();
            // Re-enabling the button marks the end of a run; tests wait on this.
            Invoke(new MethodInvoker(() => startButton.Enabled = true));
        }

        /// <summary>
        /// 设置行归属地
        /// </summary>
        private void SetRegion(int index, string Text)
        {
            listView.Items[index].SubItems[2].Text = Text;
        }

        /// <summary>
        /// 设置行状态及颜色
        /// </summary>
        private void SetState(int index, string Text)
        {
            ListViewItem item = listView.Items[index];
            item.SubItems[3].Text = Text;
            // Any text other than the three named states, in practice 超时, gets the overtime
            // colour.
            switch (Text)
            {
                case "检测中":
                    item.ForeColor = Sharing.configure.detectionColor;
                    break;
                case "有效":
                    item.ForeColor = Sharing.configure.availabilityColor;
                    break;
                case "无效":
                    item.ForeColor = Sharing.configure.invalidColor;
                    break;
                default:
                    item.ForeColor = Sharing.configure.overtimeColor;
                    break;
            }
        }

        #endregion

        #region 窗体设计

        private void InitializeComponent()
        {
            listView = new DoubleBufferListView();
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.Columns.Add("名称");
            listView.Columns.Add("地址");
            listView.Columns.Add("归属地");
            listView.Columns.Add("状态");
            startButton = new Button();
            startButton.Dock = DockStyle.Top;
            startButton.Text = "开始检测";
            startButton.Click += new EventHandler(startButton_Click);
            Controls.Add(listView);
            Controls.Add(startButton);
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(640, 480);
            Text = "M3U8Detection";
        }

        #endregion
    }
}

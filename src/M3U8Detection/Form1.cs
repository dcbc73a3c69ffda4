using System;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;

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
            AccessClass access = new AccessClass(Sharing.ConnectText);
            try
            {
                OleDbDataReader reader = access.ReadFullTable("直播源");
                if (reader != null)
                {
                    while (reader.Read())
                    {
                        ListViewItem item = listView.Items.Add(reader[0].ToString());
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
            Controls.Add(listView);
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(640, 480);
            Text = "M3U8Detection";
        }

        #endregion
    }
}

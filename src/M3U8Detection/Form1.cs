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

/*
 * Builds a small demo window: a ComboBox turned into a ColorPicker whose selection updates a
 * label, and three buttons wired to ShutDownSys.Shut, Restart and Logout through AddButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using colorPicker;
using shutDown;

namespace example
{
    /// <summary>
    /// 示例: ComboBox 做成 ColorPicker, 选色时显示十六进制与颜色代码; 三个按钮关机、重启、注销
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form { Text = "ColorPicker / ShutDownSys", ClientSize = new Size(360, 110) };
            ComboBox box = new ComboBox { Location = new Point(10, 10), Width = 200 };
            Label label = new Label { Location = new Point(220, 14), AutoSize = true };
            form.Controls.Add(box);
            form.Controls.Add(label);
            ColorPicker picker = new ColorPicker(box);
            picker.SelectColorChanged += delegate
            {
                // Shows the selected colour both as the hex string from _getHex and as the integer
                // from _ColorInt, refreshed on every SelectColorChanged.
                label.Text = picker._getHex + "  " + picker._ColorInt;
            };
            AddButton(form, "关机", 10, ShutDownSys.Shut);
            AddButton(form, "重启", 120, ShutDownSys.Restart);
            AddButton(form, "注销", 230, ShutDownSys.Logout);
            Application.Run(form);
        }

        /// <summary>
        /// Places a 100-pixel-wide button at the given left offset on the shared row at y 60 and
        /// runs the given action on each click.
        /// </summary>
        private static void AddButton(Form form, string text, int left, Action click)
        {
            Button button = new Button { Text = text, Location = new Point(left, 60), Width = 100 };
            button.Click += delegate { click(); };
            form.Controls.Add(button);
        }
    }
}

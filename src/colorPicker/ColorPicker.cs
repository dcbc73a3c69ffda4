/*
 * Turns a WinForms ComboBox into a colour chooser. The constructors hook its draw and selection
 * events, fill it with every KnownColor name in reverse order or with names the caller gives, and
 * select the first item. Each item is painted as a bordered swatch from Color.FromName. Each
 * selection change stores that colour in SelectedColor and raises SelectColorChanged, and _getHex
 * and _ColorInt format the stored colour.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace colorPicker
{
    /// <summary>主要公开属性&事件
    /// ======================
    ///  属性
    /// _SelectedColor 结果
    /// SelectColorChanged 下拉事件
    /// ======================
    /// </summary>
    public class ColorPicker
    {
        private Color SelectedColor;
        private ComboBox colorPickerBox;

        public Color _SelectedColor
        {
            get { return SelectedColor; }
            set { SelectedColor = value; }
        }

        public bool Selected(string ColorName)
        {
            try
            {
                // True only means no exception occurred. A name that matches no item need not
                // change the selection, and a null name throws and gives false.
                colorPickerBox.Text = ColorName.Trim();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public event EventHandler SelectColorChanged;

        #region
        public ColorPicker(ComboBox comBox)
        {
            colorPickerBox = comBox;
            colorPickerBox.DrawItem += new DrawItemEventHandler(colorPickerBox_DrawItem);
            colorPickerBox.SelectedIndexChanged += new EventHandler(colorPickerBox_SelectedIndexChanged);
            // The handlers are hooked before the first item is selected, but no subscriber can
            // exist yet, so that selection only sets SelectedColor and notifies nobody.
            colorPickerBox.DropDownStyle = ComboBoxStyle.DropDown;
            // AddComponent switches the style to DropDownList, so the DropDown style set just
            // before never stays in effect.
            AddComponent();
        }

        public ColorPicker(ComboBox comBox, List<string> colorList)
        {
            colorPickerBox = comBox;
            colorPickerBox.DrawItem += new DrawItemEventHandler(colorPickerBox_DrawItem);
            colorPickerBox.SelectedIndexChanged += new EventHandler(colorPickerBox_SelectedIndexChanged);
            colorPickerBox.DropDownStyle = ComboBoxStyle.DropDown;
            // An empty colorList makes the selection of index 0 throw, so the constructor fails.
            AddComponent(colorList);
        }

        private void AddComponent(List<string> colorList)
        {
            // Owner drawing means the control shows only what DrawItem paints, which is a swatch
            // without the colour name.
            colorPickerBox.DrawMode = DrawMode.OwnerDrawFixed;
            colorPickerBox.DropDownStyle = ComboBoxStyle.DropDownList;
            colorPickerBox.BeginUpdate();
            // Clear before adding
            colorPickerBox.Items.Clear();
            foreach (string text in colorList)
            {
                colorPickerBox.Items.Add(text);
            }
            colorPickerBox.EndUpdate();
            colorPickerBox.SelectedIndex = 0;
        }

        private void AddComponent()
        {
            colorPickerBox.DrawMode = DrawMode.OwnerDrawFixed;
            colorPickerBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            colorPickerBox.BeginUpdate();
            // Clear before adding
            colorPickerBox.Items.Clear();
            Array storedValues = Enum.GetValues(typeof(KnownColor));
            // Adds names from the last KnownColor value back to the first, so item 0, the initial
            // selection, is the enum's last member.
            for (int i = (storedValues.GetLength(0) - 1); i >= 0; i--)
            {
                colorPickerBox.Items.Add(storedValues.GetValue(i).ToString());
            }
            colorPickerBox.EndUpdate();
            colorPickerBox.SelectedIndex = 0;
        }

        private void colorPickerBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to paint, for example while the list is empty.
            if (e.Index < 0)
                return;
            // Create a region for drawing the color box
            Rectangle region = e.Bounds;
            // Get name of color
            string colStr = colorPickerBox.Items[e.Index].ToString();
            // Create the brush that will draw the color box
            SolidBrush brush = new SolidBrush(Color.FromName(colStr));
            // Shrink the size of the color box
            region.Inflate(-1, -1);
            // Color.FromName gives an all-zero transparent colour for a name it doesn't know, so
            // such an item shows only its black border.
            e.Graphics.FillRectangle(brush, region);
            e.Graphics.DrawRectangle(Pens.Black, region);
            brush.Dispose();
        }

        private void colorPickerBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedColor follows the chosen item, not the items that are painted.
            SelectedColor = Color.FromName(colorPickerBox.Text);
            // The picker, not the ComboBox, is passed as the sender.
            if (SelectColorChanged != null) SelectColorChanged(this, e);
        }

        #endregion

        #region
        /// <summary>返回十六进制颜色(#ADB8C9)</summary>
        public string _getHex
        {
            get
            {
                // Alpha is dropped, and a colour rebuilt from R, G and B has no name, so ToHtml
                // returns hex digits: Red becomes #FF0000, and an unknown name gives #000000.
                return System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(SelectedColor.R, SelectedColor.G, SelectedColor.B));
            }
        }

        /// <summary>返回颜色代码(-3875894)</summary>
        public int _ColorInt
        {
            get
            {
                // Packs alpha, red, green and blue into one int, so any opaque colour is negative:
                // opaque white is -1, and an unknown name gives 0.
                return SelectedColor.ToArgb();
            }
            set
            {

            }
        }
        #endregion
    }
}

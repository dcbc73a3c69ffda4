/*
 * A ListView that turns on double buffering and whole-paint drawing in its constructor, so redraws
 * during list updates do not flicker.
 */
using System.Windows.Forms;

namespace M3U8Detection
{
    /// <summary>
    /// 双缓冲ListView,刷新时不闪烁
    /// </summary>
    public class DoubleBufferListView : ListView
    {
        public DoubleBufferListView()
        {
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }
    }
}

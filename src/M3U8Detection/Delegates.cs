namespace M3U8Detection
{
    /// <summary>
    /// 参数
    /// </summary>
    /// <param name="Text"></param>
    public delegate void Callback(string Text);
    /// <summary>
    /// 文档完成
    /// </summary>
    /// <param name="lx"></param>
    /// <param name="Text"></param>
    public delegate void DocumentCompleted(int lx,string Text);
}

/*
 * Wraps a native video engine behind a small playback API: the constructor creates the engine
 * instance and a media player from marshalled option strings and hooks five engine events to
 * handlers. Callers then bind a window handle, open a URL, play, and poll state, volume and mute.
 * The engine events write into the shared `State` field, which `openUrl` resets to -1 so that the
 * next Playing event is accepted. Most calls catch exceptions, log them with `Sharing.WriteBug`,
 * keep the message in `errorTxt` and return a neutral value instead of throwing. `Close` stops
 * playback, releases the native handles and zeroes the player handle.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using M3U8Detection;

namespace VlcPlayer
{
    public class VlcPlayerBas
    {
        /// <summary>
        /// True only when the instance, the player, the event manager and all five event bindings
        /// were created without an exception; false when the constructor threw.
        /// </summary>
        private bool isAxVlcNew;
        public bool _IsAxVlcNew
        {
            get { return isAxVlcNew; }
        }

        /// <summary>
        /// Holds the value last passed to a `VlcMute` call that did not throw; it is not read back
        /// from the engine.
        /// </summary>
        private bool mute;
        public bool _Mute
        {
            get { return mute; }
        }

        #region VLC前置变量

        /// <summary>
        /// Instance, player and event manager are created once in the constructor; the media handle
        /// is replaced on each `openUrl`.
        /// </summary>
        private IntPtr libvlc_instance = IntPtr.Zero; //VLC 实例
        private IntPtr libvlc_media_player = IntPtr.Zero; //vlc 媒体播放器句柄
        private IntPtr libvlc_media = IntPtr.Zero; //vlc 媒体播放媒体媒体句柄
        private IntPtr event_manager = IntPtr.Zero; //事件句柄

        #endregion VLC前置变量结束

        #region 定义结构体

        /// <summary>
        /// `StructureToPtr` writes the 11 `IntPtr` slots one after another in unmanaged memory,
        /// which gives the native side an array of string pointers; only the first six slots are
        /// filled and the rest stay zero.
        /// </summary>
        internal struct PointerToArrayOfPointerHelper
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]//设定了结构体的大小
            public IntPtr[] pointers;
        }

        #endregion 定义结构体

        #region 构造函数   参数(文本,错误)
        /// <summary> videoLan控件 2014年10月18日 </summary>
        /// <param name="pluginPath">插件位置</param>
        public VlcPlayerBas(string pluginPath)
        {
            string pluginPathOption = "--plugin-path=" + pluginPath;
            // Six strings, so `libvlc_new` is told to read six pointers from the eleven-slot
            // block.
            string[] MyVlcOptions = new string[] 
            { 
            "-I",                   //dummy使用哑界面，意味着没有提供图形界面交互（注：语法很简单-I 和 --intf // dummy,表示控制模式是dummy——无交互模式）
            "dummy",                //Interface抑制输出到屏幕完全与静音模式相反	
            "--ignore-config",      //不使用VLC的配置文件——确保你浏览任何文件	
            "--no-video-title",     //全屏时不显示电影的名字	
            pluginPathOption,       //插件配置路径
            "--sap-timeout=30000",
            }; //虚拟桌面播放参数

            PointerToArrayOfPointerHelper PointerToArrayOfPointer;
            PointerToArrayOfPointer.pointers = new IntPtr[11];

            for (int i = 0; i < MyVlcOptions.Length; i++)
            {
                // Each option is copied into unmanaged ANSI memory; the `finally` block frees
                // these copies after the native call returns, on both the success and the failure
                // path.
                PointerToArrayOfPointer.pointers[i] = Marshal.StringToHGlobalAnsi(MyVlcOptions[i]);
            }

            IntPtr DataPtr = IntPtr.Zero;
            try
            {
                // The size is 11 pointers, for example 44 bytes in a 32-bit process and 88 in a
                // 64-bit one.
                int byteSize = Marshal.SizeOf(typeof(PointerToArrayOfPointerHelper));
                DataPtr = Marshal.AllocHGlobal(byteSize);
                // `false` because `DataPtr` is freshly allocated and holds no earlier structure to
                // free.
                Marshal.StructureToPtr(PointerToArrayOfPointer, DataPtr, false);

                libvlc_instance = VlcDllClass.libvlc_new(MyVlcOptions.Length, DataPtr);//1创建VLC播放器

                // The order matters: the player needs the instance, and the event manager comes
                // from the player, so events can only be attached after both exist.
                libvlc_media_player = VlcDllClass.libvlc_media_player_new(libvlc_instance);
                event_manager = VlcDllClass.libvlc_media_player_event_manager(libvlc_media_player);

                // Each delegate is kept in a field so the garbage collector cannot reclaim it
                // while the engine still holds the function pointer made from it.
                Playing = new Event(Vlc_MediaPlayerPlaying);
                bindingPlayEvent(Playing, VlcConstClose.MediaPlayerPlaying);

                Stopped = new Event(Vlc_MediaPlayerStopped);
                bindingPlayEvent(Stopped, VlcConstClose.MediaPlayerStopped);

                Error = new Event(Vlc_MediaPlayerEncounteredError);
                bindingPlayEvent(Error, VlcConstClose.MediaPlayerEncounteredError);

                TimeChanged = new Event(Vlc_MediaPlayerTimeChanged);
                bindingPlayEvent(TimeChanged, VlcConstClose.MediaPlayerTimeChanged);

                Paused = new Event(Vlc_MediaPlayerPaused);
                bindingPlayEvent(Paused, VlcConstClose.MediaPlayerPaused);

                isAxVlcNew = true;
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:播放器构造函数,原因:{0}", ex.Message));
                errorTxt = ex.Message;
                isAxVlcNew = false;
            }
            finally
            {
                // The loop runs to index `Length` (6), which is an unused zero slot; the zero
                // check skips it and any slot left unallocated.
                for (int i = 0; i < MyVlcOptions.Length + 1; i++)
                {
                    if (PointerToArrayOfPointer.pointers[i] != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(PointerToArrayOfPointer.pointers[i]);
                    }
                }

                if (DataPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(DataPtr);
                }
            }
        }

        #endregion 构造函数

        #region  各种播放事件

        private string errorTxt = string.Empty;
        /// <summary>
        /// Holds libvlc event IDs as states, plus -1, which means a URL was opened but no Playing
        /// event has arrived yet; it starts as Stopped.
        /// </summary>
        private int State = VlcConstClose.MediaPlayerStopped;
        public int _State
        {
            get { return State; }
            set { State = value; }
        }
        private Event Stopped;
        private Event Playing;
        private Event Error;
        private Event TimeChanged;
        private Event Paused;

        //时间、进度条发生变化时使用

        private void Vlc_MediaPlayerTimeChanged()
        {
            //播放状态
            if (State == VlcConstClose.MediaPlayerPlaying)
            {
                // Only the first time change after Playing moves the state, so TimeChanged means
                // playback has actually advanced; later time events leave it unchanged.
                State = VlcConstClose.MediaPlayerTimeChanged;
            }
        }

        private void Vlc_MediaPlayerEncounteredError()
        {
            State = VlcConstClose.MediaPlayerEncounteredError;
        }

        private void Vlc_MediaPlayerStopped()
        {
            State = VlcConstClose.MediaPlayerStopped;
        }

        private void Vlc_MediaPlayerEndReached()
        {
            State = VlcConstClose.MediaPlayerStopped;
        }

        private void Vlc_MediaPlayerPlaying()
        {
            // Playing is accepted from Mediaopen (-1), after a new URL is opened, and from Paused,
            // when play resumes a paused media.
            if (State == VlcConstClose.Mediaopen || State == VlcConstClose.MediaPlayerPaused)
            {
                State = VlcConstClose.MediaPlayerPlaying;
            }
        }

        public void Vlc_MediaPlayerPaused()
        {
            try
            {
                State = VlcConstClose.MediaPlayerPaused;
            }
            catch { }
        }

        #endregion

        #region 滑动进度条等相应事件

        // 绑定一个Vlc事件

        public IntPtr bindingPlayEvent(Event PlayEvent, int EventIdentification)
        {
            try
            {
                // Attaches the delegate's native function pointer with no user data and returns
                // whatever the engine call returns; the constructor ignores that value.
                return VlcDllClass.libvlc_event_attach(this.event_manager, (IntPtr)EventIdentification,
                    Marshal.GetFunctionPointerForDelegate(PlayEvent), IntPtr.Zero);
            }
            catch (Exception)
            {
                // A failed attach is reported as `(IntPtr)9` instead of as an exception.
                return (IntPtr)9;
            }
        }

        #endregion 时间绑定结束

        #region VLC方法结束

        //释放资源
        public void Close()
        {
            try
            {
                // Playback is stopped first when it is running, and only then are the native
                // handles released.
                if (VlcDllClass.libvlc_media_player_is_playing(libvlc_media_player))
                {
                    VlcDllClass.libvlc_media_player_stop(libvlc_media_player);
                }

                VlcDllClass.libvlc_release(libvlc_instance);
                VlcDllClass.libvlc_media_player_release(libvlc_media_player);

                // Both paths zero the player handle, so `Pause` and `TakeSnapShot`, which check
                // for zero, do nothing afterwards.
                libvlc_media_player = IntPtr.Zero;
            }
            catch (Exception)
            {
                libvlc_media_player = IntPtr.Zero;
            }
        }

        #region 播放方法结束

        public void binding(int drawable)
        {
            // `drawable` is the target window's handle; call this before `play` so that the video
            // is drawn in that window.
            VlcDllClass.libvlc_media_player_set_hwnd(libvlc_media_player, drawable); //绑定控件句柄
        }

        public bool openUrl(string UrlText)
        {
            IntPtr content = IntPtr.Zero;
            try
            {
                // Setting Mediaopen (-1) arms the Playing handler for the new media.
                State = VlcConstClose.Mediaopen;
                byte[] urlBytes = System.Text.Encoding.UTF8.GetBytes(UrlText);
                content = Marshal.AllocHGlobal(urlBytes.Length + 1);
                Marshal.Copy(urlBytes, 0, content, urlBytes.Length);
                Marshal.WriteByte(content, urlBytes.Length, 0);

                libvlc_media = VlcDllClass.libvlc_media_new_location(libvlc_instance, content); //2根据播放内容生成实例
                VlcDllClass.libvlc_media_player_set_media(libvlc_media_player, libvlc_media); //2设置你之前绑定好的播放内容
                // The player now holds the media, so this local reference is dropped straight
                // away.
                VlcDllClass.libvlc_media_release(libvlc_media); //销毁实例

                // Success is judged only by whether the returned media handle is non-zero.
                return libvlc_media != IntPtr.Zero;
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:开始url,原因:{0}", ex.Message));
                errorTxt = ex.Message;
                return false;
            }
            finally
            {
                if (content != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(content);
                }
            }
        }

        private bool IsHttp(string Txt)
        {
            try
            {
                Regex r = new Regex("^https{0,1}://",RegexOptions.IgnoreCase | RegexOptions.Compiled);
                Match m = r.Match(Txt);
                return m.Value.Length > 0;
            }
            catch
            {
                return false;
            }
        }

        public void play()
        {
            try
            {
                // Plays whatever media `openUrl` last set on the player.
                VlcDllClass.libvlc_media_player_play(libvlc_media_player); //3开始播放
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:vlc开始播放,原因:{0}", ex.Message));
                errorTxt = ex.Message;
            }
        }

        #endregion 播放方法结束

        #region 停止方法结束
        /// <summary>
        /// 开线程执行防止进度条崩溃闪屏
        /// </summary>
        public void Stop()
        {
            try
            {
                // Only the native stop call runs on the new thread, so the caller is not held up
                // while the engine stops. A background thread does not keep the process alive once
                // the main threads have ended.
                new Thread(() => VlcDllClass.libvlc_media_player_stop(libvlc_media_player)) { IsBackground = true }.Start(); //8
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:vlc停止播放,原因:{0}", ex.Message));
                errorTxt = ex.Message;
            }
        }

        #endregion 停止方法结束  


        #region 暂停播放

        public void Pause()
        {
            try
            {
                // Skipped after `Close`, which zeroes the handle.
                if (libvlc_media_player != IntPtr.Zero)
                {
                    VlcDllClass.libvlc_media_player_pause(libvlc_media_player);
                }
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:Vlc暂停,原因:{0}", ex.Message));
                errorTxt = ex.Message;
            }
        }

        #endregion

        #region 判断正在播放的媒体是否支持暂停

        public bool isPause()
        {
            try
            {
                // Asks the engine whether the current media can be paused; false is returned on an
                // exception.
                return VlcDllClass.libvlc_media_player_can_pause(libvlc_media_player);
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:正在播放的媒体是否支持暂停,原因:{0}", ex.Message));
                errorTxt = ex.Message;
                return false;
            }
        }

        public bool _IsPlayer
        {
            get
            {
                try
                {
                    // Reads the engine's own playing flag rather than the `State` field.
                    return VlcDllClass.libvlc_media_player_is_playing(libvlc_media_player);
                }
                catch (Exception ex)
                {
                    Sharing.WriteBug(string.Format("发生位置:是否可播放,原因:{0}", ex.Message));
                    errorTxt = ex.Message;
                    return false;
                }
            }
        }

        #endregion

        #region 获取音量

        public int GetVolume()
        {
            try
            {
                // Returns -1 on an exception so callers can tell a failure apart from a volume of
                // 0.
                return VlcDllClass.libvlc_audio_get_volume(libvlc_media_player).ToInt32();
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:获取音量,原因:{0}", ex.Message));
                errorTxt = ex.Message;
                return -1;
            }
        }

        #endregion

        #region 视屏截图

        /// <summary>
        /// libvlc_video_take_snapshot这个函数使用错误　无法截图　写一个文件名就好了
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool TakeSnapShot(string path, string name)
        {
            try
            {
                string FileSaveName = null;
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                // The target folder is created when it is missing, so the first snapshot into a
                // new folder does not fail.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // `path` and `name` are joined with no separator, so `path` must end with one; for
                // example, "D:\shots\" plus "cam1" gives "D:\shots\cam1.jpg". The UTF-8 bytes are
                // then decoded with the system default encoding.
                byte[] t = System.Text.Encoding.UTF8.GetBytes(path + name);
                FileSaveName = System.Text.Encoding.Default.GetString(t) + ".jpg";

                // Stream 0 is used, width and height are 0, and only a return value of 0 counts as
                // success.
                if (
                    VlcDllClass.libvlc_video_take_snapshot(libvlc_media_player, 0, FileSaveName.ToCharArray(), 0, 0) ==
                    0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception) //截图错误
            {
                return false;
            }
        }

        #endregion

        #region 设置音量

        /// <summary>设置音量</summary>
        /// <param name="volume">音量</param>
        public void SetVolume(int volume)
        {
            try
            {
                VlcDllClass.libvlc_audio_set_volume(libvlc_media_player, volume);
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:设置音量,原因:{0}", ex.Message));
                errorTxt = ex.Message;
            }
        }

        #endregion

        #region 设置静音

        /// <summary>
        /// 设置静音
        /// </summary>
        /// <param name="Mute">是否静音</param>
        public void VlcMute(bool Mute)
        {
            try
            {
                VlcDllClass.libvlc_audio_set_mute(libvlc_media_player, Mute);
                // The field is updated only after the native call has returned without throwing.
                mute = Mute;
            }
            catch (Exception ex)
            {
                Sharing.WriteBug(string.Format("发生位置:设置或取消静音,原因:{0}", ex.Message));
                errorTxt = ex.Message;
            }
        }

        #endregion

        #endregion VLC方法结束

    } //End Class
}

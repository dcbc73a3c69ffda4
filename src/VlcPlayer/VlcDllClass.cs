/*
 * Declares a parameterless Event delegate, a set of named integer codes for media player states
 * plus three negative codes of the program's own, and the P/Invoke entry points into libvlc and
 * winmm. Every libvlc import uses the cdecl convention and passes instances, players, media and
 * event managers as IntPtr handles, so the calling code owns their lifetimes. A handle from
 * libvlc_new feeds libvlc_media_player_new and the media constructors, and media is attached with
 * libvlc_media_player_set_media before libvlc_media_player_play.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace VlcPlayer
{
    public delegate void Event();

    /// <summary>
    /// RULES OF USING LIBVLC.DLL methods
    /// 1. All strings you pass to libvlc MUST be UTF-8 encoded and by-reference(char*);
    ///     libvlc modifies the string(or parts thereof) if the parameter is not consted!
    /// 2. 'length' string is supposed to include the terminating zero-character in all Libvlc methods;
    ///    "def\0" should be passed to specify a string with 3 chars in it
    ///    
    /// NOTE: if any structs contain string members you will need to be cautious about encoding-
    ///       could change after marshaling to an unmanaged struct if not converted to UTF-8 beforehand
    /// </summary>
    public static class VlcConstClose
    {
        #region consts
        public const int MediaPlayerPlaying = 260;
        public const int MediaPlayerBuffering = 259;
        public const int MediaPlayerPaused = 261;
        public const int MediaPlayerStopped = 262;
        public const int MediaPlayerTimeChanged = 267;
        public const int MediaPlayerEncounteredError = 266;
        public const int MediaPlayerEndReached = 265;
        /// <summary>
        /// The three negative codes can never equal any positive code in this class, so they never
        /// collide with the event codes above.
        /// </summary>
        public const int Mediaopen = -1; //使用 时间显示
        public const int StopProcess = -2;
        public const int PrepareStop = -3;
        #endregion
    }

    /// <summary>
    /// 导入非托管的VLC.dll
    /// use For VlcPlayer
    /// </summary>
    public static class VlcDllClass
    {
        #region
        /// <summary>
        /// argc and argv describe an array of argc C string pointers; 0 and IntPtr.Zero start with
        /// default options. A zero result means the instance could not be created.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr libvlc_new(int argc, IntPtr argv);

        /// <summary>
        /// Needs a non-zero instance from libvlc_new. The player is freed with
        /// libvlc_media_player_release, and the instance with libvlc_release only after its players
        /// and media.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr libvlc_media_player_new(IntPtr  libvlc_instance);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_release(IntPtr libvlc_instance);

        /// <summary>
        /// drawable receives a window handle as a 32-bit integer, and video then renders into that
        /// window.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_media_player_set_hwnd(IntPtr libvlc_mediaplayer, Int32 drawable);

        /// <summary>
        /// path must point to a null-terminated string built by the caller. This overload takes a
        /// network location, while libvlc_media_new_path takes a local file path.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr libvlc_media_new_location(IntPtr libvlc_instance, IntPtr path);

        /// <summary>
        /// The player keeps its own reference to the media, so the media handle can be released
        /// with libvlc_media_release after this call.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_media_player_set_media(IntPtr libvlc_media_player, IntPtr libvlc_media);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_media_player_play(IntPtr libvlc_mediaplayer);

        /// <summary>
        /// Parses the media synchronously, which has to happen before libvlc_media_get_duration can
        /// report a length.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_media_parse(IntPtr libvlc_media);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr libvlc_media_new_path(IntPtr libvlc_instance, IntPtr path);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr libvlc_media_event_manager(IntPtr libvlc_media);

        /// <summary>
        /// i_event_type is an IntPtr, so a code such as MediaPlayerPlaying is passed as new
        /// IntPtr(260). f_callback must be a function pointer made from a delegate that the caller
        /// keeps referenced while it is attached; if the garbage collector frees that delegate,
        /// libvlc calls into freed memory.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr libvlc_event_attach(IntPtr p_event_manager, IntPtr i_event_type, IntPtr f_callback, IntPtr userdata);

        /// <summary>
        /// Returns the playback position in milliseconds.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern long libvlc_media_player_get_time(IntPtr libvlc_mediaplayer);

        /// <summary>
        /// The bool results are read as 4-byte integers, nonzero meaning true, which matches the
        /// int that libvlc returns.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool libvlc_media_player_is_seekable(IntPtr libvlc_media_player);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool libvlc_media_player_can_pause(IntPtr libvlc_media_player);

        /// <summary>
        /// Event managers belong to their player or media and are not released on their own.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr libvlc_media_player_event_manager(IntPtr libvlc_media_player);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_media_player_stop(IntPtr libvlc_mediaplayer);

        /// <summary>
        /// Toggles between paused and playing; it has no effect when libvlc_media_player_can_pause
        /// is false.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_media_player_pause(IntPtr libvlc_mediaplayer);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr libvlc_audio_get_volume(IntPtr libvlc_media_player);

        /// <summary>
        /// volume is a percentage, where 100 is the normal level.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_audio_set_volume(IntPtr libvlc_media_player, int volume);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_audio_set_mute(IntPtr libvlc_media_player, bool mute);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool libvlc_media_player_is_playing(IntPtr libvlc_media_player);

        /// <summary>
        /// num selects the video output, usually 0, and a width and height of 0 keep the source
        /// size.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int libvlc_video_take_snapshot(IntPtr libvlc_media_player, int num, char[] filepath, int i_width, int i_height);

        /// <summary>
        /// Returns the length in milliseconds, or -1 while it is unknown.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern long libvlc_media_get_duration(IntPtr libvlc_media);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_media_player_release(IntPtr libvlc_mediaplayer);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern void libvlc_media_release(IntPtr libvlc_media_inst);

        /// <summary>
        /// isFullScreen is passed as an int, 1 for on and 0 for off.
        /// </summary>
        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_set_fullscreen(IntPtr libvlc_media_player, int isFullScreen);

        [DllImport("libvlc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void libvlc_media_add_option(IntPtr p_md, string psz_option);
        #endregion

        /// <summary>
        /// 设置指定镜像单声道的消息函数的音量。
        /// </summary>
        /// <param name="deviceid"></param>
        /// <param name="volume">2的字节表示音量，低排序作为左通道和高位的权限频道。</param>
        [DllImport("winmm", CallingConvention = CallingConvention.StdCall)]
        public static extern void waveOutSetVolume(int deviceid, int volume);
    }
}

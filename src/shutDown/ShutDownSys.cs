/*
 * Shuts down, restarts or logs off Windows through Win32 calls. Shutdown and restart first enable
 * the shutdown privilege on the current process token, then call `ExitWindowsEx`. `Shut` also
 * starts one background thread that asks for the shutdown again every 21 seconds for as long as
 * the process lives. Logoff skips the privilege step.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace shutDown
{
    public class ShutDownSys
    {
        #region 调用API

        public const int SE_PRIVILEGE_ENABLED = 0x00000002;
        public const int TOKEN_QUERY = 0x00000008;
        public const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        public const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";


        /// <summary>
        /// Flag values for `ExitWindowsEx`; only logoff, shutdown and reboot are used here.
        /// </summary>
        public const int EWX_LOGOFF = 0x0000, EWX_SHUTDOWN = 0x0001, EWX_REBOOT = 0x0002, EWX_FORCE = 0x0004, EWX_POWEROFF = 0x0008, EWX_FORCEIFHUNG = 0x0010;

        /// <summary>
        /// Mirrors a token-privileges block with one entry: a 4-byte count, an 8-byte LUID and
        /// 4-byte attributes, packed to 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        internal static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, ExactSpelling = true, SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool LookupPrivilegeValueA(string host, string name, ref long pluid);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, ExactSpelling = true, SetLastError = true)]
        internal static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true, SetLastError = true)]
        internal static extern bool ExitWindowsEx(int flg, int rea);

        #endregion

        #region 提升权限

        public static void myAdjustTokenPrivileges()
        {
            TokPriv1Luid luid;
            //进程的伪句柄
            IntPtr htok = GetCurrentProcess();
            IntPtr phtok = IntPtr.Zero;

            //得到进程令牌句柄，必须有查询（TOKEN_QUERY）和调整权限（TOKEN_ADJUST_PRIVILEGES）两个权限
            OpenProcessToken(htok, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref phtok);

            //只有一个LUID结构，设置为1
            luid.Count = 1;
            // Zeroed before `LookupPrivilegeValueA` fills in the LUID of the shutdown privilege.
            luid.Luid = 0;

            //设置为允许该权限
            luid.Attr = SE_PRIVILEGE_ENABLED;

            //修改特权
            LookupPrivilegeValueA(null, SE_SHUTDOWN_NAME, ref luid.Luid);
            // `false` keeps the other privileges unchanged; no buffer for the previous state is
            // passed, so the length is 0. The return values of these calls are not checked.
            AdjustTokenPrivileges(phtok, false, ref luid, 0, IntPtr.Zero, IntPtr.Zero);
        }

        #endregion

        #region 关机操作
        public static void Shut()
        {
            myAdjustTokenPrivileges();
            // Requests a shutdown right after the privilege is enabled in this process's token.
            ExitWindowsEx(EWX_SHUTDOWN, 0xFFFF);
            //出现意外
            new Thread(new ThreadStart(() =>
            {
                overTime();
            })) {IsBackground = true}.Start();
        }


        /// <summary>
        /// Counts one-second sleeps; on the 21st, `num &gt; 20` holds, the counter resets and
        /// the shutdown is asked for again, without another thread. The loop never ends, so it
        /// runs until the process goes away.
        /// </summary>
        private static void overTime()
        {
            int num = 0;
            while (true)
            {
                num++;
                Thread.Sleep(TimeSpan.FromSeconds(1));
                if (num > 20)
                {
                    num = 0;
                    myAdjustTokenPrivileges();
                    ExitWindowsEx(EWX_SHUTDOWN, 0xFFFF);
                }
            }
                    
        }
        #endregion

        #region 重启操作

        public  static void Restart()
        {
            // A reboot needs the same shutdown privilege as a shutdown.
            myAdjustTokenPrivileges();
            ExitWindowsEx(EWX_REBOOT, 0xFFFF);
        }

        #endregion

        #region 注销操作

        public static void Logout()
        {
            // No privilege step here, because logging off does not need the shutdown privilege.
            ExitWindowsEx(EWX_LOGOFF, 0xFFFF);
        }

        #endregion
    }
}

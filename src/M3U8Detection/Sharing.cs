/*
 * Loads the checker's settings from an INI file in the startup folder into the shared configure
 * struct, and applies saved window size, position and column widths to Form1.MainForm and the
 * shared List view. Both of those must be assigned before readconfigure runs, or the rest of its
 * reads are skipped. The other static helpers are independent of each other. They quote text for
 * SQL literals, DES-encrypt and decrypt strings as Base64, empty a folder, trim the process
 * working set and append to a size-capped log file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Initialization;
 
namespace M3U8Detection
{
    /// <summary>
    /// 共享类
    /// </summary>
    public static class Sharing
    {
        //配置结构
        public struct configureProperty {
            /// <summary>
            /// 默认颜色
            /// </summary>
            public Color originalColor;
            /// <summary>
            /// 检测中颜色
            /// </summary>
            public Color detectionColor;
            /// <summary>
            /// 无效颜色
            /// </summary>
            public Color invalidColor;
            /// <summary>
            ///有效颜色
            /// </summary>
            public Color availabilityColor;
            /// <summary>
            /// 超时颜色
            /// </summary>
            public Color overtimeColor;
            /// <summary>
            /// 超时时间
            /// </summary>
            public int overtime;
            /// <summary>
            /// IP反查取得
            /// </summary>
            public bool IP;
            /// <summary>
            /// 截图
            /// </summary>
            public bool screenshot;
        }
        /// <summary>
        /// 配置字段
        /// </summary>
        public static configureProperty configure;
        /// <summary>
        /// 连接字段
        /// </summary>
        public static string ConnectText=@"Provider=Microsoft.Jet.OLEDB.4.0 ;Data Source="+Application.StartupPath+"\\直播源.mdb";
        /// <summary>
        /// DLLImport
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize); 
        /// <summary>
        /// 公共List
        /// </summary>
        public static DoubleBufferListView List;
        /// <summary>
        /// 读配置
        /// </summary>
        public static void readconfigure()
        {
            // Defaults are assigned before the try, so any field not reached before an exception
            // keeps these values instead of a zero Color or zero timeout.
            IniFile ini = new IniFile(Application.StartupPath + @"/Initialization.ini");
            configure.availabilityColor =Color.FromName("Black");
            configure.detectionColor=Color.FromName("Blue");
            configure.invalidColor=Color.FromName("Red");
            configure.originalColor=Color.FromName("Black");
            configure.overtimeColor=Color.FromName("Fuchsia");
            configure.overtime=20000;
            configure.IP=true;
            configure.screenshot=false;
            try
            {
                configure.availabilityColor = Color.FromName(ini.GetKeyText("配色","有效色","Black"));
                configure.detectionColor = Color.FromName(ini.GetKeyText("配色","检测色","Blue"));
                configure.invalidColor = Color.FromName(ini.GetKeyText("配色", "无效色", "Red"));
                configure.originalColor = Color.FromName(ini.GetKeyText("配色", "默认色", "Black"));
                configure.overtimeColor = Color.FromName(ini.GetKeyText("配色", "超时色", "Fuchsia"));
                // The INI stores seconds and the field holds milliseconds, so the default 20
                // becomes 20000, matching the preset above.
                configure.overtime = 1000 * ini.GetKeyInt("检测", "超时", 20);
                configure.IP = ini.GetKeyBool("检测", "IP", true);
                // Screenshot mode is read only on the machine whose name equals this literal;
                // everywhere else it stays false.
                if (Environment.MachineName.Equals("devbox.example"))
                {
                    configure.screenshot = ini.GetKeyBool("检测", "截图", false);
                }
                Form1.MainForm.Height = ini.GetKeyInt("exe", "Height", Form1.MainForm.Height);
                Form1.MainForm.Width = ini.GetKeyInt("exe", "Width", Form1.MainForm.Width);
                // Entries are applied to List columns by position, so "138,270,108,98" sets
                // columns 0 to 3. An entry that fails int.TryParse leaves that column's width
                // unchanged.
                string[] columns = ini.GetKeyText("exe", "Columns", @"138,270,108,98").Split(',');
                for (int index = 0; index < columns.Length; index++) {
                    int size = 0;
                    if (int.TryParse(columns[index],out size)){
                        List.Columns[index].Width = size;
                    }
                }
                
                // The saved Left and Top are applied only when the WindowState key is false.
                if(!ini.GetKeyBool("exe", "WindowState", false)){
                Form1.MainForm.Left = ini.GetKeyInt("exe", "Left", Form1.MainForm.Left);
                Form1.MainForm.Top = ini.GetKeyInt("exe", "Top", Form1.MainForm.Top);
                }
            }
            catch
            {
                
            }
            finally
            {
                // Running in finally ensures the screenshot folder exists even when reading the
                // INI threw, and the catch above drops that exception.
                if (!Directory.Exists(Application.StartupPath + @"\screenshot"))
                {
                    Directory.CreateDirectory(Application.StartupPath + @"\screenshot");
                }
            }
        }

         ///<summary>
         ///删除文件夹及其内容
         ///</summary>
         ///<param name="srcPath"></param>
        public static void DeleteDir(string srcPath)
         {
             // Only the contents of srcPath are removed; the folder itself stays. Subfolders are
             // deleted recursively, and any IO failure is rethrown to the caller.
             try
             {
                 DirectoryInfo dir = new DirectoryInfo(srcPath);
                 FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //返回目录中所有文件和子目录
                 foreach (FileSystemInfo i in fileinfo)
                 {
                     if (i is DirectoryInfo)            //判断是否文件夹
                     {
                         DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                         subdir.Delete(true);          //删掉目录
                     }
                     else
                     {
                         File.Delete(i.FullName);      //删掉文件
                     }
                 }
             }
             catch (Exception e)
             {
                throw;
             }
         }

         /// <summary>
         /// SQL处理函数
         /// </summary>
         /// <param name="SQLTEXT">待处理字符串</param>
         /// <returns>带单引号字符串</returns>
        public static string OfSqlText(string SQLTEXT)
        {
            // Doubling each single quote and wrapping the result in quotes turns it's into
            // 'it''s', which is ready to concatenate into an SQL statement. A null argument
            // throws.
            return "'"+SQLTEXT.Replace("'", "''")+"'";
        }

        /// <summary>
        /// 默认密钥向量 
        /// </summary>
        private static string encryptKey = "KEY1";
       
        /// <summary>
        ///  DES加密字符串
        /// </summary>
        /// <param name="str">待加密字字符串</param>
        /// <returns>加密后字符串</returns>
        public static string Encrypt(string str)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // encryptKey has four characters, so UTF-16 encoding gives the 8 bytes DES needs. The
            // same bytes serve as both key and IV.
            byte[] key = System.Text.Encoding.Unicode.GetBytes(encryptKey);
            // Input is UTF-16, so "ab" gives 4 bytes. Padding fills them to one 8-byte block,
            // which Base64 turns into 12 characters.
            byte[] inputByteArray = Encoding.Unicode.GetBytes(str);
            MemoryStream ms = new MemoryStream();
            //CryptoStreamMode.Write  流用于写入时进行加密
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, key), CryptoStreamMode.Write);//CryptStream	已定义用于将数据流链接到加密转换的流。
            cs.Write(inputByteArray, 0, inputByteArray.Length);//将字节序列块写入当前 CryptoStream。
            // Without FlushFinalBlock the padded last block would never reach ms, and the output
            // would be truncated.
            cs.FlushFinalBlock();//导致缓冲区中的任何最终数据块都被写入底层流
            return Convert.ToBase64String(ms.ToArray());//写入基础流后，使用 MemoryStream 对象的 ToArray 方法取得字节数组。 
        }

        /// <summary>
        /// 清理内存
        /// </summary>
        public static void ClearMemory()
        {
            // Waiting for finalizers after the collection lets objects freed by finalizers be
            // released before the working set is trimmed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1 for both sizes asks Windows to remove as many pages as possible from
                // the working set. The call is made only on NT-family platforms.
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
            }
        }

        /// <summary> 
        /// DES字符串解密方法 
        /// </summary> 
        /// <param name="str">待解密字符串</param>
        /// <returns>解密后字符串</returns>
        public static string Decrypt(string str)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] key = System.Text.Encoding.Unicode.GetBytes(encryptKey);
            // str must be Base64 output of Encrypt. Text that is not Base64 throws
            // FormatException, and bytes that were not produced with the same key fail padding
            // with a CryptographicException.
            byte[] inputByteArray = Convert.FromBase64String(str);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, key), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            // Decoding uses UTF-16 to mirror Encrypt; a different encoding would give garbled
            // text.
            return System.Text.Encoding.Unicode.GetString(ms.ToArray());
        }


        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="Bugstring">日志信息</param>
        public static void WriteBug(string Bugstring)
        {
            // Each message is appended with a CRLF, creating Bug.txt if it is missing.
            File.AppendAllText(Application.StartupPath + "\\Bug.txt", Bugstring + "\r\n");
            // The size is checked after appending. Once the file passes 229376 bytes the whole log
            // is deleted, including the message just written, and logging restarts empty on the
            // next call.
            if (File.ReadAllBytes(Application.StartupPath + "\\Bug.txt").Length > 229376)
            { 
                File.Delete(Application.StartupPath + "\\Bug.txt");
            }
        }
    }
}

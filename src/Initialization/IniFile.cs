/*
 * Reads and writes INI settings for one file path, either through the kernel32 profile functions
 * imported below or by editing the file text directly. Lookups and single-value writes go through
 * GetPrivateProfileString and WritePrivateProfileString. Section and item deletion and the section
 * and key listings instead load the whole file as GB2312 and search it with IndexOf or a regex,
 * and the deletions then write it back. The path is shared state: set it through the constructor
 * or _iniFilePath before any other instance call. The typed getters wrap GetKeyText and fall back
 * to the caller's default, and the static members repeat the lookups for a path given per call.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Initialization
{
    /// <summary>
    /// Public instance members turn exceptions into false, an empty list or the caller's default,
    /// so a missing file and a failed read look the same to callers.
    /// </summary>
    class IniFile //引用方式：  [DllImport("kernel32")]
    {
        #region 导入DLL方法

        /// <summary>
        /// Declared without CharSet, so strings marshal as ANSI and the ANSI entry point is bound.
        /// The function copies at most size - 1 characters into retVal and writes def there when
        /// the key is missing.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,
            int size, string filePath);
        /// <summary>
        /// For this API a null val deletes the key and a null key deletes the whole section.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        #endregion

        //属性
        public string _iniFilePath { get { return iniFilePath; } set { iniFilePath = value; } }
        //所实例化的文件所在的路径
        string iniFilePath = string.Empty;

        /// <summary>ini构造
        /// ============
        /// iniPath为完整的ini文件绝对路径
        /// ============ 
        /// </summary>
        public IniFile(string iniPath)
        {
            // A missing file is created empty right away, but the result is not reported, so later
            // calls must still expect the file to be absent.
            iniFilePath = iniPath;
            if (!File.Exists(iniFilePath))
            {
                foundIni(false);//文件不存在就创建该文件
            }
        }
        /// <summary>
        /// Leaves the path empty. With an empty path File.Exists is false and foundIni fails, so
        /// SetKeyText and both delete methods return false until _iniFilePath is assigned.
        /// </summary>
        public IniFile()
        {
        }

        #region 文件操作

        /// <summary>创建并打开(创建指定文件为空文本)
        /// =========
        /// ifIniExist为否则文件不存在时才创建
        /// 否则是直接创建文件
        /// =========   
        /// </summary>
        public bool foundIni(bool ifIniExist)
        {
            try
            {
                // With ifIniExist false an existing file is left untouched and reported as
                // present; with true the file is replaced even when it exists.
                if (!ifIniExist)
                {
                    if (File.Exists(iniFilePath))
                    {
                        return true;
                    }
                }
                // Writes no text in GB2312, which has no byte order mark, so the file ends up zero
                // bytes long and any earlier content is lost.
                File.WriteAllText(iniFilePath, null, Encoding.GetEncoding("gb2312"));
                // Checks for the file again instead of trusting the write, so true means the file
                // is there afterwards.
                return File.Exists(iniFilePath) ? true : false;
            }
            catch { return false; }
        }

        /// <summary>返回文件字符串编码，如果获取不到则返回GB2312编码类型
        /// ========
        /// 编码获取:
        /// 3byte bom文件开始UTF-8
        /// 4byte bom文件开始Unicode little endian
        /// ======== 
        /// </summary>
        public Encoding _getEncoded
        {
            // The detected encoding is only reported. The text-editing methods below read and
            // write GB2312 whatever this returns.
            get
            {
                // GB2312 is also the result for every exception, including a missing file or a
                // UTF-8 scan that ends in the middle of a character.
                Encoding encodingType = Encoding.GetEncoding("gb2312");
                try
                {
                    using (FileStream fs = new FileStream(iniFilePath, FileMode.Open, FileAccess.Read))
                    {
                        // Files of 3 bytes or fewer are never inspected and keep the GB2312 default.
                        // The stream is closed on every path, also when GetType throws.
                        if (fs.Length > 3)
                        {
                            encodingType = GetType(fs);
                        }
                        return encodingType;
                    }
                }
                catch { return Encoding.GetEncoding("gb2312"); }
            }
        }

        /// <summary>返回指定文件的字符串编码，如果获取不到则返回GB2312编码类型
        /// ========
        /// 编码获取:
        /// 3byte bom文件开始UTF-8
        /// 4byte bom文件开始Unicode little endian
        /// ========
        /// </summary>
        public Encoding getEncoded(string filePath)
        {
            // Same detection as _getEncoded, but for any path and without touching iniFilePath; an
            // unreadable file or one of 3 bytes or fewer gives GB2312.
            Encoding encodingType = Encoding.GetEncoding("gb2312");
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    if (fs.Length > 3)
                    {
                        encodingType = GetType(fs);
                    }
                    return encodingType;
                }
            }
            catch { return Encoding.GetEncoding("gb2312"); }
        }

        /// <summary>ini文件获取支持编码
        /// ===========
        /// 编码获取
        /// 4byte bom文件开始Unicode little endian
        /// 3byte bom文件开始UTF-8
        /// utf-8无bom编码字符检验(未进行bom判断具体实现)
        /// Utf(0xEF 0xBB 0xBF)或者Unicode(FF FE)或者Unicode big endian(FE FF)
        /// ===========
        /// </summary>
        private Encoding GetType(FileStream fs)
        {
            //若UTF-8试读取最前三字节获取判断默认使用UTF-8编码
            BinaryReader reader = new BinaryReader(fs, Encoding.Default);
            // Takes the first three bytes; the callers only pass streams longer than 3 bytes, so
            // all three entries exist. The reader is not disposed, so fs stays open for the Seek
            // and the second reader below.
            byte[] buffer = reader.ReadBytes(3);
            //超过127为非ascii字节(wps多出一个空格)时判断utf8编码类型，低于127证明文本格式为ANSI(类型unknow)
            if (buffer[0] >= 0xEF)//0xEF=239
            {
                // For EF BB BF the scan counts three leading 1 bits in 0xEF and accepts BB and BF
                // as continuation bytes, so UTF-8 is returned. FE and FF have seven and eight
                // leading 1 bits, over the limit of six, so the scan answers false and the tests
                // below choose between the two UTF-16 encodings. Three bytes that start a longer
                // character, such as F0 9F 98, make IsUTF8Bytes throw, and the callers' catch
                // returns GB2312.
                if (IsUTF8Bytes(buffer) || (buffer[0] == 0xEF && buffer[1] == 0xBB && buffer[2] == 0xBF))
                {
                    return System.Text.Encoding.UTF8;
                }
                else if (buffer[0] == 0xFE && buffer[1] == 0xFF)
                {
                    return Encoding.BigEndianUnicode;
                }
                else if (buffer[0] == 0xFF && buffer[1] == 0xFE)
                {
                    return Encoding.Unicode;
                }
                else
                {
                    // Any other lead byte from 0xEF up that is neither valid UTF-8 nor a UTF-16
                    // mark falls back to Encoding.Default.
                    return Encoding.Default;
                }
            }
            else
            {
                // Rewinds because the three bytes already read must be seen again by the mark
                // check that follows.
                fs.Seek(0, SeekOrigin.Begin);
                return GetEncodingWithBomUtf8(fs, Encoding.Default);
            }
        }

        /// <summary>ini文件获取支持编码
        /// ===========
        /// 编码获取:
        /// 4byte bom文件开始Unicode little endian
        /// 3byte bom文件开始UTF-8
        /// utf-8无bom根据第一个非空英文符号判断编码(该文件无bom默认使用utf-8有则已改正)
        /// ===========
        /// </summary>
        private Encoding GetEncodingWithBomUtf8(Stream fs, Encoding defaultEncoding)
        {
            // Starts from the caller's default, which survives only when no mark matches and the
            // file as a whole is not valid UTF-8.
            Encoding retVal = defaultEncoding;

            // Disposing this reader also closes fs, so the stream can't be used after this method
            // returns.
            using (var br = new BinaryReader(fs))
            {
                // Four bytes always exist here, because this method is only reached for files
                // longer than 3 bytes.
                var bom = br.ReadBytes(4);
                // The UTF-16 marks only match together with the exact third byte tested (00 after
                // FE FF, 0x41 after FF FE); any other third byte falls through to the UTF-8 scan.
                if (bom[0] == 0xFE && bom[1] == 0xFF && bom[2] == 0x00)
                {
                    retVal = Encoding.BigEndianUnicode;
                }
                else if (bom[0] == 0xFF && bom[1] == 0xFE && bom[2] == 0x41)
                {
                    retVal = Encoding.Unicode;
                }
                else if (bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
                {
                    retVal = Encoding.UTF8;
                }
                else
                {
                    //无BOM时，其余内容为合法UTF-8则使用UTF-8，否则使用默认编码
                    int length;
                    int.TryParse(fs.Length.ToString(), out length);
                    // Rewinds and reads the whole file, the 4 bytes already taken included, so a
                    // character that spans them is checked whole. A file longer than int.MaxValue
                    // leaves length at 0, so nothing is checked and the default wins.
                    fs.Seek(0, SeekOrigin.Begin);
                    bom = br.ReadBytes(length);//使用BinaryReader时若不将文件读取完又会跳过一个文件数据排查性质
                    // Plain ASCII is valid UTF-8, so a file holding only a=1 and line breaks comes
                    // back as UTF-8, not as the default.
                    if (IsUTF8Bytes(bom))
                    {
                        retVal = Encoding.UTF8;
                    }
                }
            }
            return retVal;
        }

        /// <summary>utf-8无bom编码字符检验
        /// </summary>
        private bool IsUTF8Bytes(byte[] data)
        {
            // Holds how many bytes the current character still needs, counting the one being read;
            // 1 means the next byte must begin a new character. Bytes below 0x80 keep it at 1.
            int charByteCounter = 1;//计算当前正分析的字符应还有的字节数  
            byte curByte;//当前分析的字节.  
            for (int i = 0; i < data.Length; i++)
            {
                curByte = data[i];
                if (charByteCounter == 1)
                {
                    if (curByte >= 0x80)
                    {
                        //判断当前  
                        while ((((curByte <<= 1) & 0x80) != 0))
                        {
                            // Counts the lead byte's leading 1 bits. For C3 (110xxxxx) one shift
                            // leaves a set top bit and the next does not, so the counter becomes
                            // 2.
                            charByteCounter++;
                        }
                        //标记位首位若为非0 则至少以2个1开始 如:110XXXXX...........1111110X  
                        if (charByteCounter == 1 || charByteCounter > 6)
                        {
                            // A count of 1 comes from a stray continuation byte (10xxxxxx), and a
                            // count above 6 comes from FE or FF; either rejects the data.
                            return false;
                        }
                    }
                }
                else
                {
                    //若是UTF-8 此时第一位必须为1  
                    if ((curByte & 0xC0) != 0x80)
                    {
                        return false;
                    }
                    // Each accepted continuation byte lowers the count, so a two-byte character
                    // brings it back to 1.
                    charByteCounter--;
                }
            }
            // Data that ends inside a multi-byte character throws instead of returning false. The
            // exception reaches the catch in the encoding getters, which return GB2312.
            if (charByteCounter > 1)
            {
                throw new Exception("非预期的byte格式");
            }
            return true;
        }
        #endregion

        #region (kernel32.dll)WRITE/READ 操作
        /// <summary>有重复项时返回最先检测到的项的值
        /// =============
        /// lpApplicationName   类分散
        /// lpKeyName           项名
        /// initial             返回值
        /// =============
        /// 文本格式无"\"
        /// </summary>
        public string GetKeyText(string lpApplicationName, string lpKeyName, string initial)
        {
            try
            {
                // The buffer holds 255 characters, so at most 254 come back and a longer value is
                // cut short.
                StringBuilder temp = new StringBuilder(255);
                // The API's return count is ignored. A missing section or key yields initial
                // through the def argument. A null section or key makes the API fill the buffer
                // with null-separated names, and the StringBuilder keeps only the first of them.
                GetPrivateProfileString(lpApplicationName, lpKeyName, initial, temp, 255, iniFilePath);

                return temp.ToString();
            }
            catch { return initial; }


        }
        /// <summary>
        /// Same lookup with an empty default, so a missing key and an empty value both return an
        /// empty string.
        /// </summary>
        public string GetKeyText(string lpApplicationName, string lpKeyName)
        {
            try
            {
                StringBuilder temp = new StringBuilder(255);
                GetPrivateProfileString(lpApplicationName, lpKeyName, "", temp, 255, iniFilePath);

                return temp.ToString();
            }
            catch { return ""; }
        }

        /// <summary>设置指定ini项的值
        /// ============
        /// lpApplicationName   类
        /// lpKeyName           项名
        /// textValue           项值
        /// ============   
        /// </summary>
        public bool SetKeyText(string lpApplicationName, string lpKeyName, string textValue)
        {
            try
            {
                if (!File.Exists(iniFilePath))
                {
                    // The file is created empty only when it is missing; if that fails, nothing is
                    // written.
                    if (!foundIni(false))
                    {
                        return false; //文件不存在时创建文件，失败则返回false
                    }
                }

                WritePrivateProfileString(lpApplicationName, lpKeyName, textValue, iniFilePath); //设置指定项的值

                // Success is judged by reading the value back. A value over 254 characters reads
                // back cut short and gives false even though it was written. A null value deletes
                // the key and then compares an empty string with null, which also gives false.
                return GetKeyText(lpApplicationName, lpKeyName) == textValue ? true : false; //验证是否成功返回true或者false
            }
            catch
            {
                return false;
            }
        }

        /// <summary>将指定iniPath类删除
        /// =======
        /// lpApplicationName   删除的类
        /// =======
        /// 文本格式无"[]"
        /// </summary>
        public bool DeletelpApplication(string lpApplicationName)
        {
            try
            {
                if (!File.Exists(iniFilePath))
                {
                    return false;//文件不存在，返回失败
                }
                // Reads as GB2312 whatever encoding the file has, and writes it back the same way
                // below.
                string iniText = File.ReadAllText(iniFilePath, Encoding.GetEncoding("gb2312"));
                // Takes the first place where the bracketed name occurs anywhere in the text.
                int seekIdx = iniText.IndexOf("[" + lpApplicationName + "]");
                if (seekIdx > -1)
                {
                    string lastContent = string.Empty;
                    // The section runs from its header up to the next line that starts with '[',
                    // or to the end of the file. Everything in that span is dropped.
                    int lastIdx = iniText.IndexOf("\n[", seekIdx + lpApplicationName.Length + 1);
                    if (lastIdx == -1)
                    {
                        // With no later header the section runs to the end of the file;
                        // lastContent stays empty, so everything from the header on is dropped.
                        lastIdx = iniText.Length - seekIdx;
                    }
                    else
                    {
                        // Keeps the text from the next header's '[' onward, and the line break
                        // before it goes with the section. For "[a]\r\nx=1\r\n[b]", deleting a
                        // finds lastIdx 9 and leaves "[b]".
                        lastContent = iniText.Substring(lastIdx + 1);
                    }
                    // Text before the header, including the line break that ends the previous
                    // line, is kept as is.
                    string newText = iniText.Substring(0, seekIdx) + lastContent;
                    File.WriteAllText(iniFilePath, newText, Encoding.GetEncoding("gb2312"));
                }
                else
                {
                    return false;//未查找到该类，返回失败
                }
                return true;

            }
            catch { return false; }
        }

        /// <summary>将指定iniPath类下的项删除(value设置不变)
        /// ==============
        /// lpApplicationName   类
        /// lpKeyName           项名
        /// ==============
        /// 文本格式无"="
        /// </summary>
        public bool DeleteIniItem(string lpApplicationName, string lpKeyName)
        {
            try
            {
                if (!File.Exists(iniFilePath))
                {
                    return false;
                }
                // Writes a marker value into the key through the API, which creates the key in the
                // right section if needed, so the line to remove can be found by searching the
                // text for the marker.
                SetKeyText(lpApplicationName, lpKeyName, "QXZ5478538908543521");
                string iniText = File.ReadAllText(iniFilePath, Encoding.GetEncoding("gb2312"));
                int seekIdx = iniText.IndexOf("[" + lpApplicationName + "]");
                int lastIdx = iniText.IndexOf("\n[", seekIdx + lpApplicationName.Length + 1);
                // The search starts at index 1 and takes the first occurrence of the marker in the
                // file.
                int ItemSeekIdx = iniText.IndexOf("QXZ5478538908543521", 1);
                // firstIdx is the line break that ends the previous line and nextIdx the one that
                // ends the marker line; cutting the span between them removes the item line plus
                // one line break. For "[a]\r\nk=v\r\nz=1", key k gets the marker, firstIdx is 4,
                // and the result is "[a]\r\nz=1".
                int firstIdx = iniText.LastIndexOf("\n", ItemSeekIdx);
                int nextIdx = iniText.IndexOf("\n", ItemSeekIdx);
                //判断查到的项是否在制定区域
                if (ItemSeekIdx < seekIdx || (lastIdx != -1 && nextIdx > lastIdx))
                {
                    return false;
                }
                string lastContent = string.Empty;
                if (nextIdx == -1)
                {
                    // When the item is on the last line, nothing after it is kept.
                    nextIdx = iniText.Length;
                }
                else
                {
                    lastContent = iniText.Substring(nextIdx);
                }
                string newText = iniText.Substring(0, firstIdx) + lastContent;
                File.WriteAllText(iniFilePath, newText, Encoding.GetEncoding("gb2312"));
                return true;
            }
            catch { return false; }

        }

        /// <summary>返回该ini文件中类list
        /// 
        /// </summary>
        public List<string> GetApplicationNameList()
        {
            List<string> ApplicationName = new List<string>();
            // A missing file gives an empty list, not an error.
            if (!File.Exists(iniFilePath))
            {
                return ApplicationName;
            }
            //创建输入流，并指定编码
            StreamReader sr = null;
            try
            {
                string rLine = string.Empty;
                // This StreamReader constructor still honours a byte order mark, so only files
                // without a mark are decoded as GB2312.
                sr = new StreamReader(iniFilePath, Encoding.GetEncoding("gb2312"));
                while (!sr.EndOfStream)
                {
                    rLine = sr.ReadLine();
                    // Accepts lines whose first character is '[' and that hold a ']' after it, and
                    // the last test compares ']' with that opening '['. Indented headers are
                    // skipped.
                    if (rLine.Length > 0 && rLine.Substring(0, 1) == "[" && rLine.IndexOf("]") > 0 && string.Compare(rLine.Substring(rLine.IndexOf("]"), 1), rLine.Substring(0, 1)) > 0)
                    {
                        // The name is the text between the first '[' and the first ']': "[net] ;x"
                        // gives net, and "[]" gives an empty name.
                        ApplicationName.Add(rLine.Substring(1, (rLine.IndexOf("]") - 1)));
                    }
                }
                return ApplicationName;
            }
            catch { return ApplicationName; }
            finally
            {
                if (sr != null)
                {
                    //关闭输入流
                    sr.Close();
                }
            }
        }

        /// <summary>返回该ini文件指定类中的key list
        /// 
        /// </summary>
        public List<string> GetKeyNameList(string lpApplicationName)
        {
            List<string> keyNameList = new List<string>();
            try
            {
                if (!File.Exists(iniFilePath))
                {
                    return keyNameList;
                }
                string iniText = File.ReadAllText(iniFilePath, Encoding.GetEncoding("gb2312"));
                int firstIdx = iniText.IndexOf("[" + lpApplicationName + "]");
                if (firstIdx == -1)
                {
                    return keyNameList;
                }
                // As in DeletelpApplication, the span ends at the line break before the next line
                // that starts with '['.
                int lastIdx = iniText.IndexOf("\n[", firstIdx + lpApplicationName.Length + 1);
                //可用splitText代替(string.split判断"=")
                string splitText = string.Empty;
                if (lastIdx == -1)
                {
                    splitText = iniText.Substring(firstIdx); ;
                }
                else
                {
                    int length = lastIdx - firstIdx;
                    splitText = iniText.Substring(firstIdx, length);
                }
                // A section with no '=' anywhere in it has no keys.
                if (splitText.IndexOf('=') == -1)
                {
                    return keyNameList;
                }

                // Each line's text up to its first '=' is a key name; a '=' inside a value adds
                // nothing.
                Regex re = new Regex(@"^(.+?)=", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                MatchCollection mc = re.Matches(splitText);
                if (mc.Count < 1)
                {
                    return keyNameList;
                }
                for (int i = 0; i < mc.Count; i++)
                {
                    // Names are kept as written, without trimming, so "k = v" gives "k " and
                    // duplicates appear once per line. A commented line such as ;a=b counts as
                    // well.
                    keyNameList.Add(mc[i].Groups[1].Value);
                }

                return keyNameList;
            }
            catch { return keyNameList; }

        }

        /// <summary>ini解析为int
        /// </summary>
        public int GetKeyInt(string lpApplicationName, string lpKeyName, int initial)
        {
            // A missing key reads as an empty string, which fails to parse and returns initial; so
            // do text like 12abc and numbers with group separators such as 1,000.
            string text = GetKeyText(lpApplicationName, lpKeyName);
            int result = 0;
            if (int.TryParse(text, out result))
            {
                return result;
            }
            return initial;
        }
        /// <summary>ini解析为double
        /// </summary>
        public double GetKeyDouble(string lpApplicationName, string lpKeyName, double initial)
        {
            try
            {
                string text = GetKeyText(lpApplicationName, lpKeyName);
                double result = 0;
                // double.TryParse uses the current culture, so the same text can give different
                // numbers under different regional settings.
                if (double.TryParse(text, out result))
                {
                    return result;
                }
                return initial;
            }
            catch { return initial; }
        }
        /// <summary>ini解析为float
        /// </summary>
        public float GetKeyFloat(string lpApplicationName, string lpKeyName, float initial)
        {
            try
            {
                string text = GetKeyText(lpApplicationName, lpKeyName);
                float result = 0;
                if (float.TryParse(text, out result))
                {
                    return result;
                }
                return initial;
            }
            catch { return initial; }
        }
        /// <summary>ini解析为bool
        /// </summary>
        public bool GetKeyBool(string lpApplicationName, string lpKeyName, bool initial)
        {
            try
            {
                string text = GetKeyText(lpApplicationName, lpKeyName);
                bool result = initial;
                // Only true and false in any letter case, or the two Chinese words matched below,
                // are recognised; 1, yes or a missing key return initial.
                switch (text.ToLower())
                {
                    case "true":
                        result = true;
                        break;
                    case "false":
                        result = false;
                        break;
                    case "假":
                        result = false;
                        break;
                    case "真":
                        result = true;
                        break;
                    default:
                        result = initial;
                        break;
                }
                return result;
            }
            catch { return initial; }
        }

        #endregion

        #region (kernel32.dll)友元WRITE/READ 操作

        public static string GetKeyText(string iniPath, string lpApplicationName, string lpKeyName, string initial)
        {
            try
            {
                StringBuilder temp = new StringBuilder(255);
                // Works on the path passed in and ignores iniFilePath; the same 254-character
                // limit applies.
                GetPrivateProfileString(lpApplicationName, lpKeyName, initial, temp, 255, iniPath);

                return temp.ToString();
            }
            catch { return initial; }
        }

        /// <summary>设置指定ini项的值iniPath("c:\\root\\config.ini")
        /// </summary>
        public static bool SetKeyText(string iniPath, string lpApplicationName, string lpKeyName, string textValue)
        {
            try
            {
                //文件不存在时创建文件 并设置默认值
                if (!File.Exists(iniPath))
                    File.WriteAllText(iniPath, " ", System.Text.Encoding.GetEncoding("gb2312"));
                // A missing file is first created holding one space in GB2312, not empty as
                // foundIni makes it. The check reads back with an empty default, so an empty
                // textValue counts as success whenever no exception is thrown.
                WritePrivateProfileString(lpApplicationName, lpKeyName, textValue, iniPath); //设置指定项的值
                return GetKeyText(iniPath, lpApplicationName, lpKeyName, "") == textValue ? true : false; //返回验证设置成功
            }
            catch
            {
                return false;
            }

        }


        /// <summary>ini解析为int
        /// </summary>
        public static int GetKeyInt(string iniPath, string lpApplicationName, string lpKeyName, int initial)
        {
            // Missing or non-numeric values return initial.
            string text = GetKeyText(iniPath, lpApplicationName, lpKeyName, "");
            int result = 0;
            if (int.TryParse(text, out result))
            {
                return result;
            }
            return initial;
        }
        /// <summary>ini解析为bool
        /// </summary>
        public static bool GetKeyBool(string iniPath, string lpApplicationName, string lpKeyName, bool initial)
        {
            try
            {
                // The default passed to the API is initial.ToString(), True or False, which
                // lower-cases into a matching case, so a missing key returns initial just as the
                // instance version does.
                string text = GetKeyText(iniPath, lpApplicationName, lpKeyName, initial.ToString());
                bool result = initial;
                switch (text.ToLower())
                {
                    case "true":
                        result = true;
                        break;
                    case "false":
                        result = false;
                        break;
                    case "假":
                        result = false;
                        break;
                    case "真":
                        result = true;
                        break;
                    default:
                        result = initial;
                        break;
                }
                return result;
            }
            catch { return initial; }
        }
        #endregion
    }
}

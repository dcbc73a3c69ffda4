/*
 * Checks IniFile on files in the temporary folder: typed reads with defaults, writes through
 * instance and static forms, emptying, deleting keys and sections, listing names, and working out
 * a file's encoding from its bytes. Files are written as GB2312 unless the test writes raw bytes.
 */
using System;
using System.IO;
using System.Text;
using Initialization;
using Xunit;

namespace M3U8Detection.Tests
{
    public class IniFileTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");

        public void Dispose()
        {
            File.Delete(path);
        }

        /// <summary>
        /// Writes the text as GB2312 before opening, so the IniFile sees an existing file.
        /// </summary>
        private IniFile Write(string text)
        {
            File.WriteAllText(path, text, Encoding.GetEncoding("gb2312"));
            return new IniFile(path);
        }

        [Fact]
        public void TypedReadsAndWrites_WithChineseNames()
        {
            IniFile ini = new IniFile(path);
            // The constructor creates a missing file.
            Assert.True(File.Exists(path));
            Assert.True(ini.SetKeyText("检测", "超时", "5"));
            Assert.True(ini.SetKeyText("检测", "截图", "真"));
            Assert.True(ini.SetKeyText("配色", "有效色", "Green"));
            Assert.True(ini.SetKeyText("检测", "比例", "1.5"));
            // Writing 超时 again replaces its value in place; the key list below still holds it once
            // and first.
            Assert.True(ini.SetKeyText("检测", "超时", "7"));
            Assert.Equal("Green", ini.GetKeyText("配色", "有效色", "Black"));
            Assert.Equal("Black", ini.GetKeyText("配色", "无效色", "Black"));
            // A missing key gives the given default, and with no default the result is an empty
            // string.
            Assert.Equal("", ini.GetKeyText("无此节", "超时"));
            Assert.Equal(7, ini.GetKeyInt("检测", "超时", 20));
            // A value that is not a number, such as 真, gives the default 20 rather than failing.
            Assert.Equal(20, ini.GetKeyInt("检测", "截图", 20));
            Assert.True(ini.GetKeyBool("检测", "截图", false));
            // 真 reads as true, while 7 does not read as true.
            Assert.False(ini.GetKeyBool("检测", "超时", false));
            Assert.Equal(1.5, ini.GetKeyDouble("检测", "比例", 0));
            Assert.Equal(1.5f, ini.GetKeyFloat("检测", "比例", 0));
            Assert.Equal(2.5, ini.GetKeyDouble("检测", "截图", 2.5));
            // 写入的文件是 GB2312, 与 IniFile 自己的文本读取一致
            Assert.Equal(new[] { "检测", "配色" }, ini.GetApplicationNameList());
            Assert.Equal(new[] { "超时", "截图", "比例" }, ini.GetKeyNameList("检测"));
        }

        [Fact]
        public void StaticForms_CreateTheFileAndReadBack()
        {
            Assert.True(IniFile.SetKeyText(path, "exe", "Width", "800"));
            // Section and key names match regardless of case.
            Assert.Equal("800", IniFile.GetKeyText(path, "EXE", "width", ""));
            Assert.Equal(800, IniFile.GetKeyInt(path, "exe", "Width", 0));
            Assert.Equal(5, IniFile.GetKeyInt(path, "exe", "Height", 5));
            // A missing key gives the default true; after FALSE is written the same key reads
            // false.
            Assert.True(IniFile.GetKeyBool(path, "exe", "WindowState", true));
            Assert.True(IniFile.SetKeyText(path, "exe", "WindowState", "FALSE"));
            Assert.False(IniFile.GetKeyBool(path, "exe", "WindowState", true));
        }

        [Fact]
        public void FoundIni_EmptiesOnlyWhenAsked()
        {
            IniFile ini = Write("[a]\r\nx=1\r\n");
            Assert.True(ini.foundIni(false));
            Assert.Equal("1", ini.GetKeyText("a", "x"));
            // foundIni(false) leaves the content readable; foundIni(true) cuts the file to zero
            // bytes.
            Assert.True(ini.foundIni(true));
            Assert.Equal(0, new FileInfo(path).Length);
        }

        [Fact]
        public void RemoveSectionAndKey()
        {
            // 值里的 '[' 不是节的开头
            IniFile ini = Write("[甲]\r\nu=[a\r\nx=1\r\ny=2\r\n[乙]\r\nz=3\r\nw=4\r\n");
            Assert.True(ini.DeleteIniItem("甲", "x"));
            Assert.Equal(new[] { "u", "y" }, ini.GetKeyNameList("甲"));
            Assert.True(ini.DeleteIniItem("乙", "z"));
            Assert.Equal(new[] { "w" }, ini.GetKeyNameList("乙"));
            // Deleting a section removes its header and keys; a second delete, or any delete once
            // the file is gone, returns false.
            Assert.True(ini.DeletelpApplication("甲"));
            Assert.False(ini.DeletelpApplication("甲"));
            Assert.Equal("[乙]\r\nw=4\r\n", File.ReadAllText(path, Encoding.GetEncoding("gb2312")));
            File.Delete(path);
            Assert.False(ini.DeletelpApplication("乙"));
            Assert.False(ini.DeleteIniItem("乙", "z"));
        }

        [Fact]
        public void ListSectionsAndKeys()
        {
            // The comment line, the blank line and the unclosed [丙 are not sections, and key names
            // keep the space before '=', as k2 shows.
            IniFile ini = Write("; 注释\r\n[甲]\r\nk1=v\r\nk2 = v\r\n\r\n[乙]\r\n[丙\r\n");
            Assert.Equal(new[] { "甲", "乙" }, ini.GetApplicationNameList());
            Assert.Equal(new[] { "k1", "k2 " }, ini.GetKeyNameList("甲"));
            Assert.Empty(ini.GetKeyNameList("乙"));
            Assert.Empty(ini.GetKeyNameList("丁"));
            File.Delete(path);
            // A missing file gives empty lists instead of throwing.
            Assert.Empty(ini.GetApplicationNameList());
            Assert.Empty(ini.GetKeyNameList("甲"));
        }

        [Theory]
        [InlineData(new byte[] { 0xEF, 0xBB, 0xBF, 0x5B, 0x61, 0x5D }, "utf-8")]
        [InlineData(new byte[] { 0xFF, 0xFE, 0x5B, 0x00, 0x61, 0x00 }, "utf-16")]
        [InlineData(new byte[] { 0xFE, 0xFF, 0x00, 0x5B, 0x00, 0x61 }, "utf-16BE")]
        [InlineData(new byte[] { 0x5B, 0x61, 0x5D, 0x0D, 0x0A, 0x78, 0x3D, 0xE4, 0xB8, 0xAD }, "utf-8")]
        [InlineData(new byte[] { 0x5B, 0x61, 0x5D, 0xE4, 0xB8, 0xAD }, "utf-8")]
        [InlineData(new byte[] { 0x5B, 0x61, 0x5D }, "gb2312")]
        public void Encoding_OfFileByBom(byte[] bytes, string webName)
        {
            // Each byte array is written raw; both _getEncoded and getEncoded(path) must report
            // the encoding paired with it.
            File.WriteAllBytes(path, bytes);
            IniFile ini = new IniFile(path);
            Assert.Equal(Encoding.GetEncoding(webName).WebName, ini._getEncoded.WebName);
            Assert.Equal(Encoding.GetEncoding(webName).WebName, ini.getEncoded(path).WebName);
        }

        [Fact]
        public void Encoding_OfGb2312WithoutBom_IsTheSystemDefault_AndOfMissingFile_Gb2312()
        {
            File.WriteAllText(path, "[配色]\r\n有效色=绿\r\n", Encoding.GetEncoding("gb2312"));
            // GB2312 text without a byte order mark is reported as Encoding.Default, while a file
            // that does not exist is reported as GB2312.
            Assert.Equal(Encoding.Default.WebName, new IniFile(path)._getEncoded.WebName);
            Assert.Equal(Encoding.GetEncoding("gb2312").WebName, new IniFile().getEncoded(path + ".none").WebName);
        }
    }
}

/*
 * Looks up the installed Windows font files for a list of font family names and reports each
 * file's size. GetCourseUsedFonts splits the '、'-separated input and searches the machine's
 * registered fonts for each name. It tries an exact match on the registry name first and falls
 * back to a substring search. For every match it calls GetFontEntitySize to get the file size in
 * megabytes.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace EnhancedCOMToolsXY
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("904B1C7F-04B1-4881-9B78-1A1386F2B41B"), ProgId("EnhancedCOMToolsXY.SystemFontWinHelper")]
    public class SystemFontWinHelper
    {
        /// <summary>
        /// Returns one "family|file|size、" entry for each requested font that is found, for example
        /// "Arial|arial.ttf|0.36M、". Fonts with no match are left out, and the result is empty when
        /// none match.
        /// </summary>
        public string GetCourseUsedFonts(string fontFamilystr)
        {
            string fontInfoResult = string.Empty;
            var fontsKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Fonts");
            var fontEntityNames = fontsKey.GetValueNames();
            var fonts = fontFamilystr.Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            foreach (var fontFamily in fonts)
            {
                //查找所有字体包含的文本,优先匹配文件名
                var fontRegistryName = fontEntityNames.FirstOrDefault(k => k.Substring(0, k.IndexOf('(') == -1 ? k.Length : k.IndexOf('(')).Replace(" ", "").ToLower() == fontFamily.Replace(" ", "").ToLower());
                if (!string.IsNullOrEmpty(fontRegistryName))
                {
                    var fontEntityName = fontsKey.GetValue(fontRegistryName).ToString();
                    fontInfoResult += fontFamily + "|" + fontEntityName + "|" + GetFontEntitySize(fontEntityName) + "、";
                }
                else
                {
                    // Fallback: the first registry entry whose file name or value name contains
                    // the normalized family text is used, and the search stops there.
                    foreach (var valueName in fontEntityNames)
                    {
                        var fontEntityName = fontsKey.GetValue(valueName).ToString();
                        if (fontEntityName.Replace(" ", "").ToLower().Contains(fontFamily.Replace(" ", "").ToLower()) || valueName.Replace(" ", "").ToLower().Contains(fontFamily.Replace(" ", "").ToLower()))
                        {
                            fontInfoResult += fontFamily + "|" + fontEntityName + "|" + GetFontEntitySize(fontEntityName) + "、";
                            break;
                        }
                    }
                }
            }
            return fontInfoResult;
        }
        private string GetFontEntitySize(string fontFileName)
        {
            // Relative registry values are resolved under %WINDIR%\fonts. Path.Combine returns
            // fontFileName unchanged when it is already a full path.
            var winFontDir = Environment.GetEnvironmentVariable("WINDIR") + "\\fonts";

            FileInfo fileInfo = new FileInfo(Path.Combine(winFontDir, fontFileName));
            // Bytes are divided by 1024² and formatted with two decimals, for example 3,145,728
            // bytes → "3.00". A missing file makes Length throw, and that exception propagates out
            // of GetCourseUsedFonts.
            var fileSize = (fileInfo.Length / 1024.0 / 1024.0).ToString("0.00");
            // Files under about 5 KB would show "0.00", so they are reported as "0.01" and never
            // as zero.
            if (fileSize.StartsWith("0.00"))
            {
                fileSize = "0.01";
            }
            return fileSize + "M";
        }
    }
}

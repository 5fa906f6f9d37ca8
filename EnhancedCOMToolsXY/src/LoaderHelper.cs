/*
 * Ends every process that has a given name, and builds a delimited font list. The list matches
 * fonts installed in the system Fonts folder against entries in an XML mapping file. Depending on
 * a flag read from app.ini through IniOPScheduler, it may also append TrueType files that have no
 * mapping entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace EnhancedCOMToolsXY
{
    public class LoaderHelper
    {
        /// <summary>
        /// 通过进程名强制杀死指定进程
        /// </summary>
        /// <param name="processName">进程名(不含扩展名)</param>
        public void KillProcessByName(string processName)
        {
            System.Diagnostics.Process[] process = System.Diagnostics.Process.GetProcessesByName(processName);
            foreach (System.Diagnostics.Process p in process)
            {
                // Each Kill is tried on its own, and any failure, such as a process that has
                // already exited, is ignored so the remaining processes are still attempted.
                try
                {
                    p.Kill();
                }
                catch (System.Exception)
                {

                }
            }
        }

        /// <summary>
        /// 获取系统字体
        /// </summary>
        /// <param name="fontFilePath"></param>
        /// <returns></returns>
        public string GetSystemFonts(string fontFilePath)
        {
            string fontStr = "";

            if (string.IsNullOrEmpty(fontFilePath))
            {
                fontFilePath = EnhancedCOMToolsXY.AppUtil.ConfigFileAddress + "FontInfo.xml";
            }

            // Without a mapping file the result is the empty string, even when fonts are
            // installed.
            if (System.IO.File.Exists(fontFilePath))
            {
                //Get OS font
                List<string> fontFileLst = System.IO.Directory.EnumerateFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts), "*.*", System.IO.SearchOption.AllDirectories).ToList();
                List<string> fontNameLst = new List<string>();
                fontFileLst.ForEach(p =>
                {
                    // Only file names with their extension are kept, so matching against FName
                    // uses the exact, case-sensitive file name.
                    fontNameLst.Add(System.IO.Path.GetFileName(p));
                });

                //Get font exist
                System.Xml.Linq.XDocument document;
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(System.IO.File.Open(fontFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), new System.Xml.XmlReaderSettings { CloseInput = true }))
                {
                    document = System.Xml.Linq.XDocument.Load(reader);
                }
                List<System.Xml.Linq.XElement> fontNodeLst = document.Element("FontInfo").Elements().ToList();
                foreach (System.Xml.Linq.XElement node in fontNodeLst)
                {
                    // An entry counts only if its FName file is installed and its ChName and
                    // EnName are non-empty; e.g. FName "a.ttf", ChName "X" and EnName "Y" add
                    // "X;Y|".
                    if (fontNameLst.Contains(node.Element("FName").Value) && !string.IsNullOrEmpty(node.Element("ChName").Value) && !string.IsNullOrEmpty(node.Element("EnName").Value))
                    {//Exist in fontNameLst
                        // Removing the matched name keeps that file out of the unmapped pass
                        // below.
                        fontNameLst.Remove(node.Element("FName").Value);
                        fontStr += node.Element("ChName").Value + ";" + node.Element("EnName").Value + "|";
                    }
                }

                //Get other font
                EnhancedCOMToolsXY.IniOPScheduler ini = new IniOPScheduler();
                string owner = ini.GetValue("cms", "owner", EnhancedCOMToolsXY.AppUtil.AppParentPath + "app.ini");
                // Only "true", in any letter case, enables unmapped fonts; an unmapped "b.ttf"
                // then adds "b;b|".
                if (owner.ToLower() == "true")
                {
                    foreach (string fnName in fontNameLst)
                    {
                        if (fnName.ToLower().EndsWith(".ttf"))
                        {
                            string fileName = System.IO.Path.GetFileNameWithoutExtension(fnName);
                            fontStr += fileName + ";" + fileName + "|";
                        }
                    }
                }

            }
            return fontStr;
        }
    }
}

/*
 * Registers a file extension under HKEY_CLASSES_ROOT so that opening such a file starts
 * Drabenex.Course.exe from a folder beside the running program, with that folder's icon. Main
 * rewrites the Professional association and then notifies the shell. The association is rebuilt
 * only when the stored open command differs from the expected one or cannot be read.
 * CreateStandardKey builds the same layout for a second extension.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;


namespace CreateRegistry
{
    class Program
    {
        /// <summary>
        /// Windows shell call made after registry writes so Explorer picks up changed associations;
        /// both item pointers are passed as zero.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// Any exception, such as lacking write access to HKEY_CLASSES_ROOT, is swallowed, so the
        /// program exits silently.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                CreateProfessionalKey();
                SHChangeNotify(0x08000000, 0, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// DeleteSubKeyTree throws when a key is absent, so if the extension key is missing the
        /// ProgID delete is skipped and control falls to the caller's catch.
        /// </summary>
        static void ClearProfessionalKey()
        {
            string xkctKey = ".xkct";
            Registry.ClassesRoot.DeleteSubKeyTree(xkctKey);
            string drmClientKey = "绚星微课2.10";
            Registry.ClassesRoot.DeleteSubKeyTree(drmClientKey);
        }

        static void CreateProfessionalKey()
        {
            string xkctKey = ".xkct";
            string pathBase = AppDomain.CurrentDomain.BaseDirectory + "Professional\\";
            // Quoted, so an install folder whose path holds a space still starts Drabenex.Course.exe.
            string pathCmd = "\"" + pathBase + "Drabenex.Course.exe\"";
            string pathIcon = pathBase + @"Resource\Professional\xk.ico";
            string drmClientKey = "绚星微课2.10";
            try
            {
                // If the ProgID or its command subkey is missing, OpenSubKey returns null and the
                // chained call throws, sending control to the catch, which creates the keys.
                RegistryKey commandKey = Registry.ClassesRoot.OpenSubKey(drmClientKey).OpenSubKey(@"Shell\Open\Command");
                string storedCommand = commandKey.GetValue("").ToString();
                // With pathBase C:\App\Professional\ the expected value is
                // "C:\App\Professional\Drabenex.Course.exe" "%1" with both parts quoted; any other
                // stored value, such as one left after the folder moved, triggers a rebuild.
                if (storedCommand != pathCmd + " \"%1\"")
                {
                    // Deleting first drops stale subkeys before the extension and ProgID are
                    // written again.
                    ClearProfessionalKey();
                    RegistryKey key = Registry.ClassesRoot.CreateSubKey(xkctKey);
                    key.SetValue("", drmClientKey, RegistryValueKind.String);
                    using (RegistryKey progIdKey = Registry.ClassesRoot.CreateSubKey(drmClientKey))
                    {
                        RegistryKey iconKey = progIdKey.CreateSubKey("DefaultIcon");

                        iconKey.SetValue("", pathIcon);

                        // The shell replaces %1 with the opened file's path; the value is stored
                        // as an expandable string.
                        progIdKey.CreateSubKey(@"Shell\Open\Command").SetValue("", pathCmd + " \"%1\"", RegistryValueKind.ExpandString);
                        SHChangeNotify(0x08000000, 0, IntPtr.Zero, IntPtr.Zero);
                    }
                }
            }
            catch (Exception e)
            {
                // Recreates the keys without clearing; CreateSubKey opens keys that already exist,
                // so partial leftovers are overwritten.
                RegistryKey key = Registry.ClassesRoot.CreateSubKey(xkctKey);
                key.SetValue("", drmClientKey, RegistryValueKind.String);
                using (RegistryKey progIdKey = Registry.ClassesRoot.CreateSubKey(drmClientKey))
                {
                    RegistryKey iconKey = progIdKey.CreateSubKey("DefaultIcon");

                    iconKey.SetValue("", pathIcon);

                    progIdKey.CreateSubKey(@"Shell\Open\Command").SetValue("", pathCmd + " \"%1\"", RegistryValueKind.ExpandString);
                    SHChangeNotify(0x08000000, 0, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Writes the .osmtx association only when that extension key is absent, so an existing
        /// registration is never refreshed even if the path changed.
        /// </summary>
        static void CreateStandardKey()
        {
            string osmtxKey = ".osmtx";
            if (Registry.ClassesRoot.OpenSubKey(osmtxKey) == null)
            {
                // 拼接程序路径
                string pathBase = AppDomain.CurrentDomain.BaseDirectory + "Standard\\";
                string pathCmd = "\"" + pathBase + "Drabenex.Course.exe\"";
                string pathIcon = pathBase + @"Resource\Standard\dy.ico";

                string drmClientKey = "WPFXKStandard";

                RegistryKey key = Registry.ClassesRoot.CreateSubKey(osmtxKey);
                key.SetValue("", drmClientKey, RegistryValueKind.String);

                using (RegistryKey progIdKey = Registry.ClassesRoot.CreateSubKey(drmClientKey))
                {
                    RegistryKey iconKey = progIdKey.CreateSubKey("DefaultIcon");

                    iconKey.SetValue("", pathIcon);

                    progIdKey.CreateSubKey(@"Shell\Open\Command").SetValue("", pathCmd + " \"%1\"", RegistryValueKind.ExpandString);
                    SHChangeNotify(0x08000000, 0, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }
    }
}

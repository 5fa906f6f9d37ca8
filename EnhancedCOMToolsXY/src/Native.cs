using System.Runtime.InteropServices;

namespace EnhancedCOMToolsXY
{
    internal static class Native
    {
        /// <summary>
        /// Returns true when the clipboard holds data in the given clipboard format number.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool IsClipboardFormatAvailable(uint format);
    }
}

/*
 * Wraps single reads and writes of INI values, creating a fresh IniOP for each call so no state
 * carries over between calls. A failed read is logged and then rethrown, while a failed write is
 * logged and the method returns normally.
 */
namespace EnhancedCOMToolsXY
{
    public class IniOPScheduler
    {
        public string GetValue(string strKey, string strSubKey, string strPath)
        {
            try
            {
                IniOP ini = new IniOP();
                string value = ini.ReadValue(strKey, strSubKey, strPath);
                ini = null;
                return value;
            }
            catch (System.Exception ee)
            {
                EnhancedCOMToolsXY.LogUtil.SaveExceptionLogToLocal("IniOPScheduler.GetValue", ee);
                throw ee;
            }
        }

        public void SetValue(string strKey, string strSubKey, string strPath, string strValue)
        {
            try
            {
                IniOP ini = new IniOP();
                ini.WriteValue(strKey, strSubKey, strPath, strValue);
                ini = null;
            }
            catch (System.Exception ee)
            {
                // The exception is only logged, so a caller cannot tell whether the write
                // happened.
                EnhancedCOMToolsXY.LogUtil.SaveExceptionLogToLocal("IniOPScheduler.SetValue", ee);
            }
        }
    }
}

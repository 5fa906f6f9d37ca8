// Stands in for Microsoft.Office.Core.MsoTriState (office.dll).
namespace Microsoft.Office.Core
{
    /// <summary>
    /// Only two of Office's five values are defined here.
    /// </summary>
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }
}

// The close button's image (FormServerFilterFiles2.cs): a blank placeholder, as the
// original image is not among the sources.
namespace ZAliyunTool.Properties
{
    internal class Resources
    {
        internal static System.Drawing.Bitmap close
        {
            get { return new System.Drawing.Bitmap(16, 16); }
        }
    }
}

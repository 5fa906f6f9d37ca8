// Stand-in for Sashulin.CSharpBrowserSettings of the cwber assembly (settings of the embedded browser).
namespace Sashulin
{
    public class CSharpBrowserSettings
    {
        public string CachePath { get; set; }
    }
}

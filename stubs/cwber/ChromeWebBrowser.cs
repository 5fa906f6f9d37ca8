// Stand-in for Sashulin.ChromeWebBrowser of the cwber assembly (an embedded Chromium browser control).
// Plain stand-in: it keeps the settings and shows the address it is asked to open; it renders no page.
using System.Windows.Forms;

namespace Sashulin
{
    public class ChromeWebBrowser : UserControl
    {
        private readonly Label urlLabel = new Label { Dock = DockStyle.Fill };

        public ChromeWebBrowser()
        {
            Controls.Add(urlLabel);
        }

        private CSharpBrowserSettings settings;

        public void Initialize(CSharpBrowserSettings settings)
        {
            this.settings = settings;
        }

        public void OpenUrl(string url)
        {
            urlLabel.Text = url;
        }
    }
}

// Stands in for Vlc.DotNet.Wpf's VlcControl and its source provider (the VLC player host): a plain control, no playback.
using System;
using System.IO;
using System.Windows.Controls;
using Vlc.DotNet.Core;

namespace Vlc.DotNet.Wpf
{
    public class VlcControl : UserControl, IDisposable
    {
        public VlcVideoSourceProvider SourceProvider { get; } = new VlcVideoSourceProvider();

        public void Dispose()
        {
            SourceProvider.MediaPlayer = null;
        }
    }

    public class VlcVideoSourceProvider
    {
        public VlcMediaPlayer MediaPlayer { get; internal set; }

        /// <summary>
        /// The folder is ignored, and no libvlc is loaded.
        /// </summary>
        public void CreatePlayer(DirectoryInfo vlcLibDirectory)
        {
            MediaPlayer = new VlcMediaPlayer();
        }
    }
}

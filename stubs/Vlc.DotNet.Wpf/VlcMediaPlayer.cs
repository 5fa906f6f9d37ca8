// Stands in for Vlc.DotNet.Core's VlcMediaPlayer and its event arguments (the VLC player host): state only, no playback.
using System;

namespace Vlc.DotNet.Core
{
    public class VlcMediaPlayer
    {
        public long Length { get; private set; }

        public float Position { get; set; }

        public object Video { get; private set; }

        public event EventHandler<VlcMediaPlayerLengthChangedEventArgs> LengthChanged;
        public event EventHandler<VlcMediaPlayerPlayingEventArgs> Playing;
        public event EventHandler<VlcMediaPlayerPausedEventArgs> Paused;
        public event EventHandler<VlcMediaPlayerStoppedEventArgs> Stopped;
        public event EventHandler<VlcMediaPlayerTimeChangedEventArgs> TimeChanged;

        /// <summary>
        /// The media is ignored, Length stays 0, and the events fire at once on the calling thread,
        /// unlike VLC.
        /// </summary>
        public void Play(Uri media)
        {
            LengthChanged?.Invoke(this, new VlcMediaPlayerLengthChangedEventArgs());
            Play();
        }

        public void Play()
        {
            Playing?.Invoke(this, new VlcMediaPlayerPlayingEventArgs());
            TimeChanged?.Invoke(this, new VlcMediaPlayerTimeChangedEventArgs(0));
        }

        public void Pause()
        {
            Paused?.Invoke(this, new VlcMediaPlayerPausedEventArgs());
        }

        public void Stop()
        {
            Stopped?.Invoke(this, new VlcMediaPlayerStoppedEventArgs());
        }
    }

    public class VlcMediaPlayerLengthChangedEventArgs : EventArgs { }
    public class VlcMediaPlayerPlayingEventArgs : EventArgs { }
    public class VlcMediaPlayerPausedEventArgs : EventArgs { }
    public class VlcMediaPlayerStoppedEventArgs : EventArgs { }

    public class VlcMediaPlayerTimeChangedEventArgs : EventArgs
    {
        public VlcMediaPlayerTimeChangedEventArgs(long newTime)
        {
            NewTime = newTime;
        }

        public long NewTime { get; }
    }
}

/*
 * Hosts a libvlc player inside a WPF user control and mirrors its state, length and time into its
 * own properties and events, in milliseconds. The player is created in the Loaded handler, so
 * playback, pause, stop and seeking need the control to be loaded. Media is opened again from
 * Source whenever playback starts from Stopped, and the position to resume from travels as
 * startTime until libvlc reports a length, when LengthChanged seeks to it. Play, Pause and Stop
 * set State at once; the libvlc event handlers set it again when the player reports back.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Vlc.DotNet.Core;

namespace Prilano.Media
{
    /// <summary>
    /// Video.xaml 的交互逻辑
    /// </summary>
    public partial class Video : UserControl
    {

        /// <summary>
        /// Assigned in Video_Loaded; null before the control is loaded.
        /// </summary>
        public VlcMediaPlayer mediaPlayer;

        /// <summary>
        /// 宽
        /// </summary>
        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// 高
        /// </summary>
        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// 子内容
        /// </summary>
        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// Dependency properties that back Width, Height and Content; Width and Height default to
        /// 0.0.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(Video), new PropertyMetadata(0.0));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(Video), new PropertyMetadata(0.0));
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(Video));

        public static void Initialize()
        {
        }

        /// <summary>
        ///视频播放文件路径
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// 播放状态
        /// </summary>
        public PlayState State { get;private set; } = PlayState.Stopped;

        /// <summary>
        /// 播放时间(毫秒)
        /// </summary>
        public long Duration { get; set; } = 0;

        /// <summary>
        /// Last time reported by libvlc or set through Current or Play; set to Duration when the
        /// player stops.
        /// </summary>
        private long current = 0;

        /// <summary>
        /// Pending start in milliseconds, applied and cleared in the LengthChanged handler.
        /// </summary>
        private long startTime;

        /// <summary>
        /// 当前播放时间(毫秒)
        /// </summary>
        public long Current
        {
            get
            {
                return current;
            }
            set
            {
                // A known Duration means media is open and can be sought now; otherwise the time
                // waits as the pending start.
                if (Duration > 0)
                {
                    SetPlayTime(value);
                    current = value;
                }
                else
                {
                    startTime = value;
                    current = value;
                }
            }
        }

        /// <summary>
        /// 播放事件
        /// </summary>
        public event EventHandler Playing = delegate { };

        /// <summary>
        /// 暂停事件
        /// </summary>
        public event EventHandler Paused = delegate { };

        /// <summary>
        /// 停止事件
        /// </summary>
        public event EventHandler Stopped = delegate { };

        /// <summary>
        /// 播放时间更新
        /// </summary>
        public event EventHandler TimeChange = delegate { };

        public Video()
        {
            InitializeComponent();
            this.Loaded += Video_Loaded;
            this.Unloaded += Video_Unloaded;
        }

        private void Video_Loaded(object sender, RoutedEventArgs e)
        {
            // Resolves to the libvlc and win-x86 folders under the application base directory.
            var libDirectory = new DirectoryInfo(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "libvlc", "win-x86"));
            videoView.SourceProvider.CreatePlayer(libDirectory);
            mediaPlayer = videoView.SourceProvider.MediaPlayer;

            // libvlc reports the length after opening media; the pending start is applied then,
            // because seeking needs the length.
            mediaPlayer.LengthChanged += (object player, VlcMediaPlayerLengthChangedEventArgs vlcE) =>
            {
                if (mediaPlayer.Length > 0)
                {
                    Duration = mediaPlayer.Length;

                    if (startTime > 0)
                    {
                        SetPlayTime(startTime);
                    }
                }

                // Cleared even when the length is 0, so an old start is not applied to later
                // media.
                startTime = 0;
            };

            mediaPlayer.Playing += (object player, VlcMediaPlayerPlayingEventArgs vlcE) =>
            {
                // Playing also refreshes Duration in case the length arrived or changed after
                // LengthChanged.
                if (mediaPlayer.Length > 0 && Duration != mediaPlayer.Length)
                {
                    Duration = mediaPlayer.Length;
                }

                State = PlayState.Playing;
                Playing.Invoke(this, vlcE);
            };

            mediaPlayer.Paused += (object player, VlcMediaPlayerPausedEventArgs vlcE) =>
            {
                State = PlayState.Paused;
                Paused.Invoke(this, vlcE);
            };

            mediaPlayer.Stopped += (object player, VlcMediaPlayerStoppedEventArgs vlcE) =>
            {
                // Marks the position as at the end; SetMediaSourcePlay treats current equal to
                // Duration as restart from 0.
                current = Duration;
                State = PlayState.Stopped;
                Stopped.Invoke(this, vlcE);
            };

            mediaPlayer.TimeChanged += (object player, VlcMediaPlayerTimeChangedEventArgs vlcE) =>
            {
                // NewTime is in milliseconds and becomes the value read through Current.
                current = vlcE.NewTime;
                TimeChange.Invoke(this, EventArgs.Empty);
            };
        }

        private void Video_Unloaded(object sender, RoutedEventArgs e)
        {
            // The view is released on unload; the player is created again only when Loaded fires.
            videoView.Dispose();
        }


        private void SetMediaSourcePlay()
        {
            // Reopening the media carries the current position as a pending start. After a stop,
            // that position equals Duration, so playback starts again from 0.
            startTime = current == Duration ? 0 : current;
            // State is set before libvlc raises Playing, so a call to Play soon after sees
            // Playing.
            State = PlayState.Playing;
            mediaPlayer.Play(new Uri(Source));
        }

        private void SetPlayTime(long time)
        {
            if (mediaPlayer.Length > 0)
            {
                // libvlc seeks by a fraction of the length, e.g. 30000 ms of 120000 ms gives 0.25.
                mediaPlayer.Position = (float)time / mediaPlayer.Length;
            }
        }

        /// <summary>
        /// 播放指定播放源
        /// </summary>
        /// <param name="source">播放源</param>
        public void Play(string source)
        {
            if (string.IsNullOrEmpty(source))
            {

            }
            else
            {
                Source = source;
                // A new source starts from 0 instead of the previous file's position.
                current = 0;
                SetMediaSourcePlay();
            }
        }

        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            // When stopped, or when no video has been reported yet, the media is opened again from
            // Source; otherwise the player resumes.
            if (State == PlayState.Stopped || mediaPlayer.Video == null)
            {
                SetMediaSourcePlay();
            }
            else
            {
                State = PlayState.Playing;
                mediaPlayer.Play();
            }
        }

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="time">毫秒,=-1表示继续播放</param>
        public void Play(long time)
        {
            if (State == PlayState.Stopped || mediaPlayer.Video == null)
            {
                // The requested time becomes the pending start of the reopened media.
                if (time != -1)
                {
                    current = time;
                }

                SetMediaSourcePlay();
            }
            else
            {
                if (time != -1)
                {
                    // Goes through the Current setter, so the seek applies at once when Duration
                    // is known.
                    Current = time;
                }

                State = PlayState.Playing;
                mediaPlayer.Play();
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            State = PlayState.Paused;
            // State changes at once; libvlc's Paused event later sets it again and raises Paused.
            mediaPlayer.Pause();
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            State = PlayState.Stopped;
            // libvlc's Stopped handler then moves current to Duration and raises Stopped.
            mediaPlayer.Stop();
        }
    }
}

/*
 * Plays one MP3 file at a time through an NAudio WaveOut device fed by an Mp3FileReader, and
 * reports position and length in milliseconds. SetFile opens the reader, binds it to the output
 * and computes Duration, so it must run, directly or through the constructor or Play(string),
 * before Play() can succeed. A position set while stopped is held in startTime and applied by the
 * next Play(). State becomes Stopped only in the WaveOut PlaybackStopped handler, so Stop()
 * changes it later, not at once.
 */
using NAudio.Wave;
using System;

namespace Prilano.Media
{
    /// <summary>
    /// 播放器状态
    /// </summary>
    public enum PlayState
    {
        Stopped = 0,
        Playing = 1,
        Paused = 2,
    }

    /// <summary>
    /// 播放器
    /// </summary>
    public class Audio : IPlayer
    {
        /// <summary>
        /// Created once per instance and reused for every file; SetFile calls Init on it again for
        /// each new reader.
        /// </summary>
        private WaveOut waveOut;

        /// <summary>
        /// Null until a file opens and after a failed open or Dispose; Current, SetPlayTime and
        /// Play check for that.
        /// </summary>
        private Mp3FileReader mp3Stream;

        /// <summary>
        /// 当前播放时间
        /// </summary>
        public long Current
        {
            get
            {
                if (mp3Stream == null)
                {
                    return 0;
                }

                // Position counts bytes of decoded PCM, so it is converted with the byte rate,
                // e.g. 88200 bytes at 44100 bytes per second gives 2000 ms.
                return MediaUtils.GetMsByLength(mp3Stream.Position, mp3Stream.WaveFormat.AverageBytesPerSecond);
            }

            set
            {
                // While stopped, the time is only stored; Play applies it when playback starts.
                if (State == PlayState.Stopped)
                {
                    startTime = value;
                }
                else
                {
                    SetPlayTime(value);
                }
            }
        }


        /// <summary>
        /// 文件路径
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public PlayState State { get; private set; } = PlayState.Stopped;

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
        /// 播放时间(毫秒)
        /// </summary>
        public long Duration = 0;

        /// <summary>
        /// Pending start in milliseconds; Play consumes it and resets it to 0, so it applies to one
        /// start only.
        /// </summary>
        private long startTime;

        public Audio()
        {
            Constructor();
        }

        /// <summary>
        /// 播放器
        /// </summary>
        /// <param name="source">播放源</param>
        public Audio(string source)
        {
            Constructor(source);
        }

        private void Constructor(string source = "")
        {
            waveOut = new WaveOut();

            // WaveOut raises this when output ends, both after Stop() and when the reader runs out
            // of data.
            waveOut.PlaybackStopped += (object sender, StoppedEventArgs e) =>
            {
                State = PlayState.Stopped;
                Stopped.Invoke(this, EventArgs.Empty);
            };

            if (!string.IsNullOrEmpty(source))
            {
                SetFile(source);
            }
        }

        /// <summary>
        /// 设置播放地址
        /// </summary>
        public void SetFile(string source)
        {
            try
            {
                Source = source;
                // Playback stops and the previous reader is disposed before being replaced.
                waveOut.Stop();
                mp3Stream?.Dispose();
                mp3Stream = new Mp3FileReader(source);
                waveOut.Init(mp3Stream);
                // Duration comes from the total decoded length, e.g. 1,764,000 bytes at 176400
                // bytes per second gives 10000 ms.
                Duration = MediaUtils.GetMsByLength(mp3Stream.Length, mp3Stream.WaveFormat.AverageBytesPerSecond);
            }
            catch (Exception)
            {
                // If the file cannot be opened or played, no reader is kept, so Play() returns false.
                mp3Stream?.Dispose();
                mp3Stream = null;
            }
        }

        /// <summary>
        /// 跳转播放时间
        /// </summary>
        /// <param name="time">毫秒</param>
        private void SetPlayTime(long time)
        {
            if (mp3Stream != null && mp3Stream.Length > 0)
            {
                // Converts milliseconds back to a byte offset, e.g. 1500 ms at 176400 bytes per
                // second gives 264600.
                mp3Stream.Position = (time * mp3Stream.WaveFormat.AverageBytesPerSecond) / 1000;
            }
        }

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="source">播放源</param>
        public bool Play(string source)
        {
            // An empty source returns false and leaves the current file loaded.
            if (string.IsNullOrEmpty(source))
            {
                return false;
            }
            else
            {
                SetFile(source);
                return Play();
            }
        }


        public bool Play()
        {
            if (mp3Stream == null)
            {
                return false;
            }

            if (startTime > 0)
            {
                // If the pending start is used while the reader is already at its end, playback
                // restarts from 0; otherwise it seeks to the stored time.
                if (Current == Duration)
                {
                    SetPlayTime(0);
                }
                else
                {
                    SetPlayTime(startTime);
                }

                startTime = 0;
            }
            else if (Current == Duration && State == PlayState.Paused)
            {
                // Paused exactly at the end, the position steps back 1 ms so it no longer equals
                // Duration.
                SetPlayTime(Duration - 1);
            }
            else if (State == PlayState.Stopped)
            {
                // Starting from Stopped rewinds to the beginning; a paused player resumes where it
                // was.
                SetPlayTime(0);
            }

            waveOut.Play();
            State = PlayState.Playing;
            Playing.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            waveOut?.Pause();
            State = PlayState.Paused;
            Paused.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // Only asks WaveOut to stop; State and the Stopped event follow in the PlaybackStopped
            // handler.
            waveOut?.Stop();
        }

        /// <summary>
        /// 释放播放器
        /// </summary>
        public void Dispose()
        {
            Source = null;
            mp3Stream?.Dispose();
            waveOut?.Dispose();

            // Once nulled, Current reports 0 and Play() returns false.
            mp3Stream = null;
            waveOut = null;
        }
    }
}

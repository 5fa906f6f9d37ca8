/*
 * Records 16-bit mono PCM from an NAudio WaveIn device into a temporary WAV under recordTemp in
 * the application base directory, then converts it to MP3 at the requested path. Start opens the
 * device and writer, OnDataAvailable appends buffers while updating Duration and raising
 * TimeChange, and OnRecordingStopped closes everything, converts, and sets State back to Stopped.
 * Recording ends through Stop() or when the ten-minute byte cap is reached. State stays Recording
 * until the device reports it has stopped.
 */
using NAudio.Lame;
using NAudio.Wave;
using System;
using System.IO;

namespace Prilano.Media
{
    /// <summary>
    /// 录音状态
    /// </summary>
    public enum RecordState
    {
        Stopped = 0,
        Recording = 1,
    }

    /// <summary>
    /// 录音机
    /// </summary>
    public class Recorder
    {
        private WaveIn waveIn; //waveIn

        private WaveFormat waveFormat; //wav格式

        private WaveFileWriter waveFileWriter; // wav写入器

        private long maxFileLength; // 音频最大时长

        /// <summary>
        /// Temporary WAV for the current session; the conversion deletes it by default.
        /// </summary>
        private string wavPath;

        /// <summary>
        /// MP3 target kept from Start until OnRecordingStopped converts into it.
        /// </summary>
        private string mp3Path;

        /// <summary>
        /// 录音时长(毫秒)
        /// </summary>
        public long Duration { get; private set; } = 0; //录音时长

        /// <summary>
        /// 录音状态
        /// </summary>
        public RecordState State { get; private set; } = RecordState.Stopped;

        /// <summary>
        /// 录音开始
        /// </summary>
        public event EventHandler Recording = delegate { };

        /// <summary>
        /// 录音时间更改
        /// </summary>
        public event EventHandler TimeChange = delegate { };

        /// <summary>
        /// 录音停止
        /// </summary>
        public event EventHandler Stopped = delegate { };

        /// <summary>
        /// 获取录音设备个数
        /// </summary>
        public static int GetDeviceCount()
        {
            return WaveIn.DeviceCount;
        }

        public Recorder()
        {
            // 44100 Hz mono at NAudio's default 16 bits is 88200 bytes per second.
            waveFormat = new WaveFormat(44100, 1);
            // 88200 × 600 = 52,920,000 bytes, which is ten minutes of audio.
            maxFileLength = waveFormat.AverageBytesPerSecond * 60 * 10; // 最大时长 10*60
        }

        /// <summary>
        /// 开启录音
        /// </summary>
        /// <param name="filePath">文件保存路径</param>
        public bool Start(string filePath)
        {
            if (WaveIn.DeviceCount == 0)
            {
                return false;
            }
            if (State == RecordState.Recording)
            {
                return false;
            }

            try
            {
                mp3Path = filePath;
                var mp3FileInfo = new FileInfo(mp3Path);

                // A missing directory is created; an existing file at the target is deleted first.
                if (!mp3FileInfo.Directory.Exists)
                {
                    mp3FileInfo.Directory.Create();
                }
                else if (mp3FileInfo.Exists)
                {
                    mp3FileInfo.Delete();
                }

                string tempPath = AppDomain.CurrentDomain.BaseDirectory + "recordTemp";

                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                // A GUID name keeps separate sessions from sharing a temporary file.
                wavPath = tempPath + @"\" + $"{Guid.NewGuid()}.wav";

                waveIn = new WaveIn();
                waveIn.WaveFormat = waveFormat;
                // Handlers are attached before StartRecording, so no buffer or stop notification
                // is missed.
                waveIn.DataAvailable += OnDataAvailable;
                waveIn.RecordingStopped += OnRecordingStopped;
                waveFileWriter = new WaveFileWriter(wavPath, waveFormat);
                waveIn.StartRecording();
                State = RecordState.Recording;
                Recording.Invoke(this, EventArgs.Empty);
            }
            catch (Exception)
            {
                // On failure the partial objects are released and State stays Stopped.
                waveIn?.Dispose();
                waveFileWriter?.Dispose();
                waveIn = null;
                waveFileWriter = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // Stopping is asynchronous; cleanup and conversion happen in OnRecordingStopped.
            waveIn?.StopRecording();
        }

        /// <summary>
        /// 录音停止
        /// </summary>
        private void OnRecordingStopped(object sender, StoppedEventArgs e)
        {
            waveIn?.Dispose();
            // Disposing the writer completes the WAV header and closes the file, which the
            // conversion needs before it can read it.
            waveFileWriter?.Dispose();
            waveIn = null;
            waveFileWriter = null;

            // The conversion result is not checked; Stopped is raised either way.
            MediaUtils.WaveToMP3(wavPath, mp3Path, 128);
            State = RecordState.Stopped;
            Stopped.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 录音数据时
        /// </summary>
        private void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            byte[] buffer = e.Buffer;
            // Writes only the room left under the cap, e.g. 20,000 bytes left with an 8820-byte
            // buffer writes 8820, and 5000 left writes 5000; the int cast holds because
            // BytesRecorded is an int.
            int writeLength = (int)Math.Min(maxFileLength - waveFileWriter.Length, e.BytesRecorded);
            if (writeLength > 0)
            {
                waveFileWriter.Write(buffer, 0, writeLength);
                // Duration follows the bytes written, e.g. 441000 bytes at 88200 bytes per second
                // gives 5000 ms.
                Duration = MediaUtils.GetMsByLength(waveFileWriter.Length, waveFileWriter.WaveFormat.AverageBytesPerSecond);
                TimeChange.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // With the cap reached, nothing more is written and recording is asked to stop.
                Stop();
            }
        }
    }
}

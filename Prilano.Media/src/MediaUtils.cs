/*
 * Provides static helpers used by Audio and Recorder: converting PCM byte counts to milliseconds,
 * milliseconds to rounded seconds, and a WAV file to MP3 with the LAME writer.
 */
using NAudio.Lame;
using NAudio.Wave;
using System;
using System.IO;

namespace Prilano.Media
{
    /// <summary>
    /// 媒体工具类
    /// </summary>
    public class MediaUtils
    {
        /// <summary>
        /// 获取毫秒
        /// </summary>
        /// <param name="length">文件大小</param>
        /// <param name="averageBytesPerSecond">媒体文件的每秒平均字节数</param>
        /// <returns>毫秒</returns>
        public static long GetMsByLength(long length, int averageBytesPerSecond)
        {
            // Multiplies before dividing to keep millisecond precision, e.g. 132300 bytes at 88200
            // bytes per second gives 1500; a zero rate throws DivideByZeroException.
            return (length * 1000) / averageBytesPerSecond;
        }

        /// <summary>
        /// 根据毫秒获取秒
        /// </summary>
        /// <param name="ms">时间(毫秒)</param>
        /// <returns>秒</returns>
        public static decimal GetSecondByMs(long ms)
        {
            if (ms < 0)
            {
                return decimal.Zero;
            }

            // Rounds to one decimal with banker's rounding, e.g. 1250 ms gives 1.2 and 1350 ms
            // gives 1.4.
            return Math.Round((decimal)ms / 1000, 1);
        }

        /// <summary>
        /// 将wav转换成MP3文件
        /// </summary>
        /// <param name="wavPath">wav文件路径</param>
        /// <param name="mp3Path">mp3文件路径</param>
        /// <param name="bitRate">比特率128kbps</param>
        /// <param name="deleteWav">转换成功后是否删除wav</param>
        public static bool WaveToMP3(string wavPath, string mp3Path, int bitRate = 128, bool deleteWav = true)
        {
            try
            {
                using (var reader = new WaveFileReader(wavPath))
                {
                    using (var writer = new LameMP3FileWriter(mp3Path, reader.WaveFormat, bitRate))
                    {
                        // Both files are closed by the using blocks before the WAV is deleted.
                        reader.CopyTo(writer);
                    }
                }

                if (deleteWav)
                {
                    // The WAV is deleted only after encoding finished; if the delete throws, the
                    // method returns false even though the MP3 exists.
                    File.Delete(wavPath);
                }

                return true;
            }
            catch (Exception)
            {
                // Any failure is reported only as false; the exception is discarded.
                return false;
            }
        }
    }
}

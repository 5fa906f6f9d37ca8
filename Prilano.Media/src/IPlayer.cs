using System;

namespace Prilano.Media
{
    /// <summary>
    /// This is the common play, pause and stop contract. Play() returns false when there is nothing
    /// to play.
    /// </summary>
    public interface IPlayer
    {
        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="source">播放源</param>
        bool Play(string source);

        /// <summary>
        /// 继续播放
        /// </summary>
        bool Play();

        /// <summary>
        /// 暂停
        /// </summary>
        void Pause();

        /// <summary>
        /// 停止
        /// </summary>
        void Stop();

        /// <summary>
        /// 播放事件
        /// </summary>
        event EventHandler Playing;

        /// <summary>
        /// 暂停事件
        /// </summary>
        event EventHandler Paused;

        /// <summary>
        /// 停止事件
        /// </summary>
        event EventHandler Stopped;
    }
}

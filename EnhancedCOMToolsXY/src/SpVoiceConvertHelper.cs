/*
 * Turns text into speech, either spoken aloud or written to an MP3 file, and adjusts MP3 loudness
 * and the Windows default speaker and microphone levels. The class is exposed to COM. Text-to-file
 * conversion tries the Microsoft.Speech engine first, then System.Speech, then the SAPI COM voice,
 * and writes a WAV. It then re-encodes that WAV to a 128 kbps MP3 with NAudio.Lame and deletes the
 * WAV. One SAPI voice object is cached in a static field shared by every instance, while the
 * installed-voice list and saved volume levels belong to each instance. StopRecord writes back
 * what StartRecord saved, so both must be called, in that order, on the same instance.
 */
using CoreAudioApi;
using Microsoft.Speech.AudioFormat;
using Microsoft.Speech.Synthesis;
using NAudio.Lame;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Speech.Synthesis;

namespace EnhancedCOMToolsXY
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("B92F5F19-D9F8-4DEA-AFE2-6D7FAC420E4E"), ProgId("EnhancedCOMToolsXY.SpVoiceConvertHelper")]
    public class SpVoiceConvertHelper
    {
        /// <summary>
        /// Static, so every instance and every COM client in the process shares this one SAPI
        /// voice; set back to null after a SAPI file write so that the next use builds a fresh
        /// voice.
        /// </summary>
        private static DotNetSpeech.SpVoice _DotNetSVSpeech;

        /// <summary>
        /// Creates the SAPI voice on first access, so code that sets _DotNetSVSpeech to null forces
        /// a new one on the next read.
        /// </summary>
        private static DotNetSpeech.SpVoice DotNetSVSpeech
        {
            get
            {
                if (_DotNetSVSpeech == null)
                {
                    _DotNetSVSpeech = new DotNetSpeech.SpVoiceClass();
                }
                return _DotNetSVSpeech;
            }
        }
        /// <summary>
        /// Returns SAPI voice descriptions followed by Microsoft.Speech voice names, each ending in
        /// "|", for example "VoiceA|VoiceB|". If neither engine yields a voice, the result stays
        /// null.
        /// </summary>
        public string GetSpVoiceDescription()
        {
            // Starts as null rather than empty; C# concatenation treats null as empty, so the
            // first append still works, but a caller with no voices installed receives null.
            string resultText = null;
            try
            {
                // Passing empty strings for both the required and the optional attributes lists
                // every SAPI voice without filtering.
                DotNetSpeech.ISpeechObjectTokens svObjects = DotNetSVSpeech.GetVoices("", "");
                int svCount = svObjects.Count;
                for (int i = 0; i < svCount; ++i)
                {
                    string description = svObjects.Item(i).GetDescription();
                    resultText += description + "|";
                }
            }
            catch (Exception ex)
            {
            }
            // Runs in its own try block, so a failure in the SAPI listing above still lets
            // Microsoft.Speech voices be appended, and the reverse.
            try
            {
                using (var speech = new Microsoft.Speech.Synthesis.SpeechSynthesizer())
                {
                    ReadOnlyCollection<Microsoft.Speech.Synthesis.InstalledVoice> installedVoices = speech.GetInstalledVoices();
                    foreach (var voice in installedVoices)
                    {
                        resultText += voice.VoiceInfo.Name+"|";
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return resultText;
        }

        /// <summary>
        /// Per-instance cache filled on the first read of MsVoices; voices installed after that
        /// read do not appear until a new instance is created.
        /// </summary>
        private List<string> msVoices = null;

        public List<string> MsVoices
        {
            get
            {
                if (msVoices == null)
                {
                    msVoices = GetMsVoices();
                }
                return msVoices;
            }
        }
        /// <summary>
        /// Lists Microsoft.Speech voice names only; any error is swallowed and yields an empty
        /// list, never null.
        /// </summary>
        public List<string> GetMsVoices()
        {
            List<string> voiceList = new List<string>();
            try
            {
                using (var speech = new Microsoft.Speech.Synthesis.SpeechSynthesizer())
                {
                    ReadOnlyCollection<Microsoft.Speech.Synthesis.InstalledVoice> installedVoices = speech.GetInstalledVoices();
                    foreach (var voice in installedVoices)
                    {
                        voiceList.Add(voice.VoiceInfo.Name);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return voiceList;
        }
        /// <summary>
        /// Looks up a SAPI voice token by an exact, case-sensitive match on its description. A name
        /// listed by GetSpVoiceDescription from the Microsoft.Speech half does not match here
        /// unless a SAPI voice has the same description.
        /// </summary>
        public DotNetSpeech.SpObjectToken GetSVSVoice(string spVoiceName)
        {
            DotNetSpeech.ISpeechObjectTokens svObjects = DotNetSVSpeech.GetVoices("", "");
            int svCount = svObjects.Count;
            for (int i = 0; i < svCount; ++i)
            {
                string description = svObjects.Item(i).GetDescription();
                if (description.Equals(spVoiceName))
                {
                    return svObjects.Item(i);
                }
            }
            // No match returns null, which LoaclConvertTextToWav then assigns as the SAPI voice.
            return null;
        }


        /*DotNetSpeech*/
        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/ms984382.aspx
        /// </summary>
        /// <param name="spVoiceName"></param>
        /// <param name="volume"></param>
        /// <param name="rate"></param>
        /// <param name="text"></param>
        public FileInfo LoaclConvertTextToWav(string spVoiceName, int volume, int rate, string fileName, string text, string commonDataPath,string waveFilePath)
        {
            // Writes waveFilePath\fileName.wav, converts it to waveFilePath\fileName.mp3 and
            // deletes the WAV. Returns null when the filtered text is blank, and otherwise a
            // FileInfo for the WAV path, whose file is gone by the time the method returns. Text
            // must not be null, because FilterSpeakText calls ToLower on it.
            FileInfo fileInfo = null;
            // The path is joined with a literal backslash, so waveFilePath should not already end
            // in one. For example, "C:\out" and "a1" give "C:\out\a1.wav".
            string path = waveFilePath+ "\\" + fileName + ".wav";
            text= FilterSpeakText(text);
            // Text made only of whitespace skips synthesis and file creation entirely.
            if (text.Trim() != "")
            {
                try
                {
                    try
                    {
                        // Each attempt passes the voice, the engine name and the text to
                        // ErrorUtil.SaveErrorToLocal before it runs, so the error log records
                        // which engine was tried.
                        ErrorUtil.SaveErrorToLocal(string.Format("语音转换为：{0}，引擎：{1}\r\n内容为{2}\r\n", spVoiceName, "Microsoft.Speech.Synthesis.SpeechSynthesizer", text));
                        using (Microsoft.Speech.Synthesis.SpeechSynthesizer synth = new Microsoft.Speech.Synthesis.SpeechSynthesizer())
                        {
                            // SelectVoice throws when no voice has this name, which sends control
                            // to the System.Speech attempt in the catch block below.
                            synth.SelectVoice(spVoiceName);
                            synth.Volume = volume;
                            synth.Rate = rate;
                            // Speak blocks until all the audio is written. SetOutputToNull then
                            // detaches the output, so the WAV is complete before the file is
                            // reopened for MP3 conversion.
                            synth.SetOutputToWaveFile(path);
                            synth.Speak(text);
                            synth.SetOutputToNull();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The inner exception is logged separately because synthesizer errors
                        // often wrap the underlying cause.
                        ErrorUtil.SaveErrorToLocal("转换出错：" + ex.Message + "\r\n" + ex.StackTrace);
                        if (ex.InnerException != null)
                        {
                            ErrorUtil.SaveErrorToLocal("InnerException：" + ex.InnerException.Message + "\r\n" + ex.InnerException.StackTrace);
                        }
                        ErrorUtil.SaveErrorToLocal(string.Format("语音转换为：{0}，引擎：{1}\r\n内容为{2}\r\n", spVoiceName, "System.Speech.Synthesis.SpeechSynthesizer", text));
                        // Second engine with the same voice name, volume and rate. If it also
                        // throws, the outer catch falls back to the SAPI COM voice.
                        using (System.Speech.Synthesis.SpeechSynthesizer synth = new System.Speech.Synthesis.SpeechSynthesizer())
                        {
                            synth.SelectVoice(spVoiceName);
                            synth.Volume = volume;
                            synth.Rate = rate;
                            synth.SetOutputToWaveFile(path);
                            synth.Speak(text);
                            synth.SetOutputToNull();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Last fallback. Unlike the other two attempts, an exception here is not
                    // caught and reaches the caller, and the WAV-to-MP3 step is skipped.
                    ErrorUtil.SaveErrorToLocal("转换出错：" + ex.Message + "\r\n" + ex.StackTrace);
                    #region 实例化
                    ErrorUtil.SaveErrorToLocal(string.Format("语音转换为：{0}，引擎：{1}\r\n内容为{2}\r\n", spVoiceName, "DotNetSVSpeech", text));
                    // A null token from GetSVSVoice is assigned as is when no SAPI voice matches
                    // the description.
                    DotNetSVSpeech.Voice = GetSVSVoice(spVoiceName);
                    DotNetSVSpeech.Rate = rate;
                    DotNetSVSpeech.Volume = volume;
                    DotNetSpeech.SpeechStreamFileMode SSMode = DotNetSpeech.SpeechStreamFileMode.SSFMCreateForWrite;
                    DotNetSpeech.SpFileStream FStream = new DotNetSpeech.SpFileStreamClass();
                    DotNetSpeech.SpAudioFormat spAudioFormat = new DotNetSpeech.SpAudioFormatClass();
                    // The SAPI output is fixed at 16 kHz, 16-bit mono, whatever format the voice
                    // would otherwise choose.
                    spAudioFormat.Type = DotNetSpeech.SpeechAudioFormatType.SAFT16kHz16BitMono;
                    FStream.Format = spAudioFormat;
                    FStream.Open(path, SSMode, false);
                    DotNetSVSpeech.AudioOutputStream = FStream;

                    DotNetSpeech.SpeechVoiceSpeakFlags Flags = DotNetSpeech.SpeechVoiceSpeakFlags.SVSFDefault;
                    DotNetSVSpeech.Speak(text, Flags);
                    // A timeout of -1 waits with no limit, so the stream is closed only after
                    // speaking has finished.
                    DotNetSVSpeech.WaitUntilDone(-1);
                    // Drops the cached voice, which still points at this file stream, so the next
                    // DotNetSVSpeech access builds a fresh voice rather than reusing one bound to
                    // a closed stream.
                    _DotNetSVSpeech = null;
                    FStream.Close();
                    #endregion
                }
                fileInfo = new FileInfo(path);
                // Reading Length fails with FileNotFoundException if no engine produced the WAV,
                // so that failure surfaces before MP3 conversion is tried.
                long fileSize = fileInfo.Length;//文件大小
                ConvertWavToMp3(path, fileName, commonDataPath, waveFilePath);
                FileInfo wavFileInfo = new FileInfo(path);
                // The WAV is deleted only after the MP3 has been written; if conversion throws,
                // the WAV stays on disk.
                wavFileInfo.Delete();
            }
            return fileInfo;
        }


        public FileInfo LoaclConvertTextToWav1(string spVoiceName, int volume, int rate, string fileName, string text, string commonDataPath,string waveFilePath)
        {
            return LoaclConvertTextToWav(spVoiceName, volume, rate, fileName, text, commonDataPath, waveFilePath);
        }

        /// <summary>
        /// 说话
        /// </summary>
        /// <param name="spVoiceName"></param>
        /// <param name="volume"></param>
        /// <param name="rate"></param>
        /// <param name="text"></param>
        public void Speak(string spVoiceName, int volume, int rate, string text)
        {
            // Speaks through the default audio device and blocks until playback ends. An unknown
            // voice name makes SelectVoice throw, and that exception is not caught here.
            using (System.Speech.Synthesis.SpeechSynthesizer synth = new System.Speech.Synthesis.SpeechSynthesizer())
            {
                synth.SelectVoice(spVoiceName);
                synth.Volume = volume;
                synth.Rate = rate;
                synth.Speak(text);
            }
        }

        /// <summary>
        /// Lowercases the text, turns spaces into '、' and '.' into '。', and removes backslashes.
        /// For example, "Hi there." becomes "hi、there。".
        /// </summary>
        private string FilterSpeakText(string text)
        {
            text=text.ToLower();
            text = text.Replace(" ", "、");
            text = text.Replace(".", "。");
            text = text.Replace("\\", "");
            
            return text;
        }

        #region 转换成mp3
        /// <summary>
        /// Decodes an existing MP3 to PCM and re-encodes it at 128 kbps into outFile, overwriting
        /// whatever the writer replaces there.
        /// </summary>
        public  void CreateTempMp3(string inputFile, string outFile , string commonDataPath)
        {
            using (var reader = new Mp3FileReader(inputFile))
            {
                using (var writer = new LameMP3FileWriter(outFile, reader.WaveFormat, 128))
                {
                    reader.CopyTo(writer);
                }
            }
        }

        // 转化为Mp3
        public void ConvertWavToMp3(string wavFile, string fileName, string commonDataPath, string waveFilePath="")
        {
            // Writes waveFilePath\fileName.mp3 at 128 kbps in the WAV's own sample format. With
            // the default empty waveFilePath the path starts with a backslash, which Windows
            // resolves against the root of the current drive.
            using (var reader = new WaveFileReader(wavFile))
            {
                using (var writer = new LameMP3FileWriter(waveFilePath+"\\" + fileName +  ".mp3", reader.WaveFormat, 128))
                {
                    reader.CopyTo(writer);
                }
            }
        }
        #endregion
        #region 将MP3音量设置为最大
        /// <summary>
        /// Normalizes an MP3 so that its loudest sample reaches full scale, replacing the file in
        /// place. It works through two temporary files, AmplifyMp3.mp3 and AmplifyedMp3.mp3, in the
        /// same folder. Errors are only logged, and the same path comes back whether or not the
        /// file changed.
        /// </summary>
        public string AmplifyMp3Volume(string formerlyFile, string commonDataPath)
        {
            try
            {
                ErrorUtil.SaveErrorToLocal("formerlyFile:" + formerlyFile + "commonDataPath:" + commonDataPath);
                // The trailing backslash is needed because DeleteConvertMp3 and the temp names
                // below append file names directly.
                string systemFile = System.IO.Path.GetDirectoryName(formerlyFile) + "\\";
                ErrorUtil.SaveErrorToLocal("systemFile:" + systemFile);
                // Clears temporary files left by an earlier run that failed, so that neither the
                // copy nor the writer meets an old file.
                DeleteConvertMp3(systemFile);
                string inputMp3 = systemFile + "AmplifyMp3.mp3";//默认音量Mp3
                string outputMp3 = systemFile + "AmplifyedMp3.mp3";//调整音量后Mp3
                System.IO.File.Copy(formerlyFile, inputMp3, true);
                using (var reader = new Mp3FileReader(inputMp3))
                {
                    float peak = 0;//最大振幅
                    // The buffer holds one second of interleaved samples, for example 44100 × 2 =
                    // 88200 floats for 44.1 kHz stereo.
                    float[] samples = new float[reader.WaveFormat.SampleRate * reader.WaveFormat.Channels];
                    ISampleProvider provider = reader.ToSampleProvider();
                    int count;
                    // First pass: scans every decoded sample for the largest absolute value, with
                    // samples in the range -1 to 1.
                    while ((count = provider.Read(samples, 0, samples.Length)) > 0)
                        for (int i = 0; i < count; i++) peak = Math.Max(peak, Math.Abs(samples[i]));
                    // Rewinds the reader so that the second pass re-encodes the audio from the
                    // start.
                    reader.Position = 0;
                    //放大到最大振幅为满幅
                    using (var writer = new LameMP3FileWriter(outputMp3, reader.WaveFormat, new LameConfig { Scale = peak > 0 ? 1 / peak : 1 }))
                    {
                        reader.CopyTo(writer);
                    }
                }
                ErrorUtil.SaveErrorToLocal("转换完成");
                // Overwrites the original only after encoding has finished, so a failure in the
                // earlier steps leaves the original untouched.
                System.IO.File.Copy(systemFile + "AmplifyedMp3.mp3", formerlyFile, true);//将转换完成的录音放到待使用目录
                ErrorUtil.SaveErrorToLocal("将转换完成的录音放到待使用目录");
                DeleteConvertMp3(systemFile);
            }
            catch (Exception ex)
            {
                ErrorUtil.SaveErrorToLocal("录音报错：" + ex.Message + "\r\n" + ex.StackTrace);
            }
            return formerlyFile;
        }
        /// <summary>
        /// Expects systemFile to end with a directory separator, because the temp names are
        /// appended directly to it.
        /// </summary>
        private void DeleteConvertMp3(string systemFile)
        {
            if (System.IO.File.Exists(systemFile + "AmplifyMp3.mp3"))
            {
                System.IO.File.Delete(systemFile + "AmplifyMp3.mp3");//删除上次残留的文件
                ErrorUtil.SaveErrorToLocal("找到之前残留的MP3删除");
            }
            if (System.IO.File.Exists(systemFile + "AmplifyedMp3.mp3"))
            {
                System.IO.File.Delete(systemFile + "AmplifyedMp3.mp3");//删除上次残留的文件
                ErrorUtil.SaveErrorToLocal("找到之前残留的转换过的MP3删除");
            }
        }
        #endregion
        /// <summary>
        /// 恢复录音前的音量设置
        /// </summary>
        /// <returns></returns>
        public void StopRecord()
        {
            // Writes back the levels StartRecord saved. Without a prior StartRecord on this
            // instance, the field defaults 0, 0 and false are written, which sets the speaker and
            // microphone volumes to zero and unmutes the microphone. Any failure is swallowed
            // silently.
            try
            {
                MMDeviceEnumerator DevEmt = new MMDeviceEnumerator();
                DevEmt.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia).AudioEndpointVolume.MasterVolumeLevelScalar = (float)DefaultMainVol;
                DevEmt.GetDefaultAudioEndpoint(EDataFlow.eCapture, ERole.eConsole).AudioEndpointVolume.MasterVolumeLevelScalar = (float)DefaultMicVol;
                DevEmt.GetDefaultAudioEndpoint(EDataFlow.eCapture, ERole.eConsole).AudioEndpointVolume.Mute = DefaultMicMute;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Per-instance values, on the 0 to 1 scalar scale, filled by StartRecord and read by
        /// StopRecord.
        /// </summary>
        double DefaultMainVol = 0;
        double DefaultMicVol = 0;
        bool DefaultMicMute = false;

        /// <summary>
        /// Saves the current levels, then prepares for recording: the speaker goes down to at most
        /// 20%, and the microphone is unmuted and set to full. Errors are swallowed, so a failure
        /// partway through can leave some levels changed and some not saved.
        /// </summary>
        public void StartRecord()
        {
            try
            {
                MMDeviceEnumerator DevEmt = new MMDeviceEnumerator();
                DefaultMainVol = DevEmt.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia).AudioEndpointVolume.MasterVolumeLevelScalar;
                DefaultMicVol = DevEmt.GetDefaultAudioEndpoint(EDataFlow.eCapture, ERole.eConsole).AudioEndpointVolume.MasterVolumeLevelScalar;
                DefaultMicMute = DevEmt.GetDefaultAudioEndpoint(EDataFlow.eCapture, ERole.eConsole).AudioEndpointVolume.Mute;
                //降低扬声器音量为20%  
                if (DefaultMainVol > 0.2)
                {
                    // Only lowers the volume, so a speaker already at or below 20% keeps its
                    // level. For example, 0.8 becomes 0.2, while 0.1 stays 0.1.
                    DevEmt.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia).AudioEndpointVolume.MasterVolumeLevelScalar = 0.2f;
                }
                //设置麦克风为非静音
                if (DevEmt.GetDefaultAudioEndpoint(EDataFlow.eCapture, ERole.eConsole).AudioEndpointVolume.Mute)
                {
                    DevEmt.GetDefaultAudioEndpoint(EDataFlow.eCapture, ERole.eConsole).AudioEndpointVolume.Mute = false;
                }

                // 1.0 is the top of the scalar range, so the microphone records at full level.
                DevEmt.GetDefaultAudioEndpoint(EDataFlow.eCapture, ERole.eConsole).AudioEndpointVolume.MasterVolumeLevelScalar = 1.0f;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Starts the executable at commonDataPath, hidden, with a single "path|tagPath" argument,
        /// and returns at once without waiting or tracking the process.
        /// </summary>
        public void StartRecordVisioForge(string path, string tagPath, string commonDataPath)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = commonDataPath;
            processStartInfo.Arguments = path + "|" + tagPath;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process p = Process.Start(processStartInfo);
        }

        /// <summary>
        /// Re-encodes an MP3 with its amplitude multiplied by voice, parsed as a float in the
        /// current culture; for example, "0.5" halves it and "2" doubles it. A parse or file error
        /// is swallowed, and because parsing happens before the writer is created, a bad number
        /// leaves outputPath unwritten.
        /// </summary>
        public void SetMp3Voice(string voice, string inputpath, string outputPath, string commonDataPath)
        {
            try
            {
                using (var reader = new Mp3FileReader(inputpath))
                {
                    using (var writer = new LameMP3FileWriter(outputPath, reader.WaveFormat, new LameConfig { Scale = float.Parse(voice) }))
                    {
                        reader.CopyTo(writer);

                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

    }
}

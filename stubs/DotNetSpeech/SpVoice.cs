// Stands in for the SAPI 5 COM types of DotNetSpeech.dll: only the members the callers use. A plain stand-in
// of the host: SAPI lists no voices here, and speaking writes nothing.
namespace DotNetSpeech
{
    public enum SpeechStreamFileMode { SSFMCreateForWrite = 3 }

    public enum SpeechAudioFormatType { SAFT16kHz16BitMono = 18 }

    public enum SpeechVoiceSpeakFlags { SVSFDefault = 0 }

    public interface SpObjectToken
    {
        string GetDescription(int Locale = 0);
    }

    public interface ISpeechObjectTokens
    {
        int Count { get; }
        SpObjectToken Item(int Index);
    }

    public interface SpAudioFormat
    {
        SpeechAudioFormatType Type { get; set; }
    }

    public class SpAudioFormatClass : SpAudioFormat
    {
        public SpeechAudioFormatType Type { get; set; }
    }

    public interface SpFileStream
    {
        SpAudioFormat Format { get; set; }
        void Open(string FileName, SpeechStreamFileMode FileMode, bool DoEvents);
        void Close();
    }

    public class SpFileStreamClass : SpFileStream
    {
        public SpAudioFormat Format { get; set; }
        /// <summary>
        /// No file is created, unlike SAPI, which opens the named wave file.
        /// </summary>
        public void Open(string FileName, SpeechStreamFileMode FileMode, bool DoEvents) { }
        public void Close() { }
    }

    public interface SpVoice
    {
        SpObjectToken Voice { get; set; }
        int Rate { get; set; }
        int Volume { get; set; }
        SpFileStream AudioOutputStream { get; set; }
        ISpeechObjectTokens GetVoices(string RequiredAttributes, string OptionalAttributes);
        int Speak(string Text, SpeechVoiceSpeakFlags Flags);
        bool WaitUntilDone(int msTimeout);
    }

    public class SpVoiceClass : SpVoice
    {
        private class NoTokens : ISpeechObjectTokens
        {
            public int Count { get { return 0; } }
            public SpObjectToken Item(int Index) { throw new System.ArgumentOutOfRangeException("Index"); }
        }

        public SpObjectToken Voice { get; set; }
        public int Rate { get; set; }
        public int Volume { get; set; }
        public SpFileStream AudioOutputStream { get; set; }
        public ISpeechObjectTokens GetVoices(string RequiredAttributes, string OptionalAttributes) { return new NoTokens(); }
        /// <summary>
        /// Returns at once without output, unlike SAPI.
        /// </summary>
        public int Speak(string Text, SpeechVoiceSpeakFlags Flags) { return 0; }
        public bool WaitUntilDone(int msTimeout) { return true; }
    }
}

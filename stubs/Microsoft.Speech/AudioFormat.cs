// Stands in for the Microsoft.Speech.AudioFormat namespace (Microsoft.Speech.dll), which the callers import
// without using a member of it; one type keeps the namespace present.
namespace Microsoft.Speech.AudioFormat
{
    public enum AudioChannel
    {
        Mono = 1,
        Stereo = 2
    }
}

// Stands in for NAudio.Lame's LameConfig (NAudio.Lame package): only the setting the callers use.
namespace NAudio.Lame
{
    public class LameConfig
    {
        public float Scale { get; set; } = 1f;
    }
}

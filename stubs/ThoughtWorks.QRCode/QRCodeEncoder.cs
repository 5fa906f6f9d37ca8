// Stands in for ThoughtWorks.QRCode.Codec.QRCodeEncoder (ThoughtWorks.QRCode.dll): only the members the
// callers use, drawn by QRCoder (modules of QRCodeScale pixels, no quiet zone).
using System.Drawing;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        /// <summary>
        /// Only BYTE exists here; the ThoughtWorks encoder also has numeric and alphanumeric modes.
        /// </summary>
        public enum ENCODE_MODE { BYTE }
        public enum ERROR_CORRECTION { L, M, Q, H }

        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;
        public int QRCodeScale { get; set; } = 4;
        public int QRCodeVersion { get; set; } = 7;
        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;
        public Color QRCodeBackgroundColor { get; set; } = Color.White;

        public Bitmap Encode(string content)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(content, (QRCodeGenerator.ECCLevel)QRCodeErrorCorrect,
                true, false, QRCodeGenerator.EciMode.Default,
                QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (var code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale, Color.Black, QRCodeBackgroundColor, false);
            }
        }
    }
}

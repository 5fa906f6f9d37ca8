// Stands in for Microsoft.Office.Interop.PowerPoint (Application, Presentations, _Presentation, Slides,
// PpSaveAsFileType): only the members the callers use. A plain stand-in of PowerPoint: Open reads the slide
// count from the .pptx, SaveAs as PNG writes one blank placeholder picture per slide, Close does nothing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType
    {
        ppSaveAsPNG = 18
    }

    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();
    }

    public class Presentations
    {
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            using (PresentationDocument document = PresentationDocument.Open(FileName, false))
            {
                var slideIds = document.PresentationPart.Presentation.SlideIdList;
                return new Presentation(slideIds == null ? 0 : slideIds.Count());
            }
        }
    }

    public class Slides
    {
        internal Slides(int count) { Count = count; }
        public int Count { get; private set; }
    }

    public interface _Presentation
    {
        Slides Slides { get; }
        void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts);
        void Close();
    }

    public class Presentation : _Presentation
    {
        internal Presentation(int slideCount) { Slides = new Slides(slideCount); }

        public Slides Slides { get; private set; }

        /// <summary>
        /// FileFormat is ignored and each picture is blank white, unlike PowerPoint, which renders
        /// the slides.
        /// </summary>
        public void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
        {
            Directory.CreateDirectory(FileName);
            for (int i = 1; i <= Slides.Count; i++)
            {
                using (var slide = new Bitmap(960, 540))
                using (Graphics g = Graphics.FromImage(slide))
                {
                    g.Clear(Color.White);
                    slide.Save(Path.Combine(FileName, "Slide" + i + ".PNG"), ImageFormat.Png);
                }
            }
        }

        public void Close()
        {
        }
    }
}

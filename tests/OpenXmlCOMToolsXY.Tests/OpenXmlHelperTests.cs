using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using OpenXmlCOMToolsXY;
using Xunit;

namespace OpenXmlCOMToolsXY.Tests
{
    public class OpenXmlHelperTests
    {
        const string Ns = " xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";
        static readonly byte[] Png = { 137, 80, 78, 71, 13, 10, 26, 10, 1, 2, 3 };
        static readonly string Png64 = Convert.ToBase64String(Png);
        static readonly Lazy<string> File = new Lazy<string>(Build);
        static string Path { get { return File.Value; } }

        static string Sp(int id, string spPr, string after = "")
        {
            return "<p:sp><p:nvSpPr><p:cNvPr id=\"" + id + "\" name=\"s" + id + "\"/><p:cNvSpPr/><p:nvPr/></p:nvSpPr><p:spPr>" + spPr + "</p:spPr>" + after + "</p:sp>";
        }

        static string Pic(int id, string spPr)
        {
            return "<p:pic><p:nvPicPr><p:cNvPr id=\"" + id + "\" name=\"p" + id + "\"/><p:cNvPicPr/><p:nvPr/></p:nvPicPr><p:blipFill><a:blip r:embed=\"rId9\"/><a:stretch><a:fillRect/></a:stretch></p:blipFill><p:spPr>" + spPr + "</p:spPr></p:pic>";
        }

        static string Geom(string prst) { return "<a:prstGeom prst=\"" + prst + "\"><a:avLst/></a:prstGeom>"; }

        static string Txt(string bodyPr, string pPr, string rPr)
        {
            return "<p:txBody>" + bodyPr + "<a:lstStyle/><a:p>" + pPr + "<a:r>" + rPr + "<a:t>x</a:t></a:r></a:p></p:txBody>";
        }

        static void Write(OpenXmlPart part, string xml)
        {
            using (var s = part.GetStream(FileMode.Create)) { var b = Encoding.UTF8.GetBytes(xml); s.Write(b, 0, b.Length); }
        }

        // Slide 256 holds every shape below; slide 257 is hidden and empty.
        static string Build()
        {
            string shapes =
                Sp(2, Geom("rect") + "<a:solidFill><a:schemeClr val=\"accent1\"><a:lumMod val=\"75000\"/></a:schemeClr></a:solidFill>") +
                Sp(3, "<a:solidFill><a:srgbClr val=\"FF0000\"/></a:solidFill>") +
                Sp(4, "<a:gradFill><a:gsLst><a:gs pos=\"0\"><a:schemeClr val=\"accent1\"/></a:gs><a:gs pos=\"100000\"><a:srgbClr val=\"00FF00\"/></a:gs></a:gsLst><a:lin ang=\"5400000\" scaled=\"1\"/></a:gradFill>") +
                Sp(5, "<a:noFill/>") +
                Sp(6, Geom("rect") + "<a:blipFill><a:blip r:embed=\"rId9\"/><a:stretch><a:fillRect/></a:stretch></a:blipFill>") +
                Sp(7, "", "<p:style><a:lnRef idx=\"2\"><a:schemeClr val=\"accent1\"/></a:lnRef><a:fillRef idx=\"1\"><a:schemeClr val=\"accent2\"/></a:fillRef><a:effectRef idx=\"0\"><a:schemeClr val=\"accent1\"/></a:effectRef><a:fontRef idx=\"minor\"/></p:style>") +
                "<p:grpSp><p:nvGrpSpPr><p:cNvPr id=\"8\" name=\"g\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr><a:solidFill><a:srgbClr val=\"0000FF\"/></a:solidFill></p:grpSpPr>" + Sp(9, Geom("ellipse")) + "</p:grpSp>" +
                Sp(10, Geom("rect")) +
                Sp(11, "<a:effectLst><a:glow rad=\"63500\"><a:schemeClr val=\"accent1\"><a:alpha val=\"40000\"/></a:schemeClr></a:glow></a:effectLst>") +
                "<p:cxnSp><p:nvCxnSpPr><p:cNvPr id=\"12\" name=\"l\"/><p:cNvCxnSpPr/><p:nvPr/></p:nvCxnSpPr><p:spPr>" + Geom("line") + "<a:ln><a:headEnd type=\"triangle\"/><a:tailEnd type=\"triangle\"/></a:ln></p:spPr></p:cxnSp>" +
                Pic(13, Geom("rect")) +
                Pic(14, Geom("ellipse")) +
                Pic(15, Geom("rect") + "<a:effectLst><a:reflection blurRad=\"6350\" stA=\"50000\" endA=\"300\" endPos=\"55000\" dist=\"50800\" dir=\"5400000\" sy=\"-100000\" algn=\"bl\" rotWithShape=\"0\"/></a:effectLst>") +
                Sp(16, Geom("rect"), Txt("<a:bodyPr anchor=\"ctr\"><a:spAutoFit/></a:bodyPr>", "<a:pPr><a:lnSpc><a:spcPct val=\"150000\"/></a:lnSpc></a:pPr>", "<a:rPr lang=\"en-US\"><a:solidFill><a:srgbClr val=\"FF0000\"/></a:solidFill></a:rPr>")) +
                Sp(17, Geom("rect") + "<a:scene3d><a:camera prst=\"orthographicFront\"/><a:lightRig rig=\"threePt\" dir=\"t\"/></a:scene3d>",
                    Txt("<a:bodyPr><a:noAutofit/></a:bodyPr>", "", "<a:rPr lang=\"en-US\"><a:gradFill><a:gsLst><a:gs pos=\"0\"><a:srgbClr val=\"FF0000\"/></a:gs></a:gsLst></a:gradFill></a:rPr>"));
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pptx");
            using (var doc = PresentationDocument.Create(path, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
            {
                var pres = doc.AddPresentationPart();
                string[] bodies = { shapes, "" };
                string ids = "";
                for (int i = 0; i < bodies.Length; i++)
                {
                    var slide = pres.AddNewPart<SlidePart>("rId" + (i + 2));
                    Write(slide, "<p:sld" + Ns + (i == 1 ? " show=\"0\"" : "") + "><p:cSld><p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/>" + bodies[i] + "</p:spTree></p:cSld></p:sld>");
                    using (var s = slide.AddImagePart(ImagePartType.Png, "rId9").GetStream(FileMode.Create)) s.Write(Png, 0, Png.Length);
                    ids += "<p:sldId id=\"" + (256 + i) + "\" r:id=\"rId" + (i + 2) + "\"/>";
                }
                Write(pres, "<p:presentation" + Ns + "><p:sldIdLst>" + ids + "</p:sldIdLst><p:sldSz cx=\"9144000\" cy=\"6858000\"/><p:notesSz cx=\"6858000\" cy=\"9144000\"/></p:presentation>");
            }
            return path;
        }

        [Fact]
        public void SlideShowAttribute()
        {
            var h = new OpenXmlHelper();
            Assert.Null(h.GetPageShowHideAttribute(Path, 256));
            Assert.Equal("0", h.GetPageShowHideAttribute(Path, 257));
        }

        [Fact]
        public void Geometry()
        {
            var h = new OpenXmlHelper();
            Assert.Equal("rect", h.GetPresetGeometryName(Path, 256, 2));
            Assert.Equal("ellipse", h.GetPresetGeometryName(Path, 256, 9));
            Assert.Null(h.GetPresetGeometryName(Path, 256, 3));
            Assert.Equal("|prstGeom:Line|ln:,HeadEnd,TailEnd", h.GetLineShapeType(Path, 256, 12));
        }

        [Fact]
        public void FillAndPicture()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var h = new OpenXmlHelper();
            Assert.Equal("FF376092", h.GetFillInfomation(Path, 256, 2));
            Assert.Equal("FFFF0000", h.GetFillInfomation(Path, 256, 3));
            Assert.Equal("gradFill,lin,0.5,0,0.5,1,0.00:FF4F81BD,1.00:FF00FF00", h.GetFillInfomation(Path, 256, 4));
            Assert.Equal("00FFFFFF", h.GetFillInfomation(Path, 256, 5));
            Assert.Equal("blipFill,1," + Png64 + ",image/png", h.GetFillInfomation(Path, 256, 6));
            Assert.Equal("FFC0504D", h.GetFillInfomation(Path, 256, 7));
            Assert.Equal("FF0000FF", h.GetFillInfomation(Path, 256, 9));
            Assert.Equal("BADBEEF", h.GetFillInfomation(Path, 256, 10));
            Assert.Equal(Png, h.GetFillPictureBytes(Path, 256, 6));
            Assert.Equal("blipFill,image/png," + Png64, h.GetImageShapeType(Path, 256, 13));
        }

        [Fact]
        public void Glow()
        {
            Assert.Equal("63500,FF4F81BD", new OpenXmlHelper().GetGlowInfomation(Path, 256, 11));
        }

        [Fact]
        public void PlaceholderDefaultPicture()
        {
            var h = new OpenXmlHelper();
            Assert.Equal("true", h.CheckPlaceholderIsDefaultPic(Path, 256, 13));
            Assert.Equal("false", h.CheckPlaceholderIsDefaultPic(Path, 256, 14));
            Assert.Equal("reflection", h.CheckPlaceholderIsDefaultPic(Path, 256, 15));
        }

        [Fact]
        public void TextBoxConversion()
        {
            var h = new OpenXmlHelper();
            Assert.True(h.CanConvertToRichTextBox(Path, 256, 16));
            Assert.False(h.CanConvertToRichTextBox(Path, 256, 17));
            Assert.False(h.IsConvertPicShape(Path, 256, 16));
            Assert.True(h.IsConvertPicShape(Path, 256, 17));
            Assert.Equal("Center|true", h.GetPropertiesOfOsRichTextBox(Path, 256, 16));
            Assert.Equal("Top|false", h.GetPropertiesOfOsRichTextBox(Path, 256, 17));
            Assert.Equal("spcPct|150000", h.GetLineHeight(Path, 256, 16));
        }

        [Fact]
        public void AngleToRadian()
        {
            var h = new OpenXmlHelper();
            Assert.Equal(Math.PI / 2, h.AngleToRadian(90), 12);
            Assert.Equal(Math.PI / 2, h.AngleToRadian(450), 12);
        }

        [Theory]
        [InlineData(999, 2)]
        [InlineData(256, 99)]
        public void MissingSlideOrShapeGivesDefaults(int slideId, int shapeId)
        {
            var h = new OpenXmlHelper();
            Assert.Null(h.GetPresetGeometryName(Path, slideId, shapeId));
            Assert.Equal("", h.GetImageShapeType(Path, slideId, shapeId));
            Assert.Equal("", h.GetLineShapeType(Path, slideId, shapeId));
            Assert.Equal("BADBEEF", h.GetFillInfomation(Path, slideId, shapeId));
            Assert.Equal("", h.GetGlowInfomation(Path, slideId, shapeId));
            Assert.Equal("true", h.CheckPlaceholderIsDefaultPic(Path, slideId, shapeId));
            Assert.False(h.CanConvertToRichTextBox(Path, slideId, shapeId));
            Assert.False(h.IsConvertPicShape(Path, slideId, shapeId));
            Assert.Equal("", h.GetPropertiesOfOsRichTextBox(Path, slideId, shapeId));
            Assert.Null(h.GetFillPictureBytes(Path, slideId, shapeId));
            Assert.Equal("", h.GetLineHeight(Path, slideId, shapeId));
        }
    }
}

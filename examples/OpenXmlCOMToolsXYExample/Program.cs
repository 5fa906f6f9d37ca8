using System;
using OpenXmlCOMToolsXY;

namespace OpenXmlCOMToolsXYExample
{
    // Usage: OpenXmlCOMToolsXYExample.exe <file.pptx> <slideId> <shapeId>
    // slideId is the slide's p:sldId id in presentation.xml (the first slide is usually 256),
    // shapeId the shape's p:cNvPr id on that slide.
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: OpenXmlCOMToolsXYExample <file.pptx> <slideId> <shapeId>");
                return 1;
            }
            string path = args[0];
            int slideId = int.Parse(args[1]);
            int shapeId = int.Parse(args[2]);
            var helper = new OpenXmlHelper();
            Console.WriteLine("slide show attribute: " + (helper.GetPageShowHideAttribute(path, slideId) ?? "(not set)"));
            Console.WriteLine("preset geometry:      " + (helper.GetPresetGeometryName(path, slideId, shapeId) ?? "(none)"));
            Console.WriteLine("fill:                 " + helper.GetFillInfomation(path, slideId, shapeId));
            Console.WriteLine("glow:                 " + helper.GetGlowInfomation(path, slideId, shapeId));
            Console.WriteLine("line height:          " + helper.GetLineHeight(path, slideId, shapeId));
            Console.WriteLine("text box properties:  " + helper.GetPropertiesOfOsRichTextBox(path, slideId, shapeId));
            Console.WriteLine("can convert text box: " + helper.CanConvertToRichTextBox(path, slideId, shapeId));
            Console.WriteLine("convert to picture:   " + helper.IsConvertPicShape(path, slideId, shapeId));
            return 0;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using System.IO;
using System.IO.Packaging;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml;
using C = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Presentation;
using A = DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Diagrams;
using System.Runtime.InteropServices;

namespace OpenXmlCOMToolsXY
{
    [ComVisible(true)]
    public partial class OpenXmlHelper : IOpenXmlHelper
    {
        /// <summary>
        /// 获得Page的隐藏放映属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <returns></returns>
        public string GetPageShowHideAttribute(string path,int slideId)
        {
            // Opened read-only, and the using block disposes the package on every return path,
            // including the early return below. The result is the show attribute of the matching
            // slide as text, or null when no sldId matches.
            using (PresentationDocument doc= PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                // The pattern is the serialized id attribute with its closing quote and a trailing
                // space, so slideId 25 cannot match id="256". For slideId 256 the pattern is
                // id="256" followed by a space, so the match needs another attribute after id in
                // the serialized sldId.
                string slideIdStr = string.Format("id=\"{0}\" ", slideId);
                // The first sldId whose outer XML contains the pattern wins. The cast below
                // expects a SlideId, which is what sldIdLst holds.
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return null;
                }
                // r:id on the sldId names a relationship of the presentation part, and GetPartById
                // resolves it to the slide's part.
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                return slidePart.Slide.Show;
            }
        }

        /// <summary>
        /// 获取形状的预设属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        public string GetPresetGeometryName(string path, int slideId, int shapeId)
        {
            // Returns the raw prst text of the first prstGeom under the shape's spPr, such as
            // "rect", or null when the slide, the shape, spPr or prstGeom is missing. A custGeom
            // shape has no prstGeom, so it also gives null.
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", slideId);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return null;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                // Unlike the slide pattern, this one ends at the closing quote, which is enough to
                // keep id 5 from matching id="55". It also depends on the literal p: prefix
                // appearing in the serialized XML.
                string shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeId);
                // Only direct children of spTree are tested, but they are tested on their whole
                // inner XML, so a group whose descendants contain the id matches as a whole and
                // the first matching child wins.
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                // The null-conditional skips this branch when nothing matched, and the null check
                // below then returns null. For a group, FindTargetShape descends to the innermost
                // matching element.
                if (targetShape?.LocalName == "grpSp") 
                {
                    targetShape = FindTargetShape(targetShape, shapeIdStr);
                }
                if (targetShape == null)
                {
                    doc.Close();
                    return null;
                }
                foreach (var shapeChild in targetShape)
                {
                    if (shapeChild.LocalName == "spPr")
                    {
                        foreach (var shapeProperty in shapeChild)
                        {
                            if (shapeProperty.LocalName == "prstGeom")
                            {
                                // The attribute is read through GetAttributes rather than the
                                // typed Preset property, so the value is the file's own text, for
                                // example "roundRect", not an SDK enum name as in
                                // GetLineShapeType.
                                IList<DocumentFormat.OpenXml.OpenXmlAttribute> listAttributes = shapeProperty.GetAttributes();
                                foreach (DocumentFormat.OpenXml.OpenXmlAttribute attribute in listAttributes)
                                {
                                    if (attribute.LocalName == "prst")
                                    {
                                        doc.Close();
                                        return attribute.Value;
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached when spPr is absent or none of its prstGeom children carries a prst
                // attribute.
                return null;
            }
        }
        #region 获取图片的形状属性
        /// <summary>
        /// 获取图片的形状属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        public string GetImageShapeType(string path, int slideId, int shapeId)
        {
            // Stays empty when the slide or the shape is not found. Otherwise it takes the
            // blipFill description built by the private overload.
            string returnInformation=string.Empty;
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", slideId);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return returnInformation;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                string shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeId);
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                if (targetShape?.LocalName == "grpSp") 
                {
                    targetShape = FindTargetShape(targetShape, shapeIdStr);
                    // The group pass runs on _father, the innermost group that FindTargetShape
                    // passed through. Its result is replaced by the shape's own pass below once
                    // the target is non-null.
                    returnInformation = GetImageShapeType(true, returnInformation, slidePart,_father);
                }
                if (targetShape == null)
                {
                    doc.Close();
                    return returnInformation;
                }
                // The shape's own pass looks for blipFill as a direct child of the shape element,
                // which is where a p:pic keeps its image.
                returnInformation = GetImageShapeType(false, returnInformation, slidePart, targetShape);
                doc.Close();
                return returnInformation;
            }
        }
        /// <summary>
        /// 获取图片Pic Fill信息
        /// </summary>
        /// <param name="returnInfomation"></param>
        /// <param name="sli"></param>
        /// <returns></returns>
        private string GetImageShapeType(bool isGroup,string returnInfomation,SlidePart sli, OpenXmlElement targetShape)
        {
            // The incoming text is discarded, and the result is built only from blip elements
            // under direct blipFill children of the given element, so the last blip found wins.
            // With r:embed the format is blipFill,<content type>,<base64 image bytes>. Without it
            // the format is blipFill,0 followed by a fixed colour string. An element with no
            // blipFill gives an empty string.
            returnInfomation = string.Empty;
            string rootTag = "blipFill";
            foreach (var p in targetShape) 
            {
                if (p.LocalName == rootTag)
                {
                    foreach (var blipFillChild in p) 
                    {
                        switch (blipFillChild.LocalName)
                        {
                            case "blip":
                                returnInfomation = "blipFill";
                                var blip = blipFillChild as Blip;
                                if (blip.Embed.HasValue)
                                {
                                    // r:embed is a relationship id on the slide part, so the image
                                    // is resolved through the slide and not through the
                                    // presentation.
                                    string embedId = blip.Embed.Value;
                                    var part = sli.GetPartById(embedId);
                                    // The content type comes before the Base64 text here, which is
                                    // the reverse of the blipFill format that GetShapeFill
                                    // produces.
                                    returnInfomation += "," + part.ContentType;
                                    using (Stream stream = part.GetStream())
                                    using (MemoryStream memory = new MemoryStream())
                                    {
                                        // The whole image part is copied into memory and
                                        // Base64-encoded, so the returned string grows with the
                                        // image, about four characters for every three bytes.
                                        stream.CopyTo(memory);
                                        returnInfomation += "," + Convert.ToBase64String(memory.ToArray());
                                    }
                                }
                                else
                                {
                                    // Without an embed, the flag 0 is followed by a fixed ARGB
                                    // string in place of the image data, the same pair
                                    // GetShapeFill writes for a blipFill without an embed.
                                    returnInfomation += ",0";
                                    returnInfomation += ",FF4F81BD";
                                }
                                break;
                        }
                    }
                }

            }
            return returnInfomation;
        }
        #endregion
        #region 获取线条的形状属性
        /// <summary>
        /// 获取线条的形状属性
        /// </summary>
        /// <param name="isGroup"></param>
        /// <param name="returnInfomation"></param>
        /// <param name="sli"></param>
        /// <param name="targetShape"></param>
        /// <returns></returns>
        private string GetLineShapeType(bool isGroup, string returnInfomation, SlidePart sli, OpenXmlElement targetShape)
        {
            // Returns an empty string for a connector tied to other shapes. Otherwise it returns a
            // string of |-prefixed sections, for example |prstGeom:Line|ln:,TailEnd for
            // prst="line" with a tailEnd in its outline. isGroup switches the property element
            // from spPr to grpSpPr.
            returnInfomation = string.Empty;
            string rootTag = "spPr";
            if (isGroup)
            {
                rootTag = "grpSpPr";
            }
            foreach (var shapeChild in targetShape)
            {
                if (shapeChild.LocalName == "nvCxnSpPr")
                {
                    foreach (var nvChild in shapeChild)
                    {
                        if (nvChild.LocalName == "cNvCxnSpPr")
                        {
                            // A cNvCxnSpPr with any child, such as stCxn or endCxn, makes the
                            // whole method return empty before spPr is read, whatever the
                            // geometry.
                            if (nvChild.ChildElements.Count > 0)
                            {
                                return string.Empty;
                            }
                        }
                    }
                }
            }
            foreach (var p in targetShape)
            {
                if (p.LocalName == rootTag)
                {
                    foreach (var shapeProperty in p)
                    {
                        switch (shapeProperty.LocalName)
                        {
                            case "prstGeom":
                                // Preset.Value.ToString() gives the SDK enum member name, not the
                                // file text, so prst="line" yields Line.
                                returnInfomation += "|prstGeom:" + (shapeProperty as PresetGeometry).Preset.Value.ToString();
                                break;
                            case "ln":
                                returnInfomation += "|ln:";
                                // Only the presence of headEnd and tailEnd is recorded, each as
                                // its own comma item in document order. Their type, width and
                                // length attributes are not read, so even a type="none" end is
                                // listed.
                                foreach (OpenXmlElement lineChild in shapeProperty.ChildElements)
                                {
                                    if (lineChild is TailEnd)
                                    {
                                        returnInfomation += ",TailEnd";
                                    }
                                    else if (lineChild is HeadEnd)
                                    {
                                        returnInfomation += ",HeadEnd";
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            return returnInfomation;
        }
        /// <summary>
        /// 获取线条的形状属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        public string GetLineShapeType(string path, int slideId, int shapeId)
        {
            // Same slide and shape lookup as the other queries. The result stays empty when either
            // one is missing.
            string returnInformation = string.Empty;
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", slideId);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return returnInformation;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                string shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeId);
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                if (targetShape?.LocalName == "grpSp")
                {
                    targetShape = FindTargetShape(targetShape, shapeIdStr);
                    // As in the picture query, the group's pass on _father is replaced by the
                    // shape's own pass below once the shape is found.
                    returnInformation = GetLineShapeType(true, returnInformation, slidePart, _father);
                }
                if (targetShape == null)
                {
                    doc.Close();
                    return returnInformation;
                }
                returnInformation = GetLineShapeType(false, returnInformation, slidePart, targetShape);
                doc.Close();
                return returnInformation;
            }
        }
        #endregion
        /// <summary>
        /// 获取形状填充属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        public string GetFillInfomation(string path, int slideId, int shapeId) 
        {
            // This sentinel is returned unchanged when the slide or shape is missing. It is also
            // the starting value handed to GetShapeFill, so a shape with no style fill and no spPr
            // fill comes back as this same text.
            string returnInformation = "BADBEEF";

            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", slideId);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return returnInformation;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                string shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeId);
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                // groupFill and groupHasFill stay empty and false unless the top-level match is a
                // group, so the fallback below only applies to nested shapes.
                string groupFill = string.Empty;
                bool groupHasFill = false;
                if (targetShape?.LocalName == "grpSp") 
                {
                    targetShape = FindTargetShape(targetShape, shapeIdStr);
                    // The out flag here is the group's own hasFillProp. It is
                    // true when the enclosing group defines a fill.
                    groupFill = GetShapeFill(true, returnInformation,slidePart,_father,out groupHasFill);
                }
                if (targetShape == null)
                {
                    doc.Close();
                    return returnInformation;
                }
                bool hasFillProp = false;
                // The own pass reads both p:style and spPr. hasFillProp can be true while the text
                // is empty, for example after an srgbClr gradient stop with a transform, and then
                // the group fallback is not taken.
                returnInformation = GetShapeFill(false, returnInformation,slidePart,targetShape, out hasFillProp);
                doc.Close();
                //若当前没有任何背景填充属性，且所属的parent存在背景填充属性，则应用之
                if (hasFillProp == false && groupHasFill == true)
                {
                    // Example: a shape with no style and no spPr fill inside a group whose grpSpPr
                    // holds solidFill srgbClr 00B050 returns FF00B050 instead of the sentinel.
                    returnInformation = groupFill;
                }
                return returnInformation;
            }
        }
       
        /// <summary>
        /// Returns "&lt;radius&gt;,&lt;ARGB&gt;" for a glow coloured by a theme colour, falling
        /// back to the enclosing group's glow when the shape's spPr has no effectLst, and an empty
        /// string otherwise.
        /// </summary>
        public string GetGlowInfomation(string path, int slideId, int shapeId) 
        {
            // Any exception thrown while reading the document is caught below and turned into an
            // empty string, so this method reports failures the same way as a shape without a
            // glow.
            try
            {
                string returnInformation = "";
                using (PresentationDocument doc = PresentationDocument.Open(path, false))
                {
                    PresentationPart presentationPart = doc.PresentationPart;
                    OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                    string slideIdStr = string.Format("id=\"{0}\" ", slideId);
                    var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                    if (slideId_Exist == null)
                    {
                        doc.Close();
                        return returnInformation;
                    }
                    var relationId = (slideId_Exist as SlideId).RelationshipId;
                    SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                    ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                    string shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeId);
                    var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                    string groupGlow = string.Empty;
                    bool groupHasGlow=false;
                    if (targetShape.LocalName == "grpSp") 
                    {
                        targetShape = FindTargetShape(targetShape, shapeIdStr);
                        // groupHasGlow becomes true as soon as the group's spPr has an effectLst, even
                        // one without a glow. In that case groupGlow stays empty.
                        groupGlow = GetShapeGlow(true, returnInformation,slidePart,_father, out groupHasGlow);
                    }
                    if (targetShape == null)
                    {
                        doc.Close();
                        return returnInformation;
                    }
                    bool hasGlowProp = false;
                    // The shape's own pass comes second. If its spPr has any effectLst, the
                    // group's glow is ignored even when the shape's list has no glow.
                    returnInformation = GetShapeGlow(false, returnInformation, slidePart,targetShape, out hasGlowProp);
                    doc.Close();
                    if (hasGlowProp == false && groupHasGlow == true)
                    {
                        returnInformation = groupGlow;
                    }
                    return returnInformation;
                }
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 获取形状的光晕效果
        /// </summary>
        /// <param name="isGroup"></param>
        /// <param name="returnInfomation"></param>
        /// <param name="sli"></param>
        /// <param name="targetShape"></param>
        /// <returns></returns>
        private string GetShapeGlow(bool isGroup, string returnInfomation, SlidePart sli, OpenXmlElement targetShape, out bool hasGlowProp)
        {
            // Output is "<rad>,<ARGB>". For example, rad="63500" with schemeClr accent1 and lumMod
            // 60000 gives 63500,FF95B3D7 through GetSchemeColorInfomation. Only a glow coloured by
            // schemeClr produces text, and any other glow colour leaves the incoming text.
            // hasGlowProp becomes true as soon as an effectLst is seen.
            hasGlowProp = false;
            string rootTag = "spPr";
            if (isGroup)
            {
                rootTag = "grpSpPr";
            }
            foreach (var p in targetShape)
            {
                if (p.LocalName == rootTag)
                {
                    foreach (var shapeProperty in p)
                    {
                        switch (shapeProperty.LocalName)
                        {
                            case "effectLst":
                                hasGlowProp = true;
                                var effList = (C.EffectList)shapeProperty;
                                if (effList.Glow != null)
                                {
                                    if (effList.Glow.SchemeColor != null)
                                    {
                                        // rad is taken as raw attribute text, so its unit is
                                        // whatever the file stores and nothing is converted here.
                                        var radius = effList.Glow.Radius.InnerText;
                                        returnInfomation = GetSchemeColorInfomation(effList.Glow.SchemeColor);
                                        returnInfomation = string.Format("{0},{1}", radius, returnInfomation);
                                        // Returns on the first glow that has a scheme colour, so
                                        // later property elements are not read.
                                        return returnInfomation;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            return returnInfomation;
        }
        /// <summary>
        /// 获取形状背景填充属性
        /// </summary>
        /// <param name="isGroup"></param>
        /// <param name="returnInfomation"></param>
        /// <param name="sli"></param>
        /// <param name="targetShape"></param>
        /// <param name="hasFillProp"></param>
        /// <returns></returns>
        private string GetShapeFill(bool isGroup, string returnInfomation, SlidePart sli, OpenXmlElement targetShape,out bool hasFillProp)
        {
            // Builds the fill description in two passes over the shape's direct children: first
            // the p:style references, then the fill elements of spPr, or grpSpPr for a group.
            // Because of that order, an explicit spPr fill replaces a style fill. Results look
            // like an ARGB string FF1F497D, 00FFFFFF for noFill,
            // gradFill,lin,x1,y1,x2,y2,pos:ARGB,… or blipFill,…. hasFillProp tells the caller
            // whether anything counted as a fill, and when nothing does the incoming text is
            // returned.
            string fillString = string.Empty;
            hasFillProp = false;
            string rootTag = "spPr";
            if (isGroup)
            {
                rootTag = "grpSpPr";
            }
            foreach (var shapeChild in targetShape)
            {
                if (shapeChild.LocalName == "style")
                {
                    // Set by an effectRef with idx 3. After the style children are read, it clears
                    // whatever the fillRef produced, so such a shape gets no style fill and
                    // depends on spPr or on its group.
                    bool isColor1Lum = false;
                    foreach (var styleReference in shapeChild)
                    {
                        switch (styleReference.LocalName)
                        {
                            case "fillRef":
                                string fillRefColor = null;
                                //获取背景样式
                                if (((StyleMatrixReferenceType)styleReference).SchemeColor != null)
                                {
                                    fillRefColor = GetSchemeColorInfomation(((StyleMatrixReferenceType)styleReference).SchemeColor);
                                }
                                // idx is compared as text, so 0 and any value above 3 match no
                                // case and leave both the result and the flag unchanged.
                                switch (((StyleMatrixReferenceType)styleReference).Index.InnerText)
                                {
                                    case "1":
                                        hasFillProp = true;
                                        // For idx 1, fillRefColor is null when fillRef has no schemeClr, so
                                        // the result can be null until a later spPr fill replaces
                                        // it.
                                        returnInfomation = fillRefColor;
                                        break;
                                    case "2":
                                        hasFillProp = true;
                                        returnInfomation = "gradFill,lin,0.5,0,0.5,1,0.00:{0},1.00:{1}";
                                        // The second argument is passed as lumOff. In
                                        // GetSchemeColor, values 1 to 4 are the gradient stops of
                                        // Dark1 and the accent slots; other slots return their base
                                        // value for both gradient stops. This line requires
                                        // fillRef to hold a schemeClr, since Val.Value is read
                                        // directly.
                                        var color21 = GetSchemeColor(((StyleMatrixReferenceType)styleReference).SchemeColor.Val.Value, 1);
                                        var color22 = GetSchemeColor(((StyleMatrixReferenceType)styleReference).SchemeColor.Val.Value, 2);
                                        // Example: fillRef idx 2 with schemeClr accent1 looks up
                                        // Accent1 with the codes 1 and 2, giving DFEAFF and
                                        // A7C7FF, so the result is
                                        // gradFill,lin,0.5,0,0.5,1,0.00:FFDFEAFF,1.00:FFA7C7FF,
                                        // the same points as a 90-degree gradient.
                                        returnInfomation = string.Format(returnInfomation, "FF" + color21, "FF" + color22);
                                        break;
                                    case "3":
                                        hasFillProp = true;
                                        returnInfomation = "gradFill,lin,0.5,0,0.5,1,0.00:{0},1.00:{1}";
                                        // idx 3 uses the codes 3 and 4 instead. For Dark1 both map
                                        // to 000000, so the gradient has two equal stops.
                                        var color31 = GetSchemeColor(((StyleMatrixReferenceType)styleReference).SchemeColor.Val.Value, 3);
                                        var color32 = GetSchemeColor(((StyleMatrixReferenceType)styleReference).SchemeColor.Val.Value, 4);
                                        returnInfomation = string.Format(returnInfomation, "FF" + color31, "FF" + color32);
                                        break;
                                }
                                break;
                            case "effectRef":
                                // The effectRef index is also compared as text, and only "3" sets
                                // the flag that is read after the loop.
                                if (((StyleMatrixReferenceType)styleReference).Index.InnerText == "3")
                                {
                                    isColor1Lum = true;
                                }
                                break;
                        }
                    }
                    if (isColor1Lum)
                    {
                        returnInfomation = "";
                        hasFillProp = false;
                    }
                }
            }
            // Second pass. Each fill element in spPr overwrites the result, so when several are
            // present the last one wins.
            foreach (var p in targetShape)
            {
                if (p.LocalName == rootTag)
                {
                    foreach (var shapeProperty in p)
                    {

                        switch (shapeProperty.LocalName)
                        {
                            //无填充
                            case "noFill":
                                returnInfomation = string.Empty;
                                hasFillProp = true;
                                // The alpha byte 00 marks the no-fill case as fully transparent in
                                // the ARGB text, while every other colour path writes FF.
                                returnInfomation = "00FFFFFF";
                                break;
                            //渐变填充
                            case "gradFill":
                                returnInfomation = string.Empty;
                                hasFillProp = true;
                                var gradientFill = shapeProperty as C.GradientFill;
                                // fillInfo starts as lin. If the gradient has neither a lin nor a
                                // path child, it stays plain lin with no points after it.
                                string fillInfo = "lin";
                                foreach (var graChild in gradientFill)
                                {
                                    if (graChild.LocalName == "lin")
                                    {
                                        var linearfill = graChild as C.LinearGradientFill;
                                        // ang is in 60000ths of a degree. The integer division by
                                        // 6000 truncates to tenths before the scaling by 0.1:
                                        // ang=5400000 gives 900 and then 90.0, and ang=2000000
                                        // gives 333 and then 33.3.
                                        double angle = (int)linearfill.Angle / 6000 * 0.1;
                                        // For 33.3 degrees the angle<45 branch gives the points
                                        // (0, about 0.17) and (1, about 0.83), which are appended
                                        // as four comma items.
                                        Points pts = TransitionAngleToPoints(angle);
                                        fillInfo += string.Format(",{0},{1},{2},{3}", pts.StartX, pts.StartY, pts.EndX, pts.EndY);
                                        break;
                                    }
                                    else if (graChild.LocalName == "path")
                                    {
                                        // A path gradient ends the whole method at once with empty
                                        // text and no fill flag, discarding any style fill found
                                        // earlier. The caller then uses the group's fill if the
                                        // group has one.
                                        hasFillProp = false;
                                        return string.Empty;
                                    }
                                }
                                List<string> gradientStops = new List<string>();
                                //存在渐变列表
                                if (gradientFill.GradientStopList != null)
                                {
                                    foreach (var stopElement in gradientFill.GradientStopList)
                                    {
                                        C.GradientStop gs = (C.GradientStop)stopElement;
                                        // pos is in thousandths of a percent, so pos=50000 becomes
                                        // 0.50 with two decimals, followed by a colon and the stop
                                        // colour.
                                        string gsInfo = ((int)gs.Position / 100000d).ToString("f2") + ":";
                                        if (gs.SchemeColor != null)
                                        {
                                            gsInfo += GetSchemeColorInfomation(gs.SchemeColor);
                                        }
                                        else if (gs.RgbColorModelHex != null)
                                        {
                                            foreach (var colorTransform in gs.RgbColorModelHex)
                                            {
                                                // Any child under srgbClr, such as alpha or lumMod,
                                                // makes the whole method return empty while
                                                // hasFillProp stays true, so the caller does not
                                                // fall back to the group fill.
                                                return string.Empty;
                                            }
                                            gsInfo += GetRgbColorModelHex(gs.RgbColorModelHex);
                                        }
                                        else
                                        {
                                            // Stops coloured in any other way, such as sysClr or
                                            // prstClr, are written as opaque white.
                                            gsInfo += "FFFFFFFF";
                                        }
                                        gradientStops.Add(gsInfo);
                                    }
                                    // Example for ang=0 with a schemeClr accent1 stop at 0 and a
                                    // prstClr stop at 100000:
                                    // gradFill,lin,0,0.5,1,0.5,0.00:FF4F81BD,1.00:FFFFFFFF.
                                    // Without gsLst the text stays empty even though hasFillProp
                                    // is true.
                                    returnInfomation = "gradFill," + fillInfo;
                                    for (int i = 0; i < gradientStops.Count; i++)
                                    {
                                        returnInfomation += "," + gradientStops[i];
                                    }
                                }
                                break;
                            //纯色填充
                            case "solidFill":
                                returnInfomation = string.Empty;
                                hasFillProp = true;
                                var solidFill = shapeProperty as C.SolidFill;
                                // A solidFill with neither schemeClr nor srgbClr leaves the text
                                // empty but still counts as a fill. Children of srgbClr are not
                                // applied here, unlike the gradient branch, which gives up on
                                // them.
                                if (solidFill.SchemeColor != null)
                                {
                                    returnInfomation = GetSchemeColorInfomation(solidFill.SchemeColor);
                                }
                                else if (solidFill.RgbColorModelHex != null)
                                {
                                    returnInfomation = GetRgbColorModelHex(solidFill.RgbColorModelHex);
                                }
                                break;
                            case "blipFill":
                                returnInfomation = string.Empty;
                                var blipFill = shapeProperty as C.BlipFill;
                                //小花边图片,无任何填充属性
                                if (blipFill.LastChild is Tile) {
                                    // Returns at once without touching hasFillProp, so a flag
                                    // already set by the style pass reaches the caller together
                                    // with the empty text.
                                    return "";
                                }
                                hasFillProp = true;
                                returnInfomation = "blipFill";
                                if (blipFill.Blip.Embed.HasValue)
                                {
                                    //1表示有图片区域
                                    returnInfomation +=",1";
                                    // The embed id resolves on the slide part passed in as sli, so
                                    // the image has to be related from the slide itself.
                                    string embedId = blipFill.Blip.Embed.Value;
                                    var part = sli.GetPartById(embedId);
                                    using (Stream stream = part.GetStream())
                                    using (MemoryStream memory = new MemoryStream())
                                    {
                                        stream.CopyTo(memory);
                                        // Here the format is blipFill,1,<base64>,<content type>,
                                        // with the image bytes before the content type.
                                        returnInfomation += "," + Convert.ToBase64String(memory.ToArray());
                                    }
                                    returnInfomation += "," + part.ContentType;
                                }
                                else
                                {
                                    returnInfomation += ",0";
                                    returnInfomation += ",FF4F81BD";
                                }
                                break;
                        }
                    }
                }

            }
            return returnInfomation;
        }
        /// <summary>
        /// 图片占位符是否为默认图
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        public string CheckPlaceholderIsDefaultPic(string path, int slideId, int shapeId)
        {
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                // Answers "true", "false" or "reflection" as text, and also "true" when the slide
                // or shape is missing. The shape's direct children are scanned in order, and later
                // findings inside spPr override earlier ones.
                string returnInfomation = "true";
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", slideId);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return returnInfomation;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                string shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeId);
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                if (targetShape?.LocalName == "grpSp")
                {
                    targetShape = FindTargetShape(targetShape, shapeIdStr);
                }
                if (targetShape == null)
                {
                    doc.Close();
                    return returnInfomation;
                }
                foreach (var shapeChild in targetShape)
                {
                    if (shapeChild.LocalName == "blipFill")
                    {
                        // A blip recoloured by a clrChange that has a clrTo gives "false" at once.
                        // This flag carries the break out of all four loops, so spPr is never
                        // inspected afterwards.
                        bool isClrChange = false;
                        foreach (var blipFillChild in shapeChild)
                        {
                            if (blipFillChild.LocalName == "blip")
                            {
                                foreach (var blipChild in blipFillChild)
                                {
                                    if (blipChild.LocalName == "clrChange")
                                    {
                                        foreach (var clrChangeChild in blipChild)
                                        {
                                            if (clrChangeChild.LocalName == "clrTo")
                                            {
                                                returnInfomation = "false";
                                                isClrChange = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (isClrChange)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (isClrChange)
                            {
                                break;
                            }
                        }
                        if (isClrChange)
                        {
                            break;
                        }
                    }
                    else if (shapeChild.LocalName == "spPr")
                    {
                        // spPr children follow schema order, so prstGeom is seen before effectLst,
                        // scene3d and sp3d, and any of those three overrides the answer given by
                        // the geometry.
                        foreach (var shapeProperty in shapeChild)
                        {
                            // The first 3-D or effect element decides the answer and ends the spPr
                            // scan. An effectLst gives "false", or "reflection" when it holds a
                            // reflection, and an empty effectLst still gives "false".
                            if (shapeProperty.LocalName == "scene3d" || shapeProperty.LocalName == "sp3d" || shapeProperty.LocalName == "effectLst")
                            {
                                if (shapeProperty.LocalName == "effectLst")
                                {
                                    returnInfomation = "false";
                                    foreach (var effect in shapeProperty)
                                    {
                                        if (effect.LocalName == "reflection")
                                        {
                                            returnInfomation = "reflection";
                                        }
                                    }
                                }
                                else
                                {
                                    returnInfomation = "false";
                                }
                                break;
                            }
                            else if (shapeProperty.LocalName == "prstGeom")
                            {
                                IList<DocumentFormat.OpenXml.OpenXmlAttribute> listAttributes = shapeProperty.GetAttributes();
                                foreach (DocumentFormat.OpenXml.OpenXmlAttribute attribute in listAttributes)
                                {
                                    if (attribute.LocalName == "prst")
                                    {
                                        // Example: prst="ellipse" with no effects gives "false",
                                        // and prst="rect" with an effectLst holding a reflection
                                        // gives "reflection".
                                        if (attribute.Value == "rect")
                                        {
                                            returnInfomation = "true";
                                        }
                                        else
                                        {
                                            returnInfomation = "false";
                                        }
                                    }
                                }
                            }
                        }
                        // Only the first spPr is processed. The loop over the shape's children
                        // stops after it, so any child that follows spPr is never read.
                        break;
                    }
                }
                doc.Close();
                return returnInfomation;
            }
        }
        /// <summary>
        /// 找到目标形状
        /// </summary>
        /// <param name="father"></param>
        /// <param name="findStr"></param>
        /// <returns></returns>
        private OpenXmlElement FindTargetShape(OpenXmlElement father, string findStr) 
        {
            // Recursive descent. Each level keeps the first child whose inner XML contains the
            // shape tag, the same test used on spTree, until it reaches a non-group element.
            // _father is overwritten at every group level, so afterwards it holds the innermost
            // group passed through. When the id belongs to a group itself, the first match is that
            // group's nvGrpSpPr, and that element is returned as the target.
            if (father.LocalName != "grpSp")
            {
                return father;
            }
            else
            {
                _father = father;
                father = father.FirstOrDefault(p => p.InnerXml.IndexOf(findStr) != -1);
                return FindTargetShape(father, findStr);
            }
        }
        /// <summary>
        /// 判断OsTxBox是否可以转化为PPT的TxBox
        /// </summary>
        /// <param name="path"></param>
        /// <param name="SlideID"></param>
        /// <param name="shapeID"></param>
        /// <returns></returns>
        public bool CanConvertToRichTextBox(string path,int SlideID,int shapeID)
        {
            // Returns false when the slide is missing, the shape is missing, the match has a
            // Choice child, or run formatting holds gradFill, blipFill or a non-empty effectLst.
            // Otherwise it returns true. Groups are not descended, so a nested shape is judged by
            // the top-level group element.
            string shapeIdStr = "";
            string txBody = "txBody";
            String Choice = "Choice";
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", SlideID);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return false;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeID);
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                if (targetShape == null) return false;
                foreach (var p in targetShape)
                {
                    // Choice is a child of an mc:AlternateContent wrapper, so a match of that kind
                    // is refused outright, before any text is checked.
                    if (p.LocalName == Choice)
                    {
                        doc.Close();
                        return false;
                    }
                    if (p.LocalName == txBody)
                    {
                        foreach (var bodyChild in p)
                        {
                            if (bodyChild.LocalName == "p")
                            {
                                // Depth: a paragraph child (run, pPr, endParaRPr), then its child
                                // (rPr or a pPr property), then that element's children, which is
                                // where run fills and effects sit. A run whose rPr holds gradFill
                                // returns false, while solidFill and noFill there are accepted.
                                foreach (var paragraphChild in bodyChild)
                                {
                                    foreach (var grandchild in paragraphChild)
                                    {
                                        foreach (var greatGrandchild in grandchild)
                                        {
                                            switch (greatGrandchild.LocalName)
                                            {
                                                case "noFill":
                                                    break;
                                                case "effectLst":
                                                    if (greatGrandchild.HasChildren)
                                                    {
                                                        doc.Close();
                                                        return false;
                                                    }
                                                    break;
                                                case "gradFill":
                                                case "blipFill":
                                                    doc.Close();
                                                    return false;
                                                case "solidFill":
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                doc.Close();
                return true;
            }
        }
        /// <summary>
        /// 判断形状是否需要转化为图片
        /// </summary>
        /// <param name="path"></param>
        /// <param name="SlideID"></param>
        /// <param name="shapeID"></param>
        /// <returns></returns>
        public bool IsConvertPicShape(string path, int SlideID, int shapeID)
        {
            // Returns true as soon as spPr holds scene3d, its effectLst holds blur, reflection or
            // softEdge, or the text body's bodyPr holds scene3d. An effectLst with only glow or
            // shadows does not count. False covers everything else, including a missing slide or
            // shape, and groups are not descended.
            string shapeIdStr = "";
            string spPr = "spPr";
            string txBody = "txBody";
            string bodyPr = "bodyPr";
            string scene3d = "scene3d";
            string effectLst = "effectLst";
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", SlideID);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return false;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeID);
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                if (targetShape == null) return false;
                foreach (var p in targetShape)
                {
                    if (p.LocalName == spPr)
                    {
                        foreach (var shapeProperty in p)
                        {
                            if (shapeProperty.LocalName == scene3d)
                            {
                                doc.Close();
                                return true;
                            }
                            else if (shapeProperty.LocalName == effectLst)
                            {
                                // The typed EffectList exposes each effect as a property. Each of
                                // the three checks returns on its own, so their order does not
                                // change the answer.
                                var effLst = (C.EffectList)shapeProperty;
                                if (effLst.Blur != null)
                                {
                                    doc.Close();
                                    return true;
                                }
                                if (effLst.Reflection != null)
                                {
                                    doc.Close();
                                    return true;
                                }
                                if (effLst.SoftEdge != null)
                                {
                                    doc.Close();
                                    return true;
                                }
                            }
                        }
                    }
                    if (p.LocalName == txBody)
                    {
                        // For each child of txBody, the inner loop rescans all of txBody's
                        // children for bodyPr. The outcome is the same as a single scan, because a
                        // scene3d under bodyPr returns on the first pass.
                        foreach (var unused in p)
                        {
                            foreach (var bodyChild in p)
                            {
                                if (bodyChild.LocalName == bodyPr)
                                {
                                    foreach (var bodyPrChild in bodyChild)
                                    {
                                        if (bodyPrChild.LocalName == scene3d)
                                        {
                                            doc.Close();
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                doc.Close();
                return false;
            }
        }
        /// <summary>
        /// 获取OsRichTextBox的属性，以传递给PPT的TextShape的处理
        /// </summary>
        /// <param name="path"></param>
        /// <param name="SlideID"></param>
        /// <param name="shapeID"></param>
        /// <returns></returns>
        public string GetPropertiesOfOsRichTextBox(string path, int SlideID, int shapeID)
        {
            // Result has the form <anchor>|<autofit>, for example Center|false for anchor="ctr"
            // with normAutofit as the first bodyPr child. An empty string means the slide or shape
            // is missing or the shape has no txBody with a bodyPr.
            string shapeIdStr = "";
            string returnValue = "";
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", SlideID);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return returnValue;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeID);
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                returnValue = "";
                if (targetShape == null) return returnValue;
                foreach (var p in targetShape)
                {
                    if (p.LocalName == "txBody")
                    {
                        foreach (var bodyChild in p)
                        {
                            if (bodyChild.LocalName == "bodyPr")
                            {
                                // A missing anchor counts as Top. The anchor enum name is matched,
                                // so justified and distributed anchors also fall to Top through
                                // the default case.
                                if ((bodyChild as DocumentFormat.OpenXml.Drawing.BodyProperties).Anchor == null)
                                {
                                    returnValue = "Top|";
                                }
                                else
                                {
                                    switch ((bodyChild as DocumentFormat.OpenXml.Drawing.BodyProperties).Anchor.Value.ToString())
                                    {
                                        case "Top":
                                            returnValue = "Top|";
                                            break;
                                        case "Center":
                                            returnValue = "Center|";
                                            break;
                                        case "Bottom":
                                            returnValue = "Bottom|";
                                            break;
                                        default:
                                            returnValue = "Top|";
                                            break;
                                    }
                                }
                                // Only the first bodyPr child decides, because both cases return:
                                // spAutoFit gives true, and anything else, such as normAutofit,
                                // prstTxWarp or scene3d, gives false. An empty bodyPr returns
                                // without a true or false part, for example Top|.
                                foreach (var bodyPrChild in bodyChild)
                                {
                                    switch (bodyPrChild.LocalName)
                                    {
                                        case "spAutoFit":
                                            doc.Close();
                                            return returnValue += "true";
                                        default:
                                            doc.Close();
                                            return returnValue += "false";
                                    }
                                }
                            }
                        }
                    }
                }
                doc.Close();
                return returnValue;
            }
        }
        /// <summary>
        /// 获取主题色的ARGB值
        /// </summary>
        /// <param name="schemeColor"></param>
        /// <returns></returns>
        private string GetSchemeColorInfomation(C.SchemeColor schemeColor)
        {
            // Only lumMod is read, and it is divided by 1000 with integer division, so 75000
            // becomes 75 and 60000 becomes 60, the keys of the lookup table. Without lumMod the
            // key is 0, which falls to the slot's base colour. lumOff, tint, shade and other
            // transforms are not applied. Example: schemeClr tx2 with lumMod 75000 gives FF17375E.
            int lumMod = 0;
            var luminanceModulation = schemeColor.GetFirstChild<C.LuminanceModulation>();
            if (luminanceModulation != null)
            {
                lumMod = luminanceModulation.Val.Value / 1000;
            }
            return "FF" + GetSchemeColorPPTX2010(schemeColor.Val.Value, lumMod);
        }
        /// <summary>
        /// 获取RGB颜色的ARGB值
        /// </summary>
        /// <param name="rgbColor"></param>
        /// <returns></returns>
        private string GetRgbColorModelHex(C.RgbColorModelHex rgbColor)
        {
            // Only val is read, so any alpha or luminance children of srgbClr are ignored and the
            // alpha is always FF. For example, val="00B050" gives FF00B050.
            return "FF" + rgbColor.Val.Value;
        }
        /// <summary>
        /// Maps a theme slot and a percentage (the lumMod value, received as lumOff) to a fixed
        /// six-digit hex RGB string. The colours are constants in this table, not values read from
        /// the presentation's theme part. Any percentage not listed for a slot returns that slot's
        /// base value.
        /// </summary>
        private string GetSchemeColorPPTX2010(C.SchemeColorValues schemeColor, int lumOff)
        {
            // Dark2, Light2, Hyperlink, FollowedHyperlink and PhColor have empty cases and keep
            // this initial value, as does any slot that no case names.
            string returnValue = "FFFFFF";
            switch (schemeColor)
            {
                // Accent rows accept 50, 75, 60, 40 and 20. For example, Accent2 with 40 gives
                // E6B9B8, and Accent2 with 0 gives the base C0504D.
                case C.SchemeColorValues.Accent1:
                    if (lumOff == 50)
                    {
                        returnValue = "254061";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "376092";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "95B3D7";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "B9CDE5";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "DCE6F2";
                    }
                    else
                    {
                        returnValue = "4F81BD";
                    }
                    break;
                case C.SchemeColorValues.Accent2:
                    if (lumOff == 50)
                    {
                        returnValue = "632523";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "953735";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "D99694";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "E6B9B8";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "F2DCDB";
                    }
                    else
                    {
                        returnValue = "C0504D";
                    }
                    break;
                case C.SchemeColorValues.Accent3:
                    if (lumOff == 50)
                    {
                        returnValue = "4F6228";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "77933C";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "C3D69B";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "D7E4BD";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "EBF1DE";
                    }
                    else
                    {
                        returnValue = "9BBB59";
                    }
                    break;
                case C.SchemeColorValues.Accent4:
                    if (lumOff == 50)
                    {
                        returnValue = "403152";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "604A7B";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "B3A2C7";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "CCC1DA";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "E6E0EC";
                    }
                    else
                    {
                        returnValue = "8064A2";
                    }
                    break;
                case C.SchemeColorValues.Accent5:
                    if (lumOff == 50)
                    {
                        returnValue = "215968";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "31859C";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "93CDDD";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "B7DEE8";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "DBEEF4";
                    }
                    else
                    {
                        returnValue = "4BACC6";
                    }
                    break;
                case C.SchemeColorValues.Accent6:
                    if (lumOff == 50)
                    {
                        returnValue = "984807";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "E46C0A";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "FAC090";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "FCD5B5";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "FDEADA";
                    }
                    else
                    {
                        returnValue = "F79646";
                    }
                    break;
                // Background1 uses the keys 50, 65, 75, 85 and 95, and Background2 below uses 10,
                // 25, 50, 75 and 90, so the same percentage can hit one slot and miss another.
                case C.SchemeColorValues.Background1:
                    if (lumOff == 50)
                    {
                        returnValue = "7F7F7F";
                    }
                    else if (lumOff == 65)
                    {
                        returnValue = "A6A6A6";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "BFBFBF";
                    }
                    else if (lumOff == 85)
                    {
                        returnValue = "D9D9D9";
                    }
                    else if (lumOff == 95)
                    {
                        returnValue = "F2F2F2";
                    }
                    else
                    {
                        returnValue = "FFFFFF";
                    }
                    break;
                case C.SchemeColorValues.Background2:
                    if (lumOff == 10)
                    {
                        returnValue = "1E1C11";
                    }
                    else if (lumOff == 25)
                    {
                        returnValue = "4A452A";
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = "948A54";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "C4BD97";
                    }
                    else if (lumOff == 90)
                    {
                        returnValue = "DDD9C3";
                    }
                    else
                    {
                        returnValue = "EEECE1";
                    }
                    break;
                case C.SchemeColorValues.Dark1:
                    // Dark1 is the only slot here that accepts the codes 1 to 4, the same rows
                    // GetSchemeColor gives GetShapeFill for style gradients.
                    if (lumOff == 1)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 235, 235, 235);
                    }
                    else if (lumOff == 2)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 190, 190, 190);
                    }
                    else if (lumOff == 3)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    else if (lumOff == 4)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    break;
                case C.SchemeColorValues.Dark2:
                    break;
                case C.SchemeColorValues.FollowedHyperlink:
                    break;
                case C.SchemeColorValues.Hyperlink:
                    break;
                case C.SchemeColorValues.Light1:
                    // Light1 ignores the percentage and always gives FFFFFF.
                    returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 255, 255);
                    break;
                case C.SchemeColorValues.Light2:
                    break;
                case C.SchemeColorValues.PhColor:
                    break;
                case C.SchemeColorValues.Text1:
                    // Text1 keys are 95, 85, 75, 65 and 50, a different set from the accent rows.
                    // 95 gives 0D0D0D.
                    if (lumOff == 95)
                    {
                        returnValue = "0D0D0D";
                    }
                    else if (lumOff == 85)
                    {
                        returnValue = "262626";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "404040";
                    }
                    else if (lumOff == 65)
                    {
                        returnValue = "595959";
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = "7F7F7F";
                    }
                    else
                    {
                        returnValue = "000000";
                    }
                    break;
                case C.SchemeColorValues.Text2:
                    // Text2 shares the accent key set of 50, 75, 60, 40 and 20.
                    if (lumOff == 50)
                    {
                        returnValue = "10253F";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "17375E";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "558ED5";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "8EB4E3";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "C6D9F1";
                    }
                    else
                    {
                        returnValue = "1F497D";
                    }
                    break;
            }
            return returnValue;
        }
        /// <summary>
        /// Same slots, same keys and same fallbacks as GetSchemeColorPPTX2010. The accent,
        /// Background2 and Text2 rows carry different hex values, while Background1, Text1, Dark1
        /// and Light1 are the same.
        /// </summary>
        private string GetSchemeColorPPTX(C.SchemeColorValues schemeColor, int lumOff)
        {
            string returnValue = "FFFFFF";
            switch (schemeColor)
            {
                case C.SchemeColorValues.Accent1:
                    if (lumOff == 50)
                    {
                        returnValue = "1F4E79";
                    }
                    else if (lumOff == 75)
                    {
                        // Example: Accent1 with 75 gives 2E75B6 here, where GetSchemeColorPPTX2010
                        // gives 376092 for the same input.
                        returnValue = "2E75B6";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "9DC3E6";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "BDD7EE";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "DEEBF7";
                    }
                    else
                    {
                        returnValue = "5B9BD5";
                    }
                    break;
                case C.SchemeColorValues.Accent2:
                    if (lumOff == 50)
                    {
                        returnValue = "843C0C";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "C55A11";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "F4B183";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "F8CBAD";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "FBE5D6";
                    }
                    else
                    {
                        returnValue = "ED7D31";
                    }
                    break;
                case C.SchemeColorValues.Accent3:
                    if (lumOff == 50)
                    {
                        returnValue = "525252";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "7C7C7C";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "C9C9C9";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "DBDBDB";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "EDEDED";
                    }
                    else
                    {
                        returnValue = "A5A5A5";
                    }
                    break;
                case C.SchemeColorValues.Accent4:
                    if (lumOff == 50)
                    {
                        returnValue = "7F6000";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "BF9000";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "FFD966";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "FFE699";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "FFF2CC";
                    }
                    else
                    {
                        returnValue = "FFC000";
                    }
                    break;
                case C.SchemeColorValues.Accent5:
                    if (lumOff == 50)
                    {
                        returnValue = "203864";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "2F5597";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "8FAADC";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "B4C7E7";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "DAE3F3";
                    }
                    else
                    {
                        returnValue = "4472C4";
                    }
                    break;
                case C.SchemeColorValues.Accent6:
                    if (lumOff == 50)
                    {
                        returnValue = "385723";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "548235";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "A9D18E";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "C5E0B4";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "E2F0D9";
                    }
                    else
                    {
                        returnValue = "70AD47";
                    }
                    break;
                case C.SchemeColorValues.Background1:
                    if (lumOff == 50)
                    {
                        returnValue = "7F7F7F";
                    }
                    else if (lumOff == 65)
                    {
                        returnValue = "A6A6A6";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "BFBFBF";
                    }
                    else if (lumOff == 85)
                    {
                        returnValue = "D9D9D9";
                    }
                    else if (lumOff == 95)
                    {
                        returnValue = "F2F2F2";
                    }
                    else
                    {
                        returnValue = "FFFFFF";
                    }
                    break;
                case C.SchemeColorValues.Background2:
                    if (lumOff == 10)
                    {
                        returnValue = "181717";
                    }
                    else if (lumOff == 25)
                    {
                        returnValue = "3B3838";
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = "767171";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "AFABAB";
                    }
                    else if (lumOff == 90)
                    {
                        returnValue = "D0CECE";
                    }
                    else
                    {
                        returnValue = "E7E6E6";
                    }
                    break;
                case C.SchemeColorValues.Dark1:
                    if (lumOff == 1)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 235, 235, 235);
                    }
                    else if (lumOff == 2)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 190, 190, 190);
                    }
                    else if (lumOff == 3)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    else if (lumOff == 4)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    break;
                case C.SchemeColorValues.Dark2:
                    break;
                case C.SchemeColorValues.FollowedHyperlink:
                    break;
                case C.SchemeColorValues.Hyperlink:
                    break;
                case C.SchemeColorValues.Light1:
                    returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 255, 255);
                    break;
                case C.SchemeColorValues.Light2:
                    break;
                case C.SchemeColorValues.PhColor:
                    break;
                case C.SchemeColorValues.Text1:
                    if (lumOff == 95)
                    {
                        returnValue = "0D0D0D";
                    }
                    else if (lumOff == 85)
                    {
                        returnValue = "262626";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "404040";
                    }
                    else if (lumOff == 65)
                    {
                        returnValue = "595959";
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = "7F7F7F";
                    }
                    else
                    {
                        returnValue = "000000";
                    }
                    break;
                case C.SchemeColorValues.Text2:
                    if (lumOff == 50)
                    {
                        returnValue = "222A35";
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = "333F50";
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = "8497B0";
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = "ADB9CA";
                    }
                    else if (lumOff == 20)
                    {
                        returnValue = "D6DCE5";
                    }
                    else
                    {
                        returnValue = "44546A";
                    }
                    break;
            }
            return returnValue;
        }
        /// <summary>
        /// Third lookup table, used by GetShapeFill's style gradients. It is written as decimal RGB
        /// triples formatted as two-digit uppercase hex, so 79, 129, 189 becomes 4F81BD. Accent
        /// keys include 100 and 80 besides 75, 60, 50 and 40, plus the codes 1 to 4. Unlisted keys
        /// return the slot's base colour, and slots with an empty case return FFFFFF.
        /// </summary>
        private string GetSchemeColor(C.SchemeColorValues schemeColor, int lumOff)
        {
            string returnValue = "FFFFFF";
            switch (schemeColor)
            {
                case C.SchemeColorValues.Accent1:
                    if (lumOff == 100)
                    {
                        // X2 pads each component to two digits, so a component below 16 still
                        // takes two characters. For example, 0 becomes 00 and 10 becomes 0A.
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 79, 129, 189);
                    }
                    else if (lumOff == 80)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 220, 230, 242);
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 179, 202, 226);
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 143, 177, 213);
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 54, 96, 139);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 38, 66, 94);
                    }
                    else if (lumOff == 1)
                    {
                        // Codes 1 and 2 are the pair requested for fillRef idx 2, and codes 3 and
                        // 4 below are the pair for idx 3.
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 223, 234, 255);
                    }
                    else if (lumOff == 2)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 167, 199, 255);
                    }
                    else if (lumOff == 3)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 59, 124, 220);
                    }
                    else if (lumOff == 4)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 49, 95, 155);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 79, 129, 189);
                    }
                    break;
                case C.SchemeColorValues.Accent2:
                    if (lumOff == 100)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 192, 80, 77);
                    }
                    else if (lumOff == 80)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 244, 219, 218);
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 233, 184, 182);
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 222, 149, 147);
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 149, 63, 60);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 100, 44, 43);
                    }
                    else if (lumOff == 1)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 224, 224);
                    }
                    else if (lumOff == 2)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 166, 165);
                    }
                    else if (lumOff == 3)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 205, 60, 56);
                    }
                    else if (lumOff == 4)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 158, 46, 43);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 192, 80, 77);
                    }
                    break;
                case C.SchemeColorValues.Accent3:
                    if (lumOff == 100)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 155, 187, 89);
                    }
                    else if (lumOff == 80)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 234, 241, 221);
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 213, 226, 188);
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 192, 213, 155);
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 114, 139, 71);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 77, 93, 49);
                    }
                    else if (lumOff == 1)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 242, 225, 224);
                    }
                    else if (lumOff == 2)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 220, 253, 171);
                    }
                    else if (lumOff == 3)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 155, 197, 71);
                    }
                    else if (lumOff == 4)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 121, 152, 54);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 155, 187, 89);
                    }
                    break;
                case C.SchemeColorValues.Accent4:
                    if (lumOff == 100)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 128, 100, 162);
                    }
                    else if (lumOff == 80)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 229, 223, 235);
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 203, 191, 215);
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 177, 160, 197);
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 97, 76, 119);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 67, 53, 81);
                    }
                    else if (lumOff == 1)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 237, 220, 248);
                    }
                    else if (lumOff == 2)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 204, 184, 233);
                    }
                    else if (lumOff == 3)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 121, 87, 167);
                    }
                    else if (lumOff == 4)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 95, 67, 129);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 128, 100, 162);
                    }
                    break;
                case C.SchemeColorValues.Accent5:
                    if (lumOff == 100)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 75, 172, 198);
                    }
                    else if (lumOff == 80)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 216, 237, 242);
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 176, 220, 231);
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 137, 203, 218);
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 41, 128, 146);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 31, 86, 99);
                    }
                    else if (lumOff == 1)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 221, 247, 255);
                    }
                    else if (lumOff == 2)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 172, 237, 255);
                    }
                    else if (lumOff == 3)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 95, 178, 213);
                    }
                    else if (lumOff == 4)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 40, 130, 163);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 75, 172, 198);
                    }
                    break;
                case C.SchemeColorValues.Accent6:
                    if (lumOff == 100)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 245, 150, 70);
                    }
                    else if (lumOff == 80)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 234, 218);
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 212, 181);
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 191, 145);
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 190, 112, 59);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 126, 77, 42);
                    }
                    else if (lumOff == 1)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 231, 213);
                    }
                    else if (lumOff == 2)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 193, 139);
                    }
                    else if (lumOff == 3)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 143, 39);
                    }
                    else if (lumOff == 4)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 205, 109, 29);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 245, 150, 70);
                    }
                    break;
                case C.SchemeColorValues.Background1:
                    // Background1 here uses 100, 95, 85, 75, 65 and 50, and Background2 below uses
                    // 100, 90, 75, 65, 50, 25 and 10, so neither accepts the codes 1 to 4.
                    if (lumOff == 100)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 255, 255);
                    }
                    else if (lumOff == 95)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 242, 242, 242);
                    }
                    else if (lumOff == 85)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 215, 215, 215);
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 190, 190, 190);
                    }
                    else if (lumOff == 65)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 163, 163, 163);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 126, 126, 126);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 255, 255);
                    }
                    break;
                case C.SchemeColorValues.Background2:
                    if (lumOff == 100)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 238, 236, 225);
                    }
                    else if (lumOff == 90)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 214, 212, 202);
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 177, 176, 167);
                    }
                    else if (lumOff == 65)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 118, 117, 112);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 61, 61, 59);
                    }
                    else if (lumOff == 25)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 74, 69, 42);
                    }
                    else if (lumOff == 10)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 29, 29, 28);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 238, 236, 225);
                    }
                    break;
                case C.SchemeColorValues.Dark1:
                    if (lumOff == 1)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 235, 235, 235);
                    }
                    else if (lumOff == 2)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 190, 190, 190);
                    }
                    else if (lumOff == 3)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    else if (lumOff == 4)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    break;
                case C.SchemeColorValues.Dark2:
                    break;
                case C.SchemeColorValues.FollowedHyperlink:
                    break;
                case C.SchemeColorValues.Hyperlink:
                    break;
                case C.SchemeColorValues.Light1:
                    returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 255, 255, 255);
                    break;
                case C.SchemeColorValues.Light2:
                    break;
                case C.SchemeColorValues.PhColor:
                    break;
                case C.SchemeColorValues.Text1:
                    // Text1 keys here are 100, 50, 35, 25, 15 and 5. Of these, only 50 also
                    // appears among the Text1 keys of the other two tables.
                    if (lumOff == 100)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 127, 127, 127);
                    }
                    else if (lumOff == 35)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 89, 89, 89);
                    }
                    else if (lumOff == 25)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 65, 65, 65);
                    }
                    else if (lumOff == 15)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 42, 42, 42);
                    }
                    else if (lumOff == 5)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 20, 20, 20);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 0, 0, 0);
                    }
                    break;
                case C.SchemeColorValues.Text2:
                    // Text2 has no entries for the codes 1 to 4, so a style gradient on tx2 gets
                    // the base colour 1F497D for both stops.
                    if (lumOff == 100)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 31, 73, 125);
                    }
                    else if (lumOff == 80)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 210, 218, 229);
                    }
                    else if (lumOff == 60)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 161, 180, 201);
                    }
                    else if (lumOff == 40)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 115, 143, 175);
                    }
                    else if (lumOff == 75)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 20, 57, 92);
                    }
                    else if (lumOff == 50)
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 17, 40, 64);
                    }
                    else
                    {
                        returnValue = string.Format("{0:X2}{1:X2}{2:X2}", 31, 73, 125);
                    }
                    break;
            }
            return returnValue;
        }
        /// <summary>
        /// 将Angle转为弧度值
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public double AngleToRadian(double angle)
        {
            // Only angles above 360 are wrapped. 360 itself stays and gives 2π, and negative
            // angles pass through unchanged. Example: 405 becomes 45, and 45 × 2π / 360 = π/4 ≈
            // 0.785.
            if (angle > 360)
            {
                angle %= 360;
            }
            return angle * 2 * Math.PI / 360;
        }
        /// <summary>
        /// 根据角度计算出起始点
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns> 
        private Points TransitionAngleToPoints(double angle)
        {
            // Maps a gradient angle in degrees to start and end points in the 0..1 square, so that
            // 0 runs from (0, 0.5) to (1, 0.5) and 90 from (0.5, 0) to (0.5, 1). Multiples of 45
            // up to 360 get exact corner or edge-midpoint pairs. Other angles use the tangent of
            // their distance from the nearest axis, so the two points are symmetric about (0.5,
            // 0.5). An angle above 360 matches no branch and leaves all four coordinates at 0.
            Points pts = new Points();
            if (angle == 0)
            {
                pts.StartX = 0;
                pts.StartY = 0.5;
                pts.EndX = 1;
                pts.EndY = 0.5;
            }
            else if (angle == 45)
            {
                pts.StartX = 0;
                pts.StartY = 0;
                pts.EndX = 1;
                pts.EndY = 1;
            }
            else if (angle == 90)
            {
                pts.StartX = 0.5;
                pts.StartY = 0;
                pts.EndX = 0.5;
                pts.EndY = 1;
            }
            else if (angle == 135)
            {
                pts.StartX = 1;
                pts.StartY = 0;
                pts.EndX = 0;
                pts.EndY = 1;
            }
            else if (angle == 180)
            {
                pts.StartX = 1;
                pts.StartY = 0.5;
                pts.EndX = 0;
                pts.EndY = 0.5;
            }
            else if (angle == 225)
            {
                pts.StartX = 1;
                pts.StartY = 1;
                pts.EndX = 0;
                pts.EndY = 0;
            }
            else if (angle == 270)
            {
                pts.StartX = 0.5;
                pts.StartY = 1;
                pts.EndX = 0.5;
                pts.EndY = 0;
            }
            else if (angle == 315)
            {
                pts.StartX = 0;
                pts.StartY = 1;
                pts.EndX = 1;
                pts.EndY = 0;
            }
            else if (angle == 360)
            {
                pts.StartX = 0;
                pts.StartY = 0.5;
                pts.EndX = 1;
                pts.EndY = 0.5;
            }
            else if (angle < 45)
            {
                pts.StartX = 0;
                pts.EndX = 1;
                // Example: 30 gives tan 30° ≈ 0.577, so the start is (0, 0.211) and the end is (1,
                // 0.789).
                pts.StartY = 0.5 - Math.Tan(AngleToRadian(angle)) * 0.5;
                pts.EndY = 0.5 + Math.Tan(AngleToRadian(angle)) * 0.5;
            }
            else if (angle < 90)
            {
                pts.StartY = 0;
                pts.EndY = 1;
                // The offset is measured from 90 here, so 60 uses tan 30° as well and gives start
                // (0.211, 0) and end (0.789, 1).
                pts.StartX = 0.5 - Math.Tan(AngleToRadian(90 - angle)) * 0.5;
                pts.EndX = 0.5 + Math.Tan(AngleToRadian(90 - angle)) * 0.5;
            }
            else if (angle < 135)
            {
                pts.StartY = 0;
                pts.EndY = 1;
                // Past 90 the x values swap sides: 120 gives start (0.789, 0) and end (0.211, 1).
                pts.StartX = 0.5 + Math.Tan(AngleToRadian(angle - 90)) * 0.5;
                pts.EndX = 0.5 - Math.Tan(AngleToRadian(angle - 90)) * 0.5;
            }
            else if (angle < 180)
            {
                pts.StartX = 1;
                pts.EndX = 0;
                // 150 uses 180 − 150 = 30 and gives start (1, 0.211) and end (0, 0.789).
                pts.StartY = 0.5 - Math.Tan(AngleToRadian(180 - angle)) * 0.5;
                pts.EndY = 0.5 + Math.Tan(AngleToRadian(180 - angle)) * 0.5;
            }
            else if (angle < 225)
            {
                pts.EndX = 0;
                pts.StartX = 1;
                // 210 uses 210 − 180 = 30 and gives start (1, 0.789) and end (0, 0.211). At 225
                // this formula would reach the fixed corners (1, 1) and (0, 0).
                pts.StartY = 0.5 + Math.Tan(AngleToRadian(angle - 180)) * 0.5;
                pts.EndY = 0.5 - Math.Tan(AngleToRadian(angle - 180)) * 0.5;
            }
            else if (angle < 270)
            {
                pts.StartY = 1;
                pts.EndY = 0;
                // 240 uses 270 − 240 = 30 and gives start (0.789, 1) and end (0.211, 0).
                pts.StartX = 0.5 + Math.Tan(AngleToRadian(270 - angle)) * 0.5;
                pts.EndX = 0.5 - Math.Tan(AngleToRadian(270 - angle)) * 0.5;
            }
            else if (angle < 315)
            {
                pts.StartY = 1;
                pts.EndY = 0;
                // 300 uses 300 − 270 = 30 and gives start (0.211, 1) and end (0.789, 0).
                pts.StartX = 0.5 - Math.Tan(AngleToRadian(angle - 270)) * 0.5;
                pts.EndX = 0.5 + Math.Tan(AngleToRadian(angle - 270)) * 0.5;
            }
            else if (angle < 360)
            {
                pts.StartX = 0;
                pts.EndX = 1;
                // 330 uses 360 − 330 = 30 and gives start (0, 0.789) and end (1, 0.211).
                pts.StartY = 0.5 + Math.Tan(AngleToRadian(360 - angle)) * 0.5;
                pts.EndY = 0.5 - Math.Tan(AngleToRadian(360 - angle)) * 0.5;
            }
            return pts;
        }
        /// <summary>
        /// 获取图片形状的填充图片
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        public byte[] GetFillPictureBytes(string path, int slideId, int shapeId)
        {
            // Returns the raw bytes of the image behind the first blip of an a:blipFill inside the
            // shape's p:spPr, or null when the slide, shape, spPr, blipFill or blip is missing. A
            // p:pic keeps its picture in a p:blipFill beside spPr, so this reads a shape's picture
            // fill rather than a picture element's image.
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", slideId);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return null;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                string shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeId);
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                if (targetShape?.LocalName == "grpSp")
                {
                    targetShape = FindTargetShape(targetShape, shapeIdStr);
                }
                if (targetShape == null)
                {
                    doc.Close();
                    return null;
                }
                // GetFirstChild<P.ShapeProperties> finds only p:spPr. A target that is a group's
                // nvGrpSpPr has no such child and gives null.
                var shapeProperties = targetShape.GetFirstChild<P.ShapeProperties>();
                if (shapeProperties != null)
                {
                    foreach (var shapeProperty in shapeProperties)
                    {
                        if ((shapeProperty as A.BlipFill) != null)
                        {
                            //a:blip 可能为空
                            foreach (var blipFillChild in shapeProperty)
                            {
                                if ((blipFillChild as A.Blip) != null)
                                {
                                    // The embed id is looked up on the slide part, and the cast
                                    // expects that relationship to target an image part.
                                    string embedId = ((A.Blip)blipFillChild).Embed.Value;
                                    ImagePart part = (ImagePart)slidePart.GetPartById(embedId);
                                    using (Stream stream = part.GetStream())
                                    using (MemoryStream memory = new MemoryStream())
                                    {
                                        stream.CopyTo(memory);
                                        stream.Seek(0, SeekOrigin.Begin);
                                        // ToArray gives a new array, so the bytes stay usable
                                        // after the using blocks dispose the part stream and the
                                        // package.
                                        return memory.ToArray();
                                    }
                                }
                            }
                        }
                    }
                }
                return null;
            }
        }
        #region 获取行高
        /// <summary>
        /// 获取行高
        /// </summary>
        /// <param name="isGroup"></param>
        /// <param name="returnInfomation"></param>
        /// <param name="sli"></param>
        /// <param name="targetShape"></param>
        /// <returns></returns>
        private string GetLineHeight(bool isGroup, string returnInfomation, SlidePart sli, OpenXmlElement targetShape)
        {
            // Scans the pPr/lnSpc of every paragraph and keeps the last one found, as spcPct|<val>
            // or spcPts|<val> with the raw attribute text. For example, spcPct val="150000" gives
            // spcPct|150000. A paragraph without lnSpc does not reset the value, and a body with
            // no lnSpc at all gives an empty string.
            returnInfomation = string.Empty;
            foreach (var p in targetShape)
            {
                if (p.LocalName == "txBody")
                {
                    foreach (var bodyChild in p)
                    {
                        if (bodyChild.LocalName == "p")
                        {
                            foreach (var paragraphChild in bodyChild)
                            {
                                if (paragraphChild.LocalName == "pPr")
                                {
                                    foreach (var paragraphProperty in paragraphChild)
                                    {
                                        if (paragraphProperty.LocalName == "lnSpc")
                                        {
                                            foreach (var spacing in paragraphProperty)
                                            {
                                                if (spacing.LocalName == "spcPct")
                                                {
                                                    // By the DrawingML convention, spcPct val is in
                                                    // thousandths of a percent and spcPts val is in
                                                    // hundredths of a point. The text is passed on
                                                    // unconverted in both cases.
                                                    returnInfomation = "spcPct|" + (spacing as C.SpacingPercent).Val.InnerText;
                                                }
                                                if (spacing.LocalName == "spcPts")
                                                {
                                                    returnInfomation = "spcPts|" + (spacing as C.SpacingPoints).Val.InnerText;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return returnInfomation;
        }
        /// <summary>
        /// 获取行高
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        public string GetLineHeight(string path, int slideId, int shapeId)
        {
            string returnInformation = string.Empty;
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart presentationPart = doc.PresentationPart;
                OpenXmlElementList slideIds = presentationPart.Presentation.SlideIdList.ChildElements;
                string slideIdStr = string.Format("id=\"{0}\" ", slideId);
                var slideId_Exist = slideIds.FirstOrDefault(p => p.OuterXml.IndexOf(slideIdStr) != -1);
                if (slideId_Exist == null)
                {
                    doc.Close();
                    return returnInformation;
                }
                var relationId = (slideId_Exist as SlideId).RelationshipId;
                SlidePart slidePart = (SlidePart)presentationPart.GetPartById(relationId);
                ShapeTree shapeTree = slidePart.Slide.CommonSlideData.ShapeTree;
                string shapeIdStr = string.Format("<p:cNvPr id=\"{0}\"", shapeId);
                var targetShape = shapeTree.FirstOrDefault(p => p.InnerXml.IndexOf(shapeIdStr) != -1);
                if (targetShape?.LocalName == "grpSp")
                {
                    targetShape = FindTargetShape(targetShape, shapeIdStr);
                    // The group pass reads only the group's direct txBody children, and its result
                    // is replaced by the shape's own pass once the target is found.
                    returnInformation = GetLineHeight(true, returnInformation, slidePart, _father);
                }
                if (targetShape == null)
                {
                    doc.Close();
                    return returnInformation;
                }
                returnInformation = GetLineHeight(false, returnInformation, slidePart, targetShape);
                doc.Close();
                return returnInformation;
            }

        }
        #endregion
        /// <summary>
        /// Innermost group that FindTargetShape last passed through. It is instance state that
        /// keeps its value between calls and is assigned only inside FindTargetShape, so it matches
        /// the current shape only right after a descent into a group in the same call. Concurrent
        /// calls on one instance share it.
        /// </summary>
        private OpenXmlElement _father = null;

        /// <summary>
        /// Start and end points of a linear gradient in 0..1 coordinates. TransitionAngleToPoints
        /// fills them, and GetShapeFill writes them out in the order StartX, StartY, EndX, EndY.
        /// </summary>
        public class Points
        {
            public double StartX { get; set; }
            public double StartY { get; set; }
            public double EndX { get; set; }
            public double EndY { get; set; }
        }
    }
}

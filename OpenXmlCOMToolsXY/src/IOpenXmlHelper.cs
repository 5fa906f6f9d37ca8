using System;
using DocumentFormat.OpenXml.Packaging;
using System.IO.Packaging;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;
using System.Runtime.InteropServices;

namespace OpenXmlCOMToolsXY
{
    /// <summary>
    /// Dual COM interface. Late-bound script callers depend on the Guid and on each DispId.
    /// Changing either, or reusing an id, breaks existing callers.
    /// </summary>
    [ComVisible(true)]
    [Guid("89D6C5EF-B6A9-41a5-8454-2A8956DB3C5A")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOpenXmlHelper
    {
        /// <summary>
        /// 获得Page的隐藏放映属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <returns></returns>
        [DispId(200)]
        string GetPageShowHideAttribute(string path, int slideId);
        /// <summary>
        /// 获取形状的预设属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        [DispId(201)]
        string GetPresetGeometryName(string path, int slideId, int shapeId);
        /// <summary>
        /// 获取形状填充属性
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        [DispId(204)]
        string GetFillInfomation(string path, int slideId, int shapeId);
        /// <summary>
        /// Ids 202 and 203 are not used in this interface.
        /// </summary>
        [DispId(205)]
        string GetGlowInfomation(string path, int slideId, int shapeId);
        /// <summary>
        /// 图片占位符是否为默认图
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        [DispId(206)]
        string CheckPlaceholderIsDefaultPic(string path, int slideId, int shapeId);
        /// <summary>
        /// 判断OsTxBox是否可以转化为PPT的TxBox
        /// </summary>
        /// <param name="path"></param>
        /// <param name="SlideID"></param>
        /// <param name="shapeID"></param>
        /// <returns></returns>
        [DispId(207)]
        bool CanConvertToRichTextBox(string path, int SlideID, int shapeID);
        /// <summary>
        /// 判断形状是否需要转化为图片
        /// </summary>
        /// <param name="path"></param>
        /// <param name="SlideID"></param>
        /// <param name="shapeID"></param>
        /// <returns></returns>
        [DispId(208)]
        bool IsConvertPicShape(string path, int SlideID, int shapeID);
        /// <summary>
        /// 获取OsRichTextBox的属性，以传递给PPT的TextShape的处理
        /// </summary>
        /// <param name="path"></param>
        /// <param name="SlideID"></param>
        /// <param name="shapeID"></param>
        /// <returns></returns>
        [DispId(209)]
        string GetPropertiesOfOsRichTextBox(string path, int SlideID, int shapeID);
        /// <summary>
        /// This member has no DispId attribute, so COM assigns it an id automatically. It must not
        /// collide with the fixed ids above.
        /// </summary>
        double AngleToRadian(double angle);
        /// <summary>
        /// 获取图片形状的填充图片
        /// </summary>
        /// <param name="path"></param>
        /// <param name="slideId"></param>
        /// <param name="shapeId"></param>
        /// <returns></returns>
        [DispId(210)]
        byte[] GetFillPictureBytes(string path, int slideId, int shapeId);
    }
}

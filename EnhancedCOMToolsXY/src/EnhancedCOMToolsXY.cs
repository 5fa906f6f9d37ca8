/*
 * Helper classes, some tagged with COM GUIDs, that resolve folders above the application
 * directory, write timestamped text logs, read the clipboard, render QR codes, encrypt strings,
 * serialize objects, and handle files, PowerPoint export and image thumbnails. AppUtil supplies
 * the KeDocuments folder that CreateQRCode and ErrorUtil write into, while LogUtil derives the
 * same folder through its own copy of the path logic. Shared state is limited to lazily cached
 * path and log-name strings and to fixed output file names that later calls overwrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using ThoughtWorks.QRCode.Codec;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using System.Linq;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;

namespace EnhancedCOMToolsXY
{
	/// <summary>
	/// Resolves folders relative to the parent of the application base directory, caching each
	/// computed path in a static field on first use.
	/// </summary>
	internal class AppUtil
	{
		private static string _AppParentPath;

		private static string _ConfigAppPath;

		public static string AppParentPath
		{
			get
			{
				if (AppUtil._AppParentPath == null)
				{
					// DirectoryInfo.Parent ignores the trailing separator of the base directory,
					// so a base of C:\App\bin\ gives C:\App\ here.
					AppUtil._AppParentPath = new DirectoryInfo(AppUtil.AppPath).Parent.FullName + "\\";
				}
				return AppUtil._AppParentPath;
			}
		}

		public static string AppPath
		{
			get
			{
				return AppDomain.CurrentDomain.BaseDirectory;
			}
		}

		public static string ConfigFileAddress
		{
			get
			{
				// ConfigAppPath has no trailing separator, so the same example yields
				// C:\App\KeDocuments\.
				return AppUtil.ConfigAppPath + "\\KeDocuments\\";
			}
		}

		public static string ConfigAppPath
		{
			get
			{
				if (AppUtil._ConfigAppPath == null)
				{
					AppUtil._ConfigAppPath = new DirectoryInfo(AppUtil.AppPath).Parent.FullName;
				}
				return AppUtil._ConfigAppPath;
			}
		}
	}
}
namespace EnhancedCOMToolsXY
{
	/// <summary>
	/// Appends plain-text log lines to one file per process under a KeLogs folder, swallowing every
	/// I/O failure so that logging never throws to the caller.
	/// </summary>
	public class LogUtil
	{
		private static string logFileName;

		private static string _ConfigAppPath;

		public static string LogFileName
		{
			get
			{
				if (string.IsNullOrEmpty(LogUtil.logFileName))
				{
					// The name is fixed at first use and then cached, so every message written
					// during the process run goes into the same file.
					DateTime now = DateTime.Now;
					now = now.ToLocalTime();
					LogUtil.logFileName = "EnhancedCOMToolsXY_" + now.ToString("yyyyMMddhhmmss");
				}
				return LogUtil.logFileName;
			}
		}

		public static string AppPath
		{
			get
			{
				return AppDomain.CurrentDomain.BaseDirectory;
			}
		}

		public static string ConfigFileAddress
		{
			get
			{
				return LogUtil.ConfigAppPath + "\\KeDocuments\\";
			}
		}

		public static string ConfigAppPath
		{
			get
			{
				if (LogUtil._ConfigAppPath == null)
				{
					LogUtil._ConfigAppPath = new DirectoryInfo(LogUtil.AppPath).Parent.FullName + "\\";
				}
				return LogUtil._ConfigAppPath;
			}
		}

		public static void SaveLogToLocal(string message)
		{
			try
			{
				string dirName = "KeLogs";
				// Each entry is wrapped in bracket pairs with an hour_minute_second prefix, for
				// example 【03_15_42】【text】.
				message = "【" + DateTime.Now.ToString("hh_mm_ss") + "】【" + message + "】";
				Stream stream = null;
				string logPath = LogUtil.ConfigFileAddress + "\\" + dirName + "\\";
				try
				{
					if (stream == null)
					{
						if (!Directory.Exists(logPath))
						{
							Directory.CreateDirectory(logPath);
						}
						logPath = logPath + "\\" + LogUtil.LogFileName + ".log";
						// Append is used only for an existing file; OpenOrCreate on a new file
						// starts at position zero, so both branches write after any existing
						// content.
						if (File.Exists(logPath))
						{
							stream = new FileStream(logPath, FileMode.Append);
						}
						else
						{
							stream = new FileStream(logPath, FileMode.OpenOrCreate);
						}
					}
				}
				catch
				{
				}
				// If the directory or file could not be opened, the stream stays null and the
				// message is dropped silently.
				if (stream != null)
				{
					using (stream)
					{
						if (!string.IsNullOrEmpty(message))
						{
							StreamWriter streamWriter = new StreamWriter(stream);
							streamWriter.WriteLine(message);
							streamWriter.Close();
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Flattens the action name, the exception message and stack trace, and one level of inner
		/// exception into a single multi-line entry; deeper inner exceptions are not included.
		/// </summary>
		public static void SaveExceptionLogToLocal(string actionName, Exception ex)
		{
			string message = actionName + "\r\n";
			message = message + ex.Message + "\r\n" + ex.StackTrace;
			if (ex.InnerException != null)
			{
				message = message + "\r\n" + ex.InnerException.Message + "\r\n" + ex.InnerException.StackTrace;
			}
			LogUtil.SaveLogToLocal(message);
		}
	}
}
namespace EnhancedCOMToolsXY
{
	/// <summary>
	/// Carries the file paths collected from the clipboard so that a COM caller can read them one
	/// index at a time.
	/// </summary>
	[Guid("7EE35414-626E-4BFC-B3D8-B7352A8BE842")]
	public class ImageDataInfo
	{
		public List<string> ImageFilePath = new List<string>();

		public string GetImagePath(int index)
		{
			// An index at or past the end gives an empty string, while a negative index reaches
			// the list indexer, which throws.
			if (index < this.ImageFilePath.Count)
			{
				return this.ImageFilePath[index];
			}
			return "";
		}
	}

	/// <summary>
	/// Wraps WinForms clipboard access; the calls need an STA thread, as
	/// System.Windows.Forms.Clipboard requires.
	/// </summary>
	public class ClipboardHelper
	{
		public bool ContainsImage()
		{
			// Only checks whether clipboard format 2 is available through the Native wrapper,
			// without reading any data.
			return Native.IsClipboardFormatAvailable(2u);
		}

		public string GetClipboardFileList()
		{
			string content = "";
			string[] fileList = Clipboard.GetFileDropList().Cast<string>().ToArray();
			foreach (string filePath in fileList)
			{
				// Every path is followed by a bar, so two files give "a|b|" and an empty drop list
				// gives an empty string.
				content = content + filePath + "|";
			}
			return content;
		}

		public ImageDataInfo GetImageDatas()
		{
			ImageDataInfo imgFileList = new ImageDataInfo();
			// Bitmap content takes priority over a file drop list; when both are present, only the
			// bitmap is returned.
			if (Clipboard.ContainsImage())
			{
				string tempFilePath = AppDomain.CurrentDomain.BaseDirectory + "/Image/";
				// A fresh GUID name means each call writes a new PNG under the base directory's
				// Image folder instead of replacing an earlier one.
				string filePath = tempFilePath + Guid.NewGuid().ToString() + ".png";
				if (!Directory.Exists(tempFilePath))
				{
					Directory.CreateDirectory(tempFilePath);
				}
				Image img = Clipboard.GetImage();
				img.Save(filePath, ImageFormat.Png);
				imgFileList.ImageFilePath.Add(filePath);
			}
			else if (Clipboard.ContainsFileDropList())
			{
				string[] fileList = Clipboard.GetFileDropList().Cast<string>().ToArray();
				foreach (string imgFilePath in fileList)
				{
					try
					{
						// Directories in the drop list fail File.Exists and are left out, so the
						// result can be empty even when the clipboard holds a drop list.
						if (File.Exists(imgFilePath))
						{
							imgFileList.ImageFilePath.Add(imgFilePath);
						}
					}
					catch
					{
					}
				}
			}
			return imgFileList;
		}

		public void Clear()
		{
			Clipboard.Clear();
		}
	}
}
namespace EnhancedCOMToolsXY
{
	/// <summary>
	/// Renders a link as a QR bitmap into a single fixed file in the KeDocuments folder and returns
	/// that path.
	/// </summary>
	[Guid("DA6834CE-2DBF-40F1-B9FA-1A03B6039F45")]
	public class CreateQRCode
	{
		public string CreateQRCodeByUriAL(string link)
		{
			// The old image is removed first, so after a failed encode the returned path points to
			// no file rather than to a stale code.
			string imageUrl = AppUtil.ConfigFileAddress + "\\QRCodeImg.jpg";
			if (File.Exists(imageUrl))
			{
				File.Delete(imageUrl);
			}
			try
			{
				QRCodeEncoder enCoder = new QRCodeEncoder();
				enCoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
				enCoder.QRCodeScale = 4;
				// Version 7 fixes the number of modules per side, so the pixel size depends only
				// on the scale.
				enCoder.QRCodeVersion = 7;
				enCoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
				Bitmap image = enCoder.Encode(link);
				image.Save(imageUrl);
				image.Dispose();
				image = null;
			}
			catch
			{
			}
			return imageUrl;
		}
		public string CreateQRCodeByUriAndSizeAL(string link,int width,int height)
		{
			string imageUrl = AppUtil.ConfigFileAddress + "\\QRCodeImg.jpg";
			if (File.Exists(imageUrl))
			{
				File.Delete(imageUrl);
			}
			try
			{
				QRCodeEncoder enCoder = new QRCodeEncoder();
				enCoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
				// Half the module scale used in CreateQRCodeByUriAL, so this image comes out about
				// half as wide and high; it writes to the same file.
				enCoder.QRCodeScale = 2;
				enCoder.QRCodeVersion = 7;
				enCoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
				Bitmap image = enCoder.Encode(link);
				image.Save(imageUrl);
				image.Dispose();
				image = null;
			}
			catch
			{
			}
			return imageUrl;
		}
	}
}
namespace EnhancedCOMToolsXY
{
	/// <summary>
	/// Symmetric AES string encryption with a key derived from fixed text, plus helpers that
	/// serialize objects to and from files in binary or XML form.
	/// </summary>
	internal class Encryption
	{
		public string Encrypt(string input)
		{
			string saltvalue = "saltValue";
			string pwd = "pwdValue";
			byte[] clearBytes = Encoding.UTF8.GetBytes(input);
			byte[] saltBytes = Encoding.UTF8.GetBytes(saltvalue);
			AesManaged crypto = new AesManaged();
			Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(pwd, saltBytes);
			// For AES, the first legal range gives a 128-bit block and a 256-bit key.
			crypto.BlockSize = crypto.LegalBlockSizes[0].MaxSize;
			crypto.KeySize = crypto.LegalKeySizes[0].MaxSize;
			// Key and IV are drawn in sequence from one PBKDF2 stream (32 bytes, then 16 bytes);
			// Decrypt must draw them in the same order to obtain the same values.
			crypto.Key = key.GetBytes(crypto.KeySize / 8);
			crypto.IV = key.GetBytes(crypto.BlockSize / 8);
			ICryptoTransform transform = crypto.CreateEncryptor();
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(clearBytes, 0, clearBytes.Length);
			// Closing the CryptoStream writes the final padded block, so it must happen before the
			// MemoryStream is read; a 5-byte input gives one 16-byte block, which is 24 Base64
			// characters.
			cryptoStream.Close();
			return Convert.ToBase64String(memoryStream.ToArray());
		}

		public string Decrypt(string input)
		{
			string saltvalue = "saltValue";
			string pwd = "pwdValue";
			// Input that is not valid Base64 throws here, and ciphertext produced with other key
			// material normally fails the padding check when the stream is closed.
			byte[] cipherBytes = Convert.FromBase64String(input);
			byte[] saltBytes = Encoding.UTF8.GetBytes(saltvalue);
			AesManaged crypto = new AesManaged();
			Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(pwd, saltBytes);
			crypto.BlockSize = crypto.LegalBlockSizes[0].MaxSize;
			crypto.KeySize = crypto.LegalKeySizes[0].MaxSize;
			crypto.Key = key.GetBytes(crypto.KeySize / 8);
			crypto.IV = key.GetBytes(crypto.BlockSize / 8);
			ICryptoTransform transform = crypto.CreateDecryptor();
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
			cryptoStream.Close();
			byte[] bytes = memoryStream.ToArray();
			return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}

		public static void Binary_Serialize(string filename, object obj)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			using (FileStream fileStream = new FileStream(filename, FileMode.Create))
			{
				binaryFormatter.Serialize(fileStream, obj);
			}
		}

		/// <summary>
		/// Any read or format error is shown in a message box and null is returned, so the caller
		/// cannot distinguish a failure from a stored null.
		/// </summary>
		public static object Binary_UnSerialize(string filename)
		{
			object result = null;
			try
			{
				using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					result = binaryFormatter.Deserialize(fileStream);
				}
			}
			catch (Exception e1)
			{
				MessageBox.Show(e1.Message);
			}
			return result;
		}

		public static void XML_Serialize(string filename, object obj)
		{
			// The serializer is built from the runtime type of obj, so a null obj throws before
			// any file is created.
			XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
			using (FileStream fileStream = new FileStream(filename, FileMode.Create))
			{
				xmlSerializer.Serialize(fileStream, obj);
			}
		}

		public static object XML_UnSerialize(string filename, Type type)
		{
			// Unlike the binary version, errors here propagate to the caller.
			using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				XmlSerializer xmlSerializer = new XmlSerializer(type);
				return xmlSerializer.Deserialize(fileStream);
			}
		}
	}
}
namespace EnhancedCOMToolsXY
{
	/// <summary>
	/// Writes exception details or plain messages into a KeLogs folder under
	/// AppUtil.ConfigFileAddress, with all failures swallowed.
	/// </summary>
	public class ErrorUtil
	{
		private static string logFileName;

		public static string LogFileName
		{
			get
			{
				// The name is computed once per process unless it is replaced through the setter,
				// which redirects later entries to another file.
				if (string.IsNullOrEmpty(ErrorUtil.logFileName))
				{
					ErrorUtil.logFileName = DateTime.Now.ToString("yyyyMMddhhmmss");
				}
				return ErrorUtil.logFileName;
			}
			set
			{
				ErrorUtil.logFileName = value;
			}
		}

		public static void SaveErrorToLocal(Exception ex)
		{
			try
			{
				string message = ex.Message + "\r\n";
				message = message + ex.StackTrace + "\r\n";
				string dirName = "KeLogs";
				// ConfigFileAddress already ends with a separator, so the folder is
				// C:\App\KeDocuments\KeLogs\ for the AppUtil example.
				string logPath = AppUtil.ConfigFileAddress + dirName + "\\";
				if (!Directory.Exists(logPath))
				{
					Directory.CreateDirectory(logPath);
				}
				logPath = logPath + "\\" + ErrorUtil.LogFileName + ".log";
				Stream stream = null;
				if (File.Exists(logPath))
				{
					stream = new FileStream(logPath, FileMode.Append);
				}
				else
				{
					stream = new FileStream(logPath, FileMode.OpenOrCreate);
				}
				if (stream != null)
				{
					using (stream)
					{
						if (!string.IsNullOrEmpty(message))
						{
							using (StreamWriter streamWriter = new StreamWriter(stream))
							{
								// The StreamWriter owns the FileStream here, so disposing it
								// closes the file as well.
								streamWriter.WriteLine(message);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Same file and the same append rules as the exception overload; a null or empty message
		/// opens the file but writes nothing.
		/// </summary>
		public static void SaveErrorToLocal(string message)
		{
			try
			{
				string dirName = "KeLogs";
				string logPath = AppUtil.ConfigFileAddress + dirName + "\\";
				if (!Directory.Exists(logPath))
				{
					Directory.CreateDirectory(logPath);
				}
				logPath = logPath + "\\" + ErrorUtil.LogFileName + ".log";
				Stream stream = null;
				if (File.Exists(logPath))
				{
					stream = new FileStream(logPath, FileMode.Append);
				}
				else
				{
					stream = new FileStream(logPath, FileMode.OpenOrCreate);
				}
				if (stream != null)
				{
					using (stream)
					{
						if (!string.IsNullOrEmpty(message))
						{
							using (StreamWriter streamWriter = new StreamWriter(stream))
							{
								streamWriter.WriteLine(message);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
namespace EnhancedCOMToolsXY
{
	/// <summary>
	/// File, hashing, PowerPoint and image operations, each taking explicit paths and keeping no
	/// state between calls.
	/// </summary>
	public class FileHelper : IFileHelper
	{
		public System.Drawing.Image ResourceImage;

		public string ErrMessage;

		public void SaveFileGB2312(string text, string path)
		{
			File.WriteAllText(path, text, Encoding.GetEncoding("GB2312"));
		}

		public bool OpenFile(string filename)
		{
			string platformStoreAddress = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "Low\\Microsoft\\Silverlight\\is\\";
			string platformStoreAddress2 = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\\\Microsoft\\Silverlight\\is\\";
			string platDir = string.Empty;
			if (Directory.Exists(platformStoreAddress))
			{
				platDir = platformStoreAddress;
			}
			// When both Silverlight store folders exist, the second one overrides the first.
			if (Directory.Exists(platformStoreAddress2))
			{
				platDir = platformStoreAddress2;
			}
			if (!string.IsNullOrEmpty(platDir))
			{
				// filename is a search pattern, so wildcards match several files across all
				// subfolders, and each match is opened with its associated program.
				string[] files = Directory.GetFiles(platDir, filename, SearchOption.AllDirectories);
				foreach (string file in files)
				{
					Process.Start(file);
				}
				return files.Length > 0;
			}
			return false;
		}

		public void SetSelectFile(string dir, string fileName)
		{
			// The /select switch opens an Explorer window with the named file highlighted.
			Process.Start("Explorer.exe", "/select," + dir + "\\" + fileName);
		}

		public string GetTempFilePath()
		{
			// Path.GetTempFileName also creates an empty file at the returned path.
			return Path.GetTempFileName();
		}

		public byte[] LoadFile(string path)
		{
			if (File.Exists(path))
			{
				return File.ReadAllBytes(path);
			}
			return null;
		}

		public byte[] LoadFileHash(string path, out string md5Hash)
		{
			if (File.Exists(path))
			{
				byte[] fileData = File.ReadAllBytes(path);
				// The hash covers the same bytes that are returned; a missing file yields an empty
				// hash and null data.
				md5Hash = GetMD5Hash(fileData);
				return fileData;
			}
			md5Hash = "";
			return null;
		}

		public void SaveFile(string path, byte[] data)
		{
			// FileMode.Create truncates any existing file, so the data replaces it completely.
			using (FileStream stream = new FileStream(path, FileMode.Create))
			{
				stream.Write(data, 0, data.Length);
			}
		}

		public bool DeleteDir(string path)
		{
			// False covers both a missing directory and a failed recursive delete.
			if (Directory.Exists(path))
			{
				try
				{
					Directory.Delete(path, true);
					return true;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		public bool DeleteFile(string path)
		{
			if (File.Exists(path))
			{
				try
				{
					File.Delete(path);
					return true;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		public string GetMD5Hash(byte[] data)
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] hash = md5.ComputeHash(data);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				// X2 writes each byte as two uppercase hex digits (0x0A becomes 0A), so the
				// 16-byte digest becomes 32 characters.
				stringBuilder.AppendFormat("{0:X2}", hash[i]);
			}
			return stringBuilder.ToString();
		}

		public int PPTSaveToPng(string SourceFileName, string directoryName)
		{
			Application app = new Application();
			// The presentation is opened read-write, without a window, through a new PowerPoint
			// instance.
			Microsoft.Office.Interop.PowerPoint._Presentation presentation = app.Presentations.Open(SourceFileName, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoFalse);
			int slideCount = presentation.Slides.Count;
			// With more than 120 slides, the count is returned and no images are exported; callers
			// can compare the result with 120 to tell which case occurred.
			if (slideCount > 120)
			{
				return slideCount;
			}
			// Saving as PNG writes one image per slide into the folder named by directoryName.
			presentation.SaveAs(directoryName, PpSaveAsFileType.ppSaveAsPNG, MsoTriState.msoTrue);
			presentation.Close();
			return slideCount;
		}

		public int PPTPageCount(string SourceFileName, string directoryName)
		{
			try
			{
				Application app = new Application();
				Microsoft.Office.Interop.PowerPoint._Presentation presentation = app.Presentations.Open(SourceFileName, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoFalse);
				return presentation.Slides.Count;
			}
			catch
			{
				// -1 signals that PowerPoint could not be started or the file could not be opened.
				return -1;
			}
		}

		public bool codeboolisPowerPointInstalled()
		{
			// GetTypeFromProgID returns null when the ProgID is not registered; the result is true
			// only when a type is found and its full name contains that text.
			Type type = Type.GetTypeFromProgID("PowerPoint.Application");
			if (type != null && type.FullName.Contains("Microsoft.Office"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shrinks an image to fit inside width by height while keeping its aspect ratio, and saves
		/// it to a fixed file in the roaming AppData folder.
		/// </summary>
		public string QualityStream(string picFilePath, int width, int height)
		{
			string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ClipPicture1.png";
			string tempDirectoryName = tempPath.Substring(0, tempPath.LastIndexOf('\\'));
			DirectoryInfo tempDir = new DirectoryInfo(tempDirectoryName);
			if (!tempDir.Exists)
			{
				tempDir.Create();
			}
			System.Drawing.Bitmap bitmap = new Bitmap(picFilePath);
			int thumbHeight = bitmap.Height;
			int thumbWidth = bitmap.Width;
			int sourceSide;
			int targetSide;
			double heightRatio = (double)thumbHeight / height;
			double widthRatio = (double)thumbWidth / width;
			// The larger ratio decides the fit: a 1600x1200 image into a 400x400 box gives ratios
			// 3 and 4, so the width governs, the scale is 0.25 and the result is 400x300.
			if (heightRatio < widthRatio)
			{
				sourceSide = thumbWidth;
				targetSide = width;
			}
			else
			{
				sourceSide = thumbHeight;
				targetSide = height;
			}
			double scale = (double)targetSide / sourceSide;
			// Images already inside the box are kept at their original size; nothing is ever
			// enlarged.
			if (scale < 1.0)
			{
				thumbHeight = (int)(thumbHeight * scale);
				thumbWidth = (int)(thumbWidth * scale);
			}
			Image thumb = bitmap.GetThumbnailImage(thumbWidth, thumbHeight, new Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);
			// The canvas has the thumbnail's own size and is cleared to white, so transparent
			// areas come out white.
			System.Drawing.Bitmap background = new Bitmap(thumbWidth, thumbHeight);
			Image outimage = Image.FromHbitmap(background.GetHbitmap());
			Graphics draw = Graphics.FromImage(outimage);
			draw.Clear(Color.White);
			int x = (outimage.Width - thumb.Width) / 2;
			int y = (outimage.Height - thumb.Height) / 2;
			draw.DrawImage(thumb, x, y, thumb.Width, thumb.Height);
			try
			{
				try
				{
					if (bitmap != null)
					{
						bitmap.Dispose();
					}
					if (thumb != null)
					{
						thumb.Dispose();
					}
					if (background != null)
					{
						background.Dispose();
					}
					// The output format follows the source extension; any other extension saves
					// nothing, yet the fixed path is still returned.
					string extension = Path.GetExtension(picFilePath).ToLower();
					switch (extension)
					{
						case ".gif":
							outimage.Save(tempPath, ImageFormat.Gif);
							break;
						case ".jpg":
							outimage.Save(tempPath, ImageFormat.Jpeg);
							break;
						case ".bmp":
							outimage.Save(tempPath, ImageFormat.Bmp);
							break;
						case ".png":
							outimage.Save(tempPath, ImageFormat.Png);
							break;
					}
				}
				catch
				{
					// An error while disposing or saving returns an empty string; the finally
					// block still releases the output image and graphics.
					return "";
				}
			}
			finally
			{
				if (outimage != null)
				{
					outimage.Dispose();
				}
				if (draw != null)
				{
					draw.Dispose();
				}
			}
			return tempPath;
		}

		public void GetReducedImage(int Width, int Height, string[] targetFilePath, string[] picfilepath, string commonDataPath)
		{
			// Builds a request such as 200|100†a.png|†b.jpg| with width and height, the target
			// paths and the source paths, where each section is closed by a dagger.
			string value = Width + "|" + Height + "†";
			foreach (string targetPath in targetFilePath)
			{
				value = value + targetPath + "|";
			}
			value += "†";
			foreach (string picPath in picfilepath)
			{
				value = value + picPath + "|";
			}
			string infoFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ConvertPhoto.info";
			using (FileStream fileStream = File.Create(infoFilePath))
			{
				StreamWriter writer = new StreamWriter(fileStream);
				writer.Write(value);
				writer.Flush();
				writer.Dispose();
				writer.Close();
			}
			string filepath = infoFilePath;
			// Spaces in the info-file path are replaced with Ψ, so the argument reaches the
			// external program as one token; the file on disk keeps its real name.
			infoFilePath = infoFilePath.Replace(" ", "Ψ");
			Process process = new Process();
			process.StartInfo.FileName = commonDataPath;
			process.StartInfo.Arguments = infoFilePath;
			process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			process.Start();
			// The call blocks until the external program exits, and only then is the request file
			// deleted.
			process.WaitForExit();
			if (File.Exists(filepath))
			{
				File.Delete(filepath);
			}
		}

		/// <summary>
		/// GDI+ requires an abort delegate for GetThumbnailImage; returning false never aborts.
		/// </summary>
		private static bool ThumbnailCallback()
		{
			return false;
		}
	}
}

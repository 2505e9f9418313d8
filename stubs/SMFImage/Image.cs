// Stands in for SMFImage.Image, the maker's camera library. Frames come from the image files
// (bmp, png, jpg, gif, tif) of the folder named by the setting SMF_CAMERA_DIR, read when the
// preview window is set, in name order and round again: each GetSize takes the next file's frame,
// converted to 320x240 24-bit BGR bottom-up, and GetBuffer copies it. No folder, no frame:
// GetSize gives 0. The preview itself is not drawn.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace SMFImage
{
	public class Image
	{
		const int WIDTH = 320;
		const int HEIGHT = 240;
		static string[] m_Files;
		static int m_Next;
		static byte[] m_Frame;

		public static void SetPreviewPos(int x, int y, int width, int height)
		{
		}

		public static void SetPreviewWindow(int hwnd)
		{
			string dir = Environment.GetEnvironmentVariable("SMF_CAMERA_DIR");
			string[] kinds = { ".bmp", ".png", ".jpg", ".jpeg", ".gif", ".tif", ".tiff" };
			m_Files = dir != null && Directory.Exists(dir)
				? Directory.GetFiles(dir).Where(f => kinds.Contains(Path.GetExtension(f).ToLowerInvariant()))
					.OrderBy(f => f, StringComparer.Ordinal).ToArray()
				: new string[0];
			m_Next = 0;
			m_Frame = null;
		}

		public static void GetSize(out long size)
		{
			m_Frame = null;
			if (m_Files != null && m_Files.Length > 0)
				m_Frame = ReadFrame(m_Files[m_Next++ % m_Files.Length]);
			size = m_Frame == null ? 0 : m_Frame.Length;
		}

		public static bool GetBuffer(IntPtr buffer)
		{
			if (m_Frame == null)
				return false;
			Marshal.Copy(m_Frame, 0, buffer, m_Frame.Length);
			return true;
		}

		public static void Release()
		{
			m_Files = null;
			m_Frame = null;
		}

		static byte[] ReadFrame(string file)
		{
			try
			{
				using (Bitmap source = new Bitmap(file))
				using (Bitmap frame = new Bitmap(WIDTH, HEIGHT, PixelFormat.Format24bppRgb))
				{
					using (Graphics g = Graphics.FromImage(frame))
						g.DrawImage(source, 0, 0, WIDTH, HEIGHT);
					BitmapData data = frame.LockBits(new Rectangle(0, 0, WIDTH, HEIGHT), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
					byte[] bytes = new byte[WIDTH * HEIGHT * 3];
					for (int y = 0; y < HEIGHT; y++)
						Marshal.Copy(data.Scan0 + y * data.Stride, bytes, (HEIGHT - 1 - y) * WIDTH * 3, WIDTH * 3);
					frame.UnlockBits(data);
					return bytes;
				}
			}
			catch (Exception)
			{
				return null;   // not a readable picture: no frame this time
			}
		}
	}
}

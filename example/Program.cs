// Example of the library calls that nothing in the suite calls:
// WTS.TerminalService.GetActiveSessionId, EventHandle.SMFEventLog and
// Win32API.Win32.GetWindowProcessID. It prints what each returns for the input on its command line.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Example
{
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 4)
			{
				Console.WriteLine("Usage: Example.exe <picture> <eventStatus> <verificationStatus> <outFile.bmp> [hwnd]");
				return 1;
			}
			Console.WriteLine("TerminalService.GetActiveSessionId() = {0}", WTS.TerminalService.GetActiveSessionId());

			// The picture as the camera gives frames: 320x240, 24-bit BGR, bottom-up.
			byte[] image = new byte[320 * 240 * 3];
			using (Bitmap source = new Bitmap(args[0]))
			using (Bitmap frame = new Bitmap(320, 240, PixelFormat.Format24bppRgb))
			{
				using (Graphics g = Graphics.FromImage(frame))
					g.DrawImage(source, 0, 0, 320, 240);
				BitmapData data = frame.LockBits(new Rectangle(0, 0, 320, 240), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				for (int y = 0; y < 240; y++)
					Marshal.Copy(data.Scan0 + y * data.Stride, image, (239 - y) * 960, 960);
				frame.UnlockBits(data);
			}
			int status = int.Parse(args[1]);
			Console.WriteLine("SMFEventLog.SaveEventLogToDatabase({0}, \"{1}\", picture, 320, 240, true) = {2}",
				status, args[2], EventHandle.SMFEventLog.SaveEventLogToDatabase(status, args[2], image, 320, 240, true));
			Console.WriteLine("SMFEventLog.SaveImageToDirFile(\"{0}\", picture, 320, 240, \"{1}\") = {2}",
				args[3], Environment.UserName, EventHandle.SMFEventLog.SaveImageToDirFile(args[3], image, 320, 240, Environment.UserName));

			// Without a window handle the example asks about a window of its own.
			Form form = null;
			int hwnd;
			if (args.Length > 4)
			{
				hwnd = Convert.ToInt32(args[4], args[4].StartsWith("0x") ? 16 : 10);
			}
			else
			{
				form = new Form();
				hwnd = form.Handle.ToInt32();
			}
			Console.WriteLine("Win32.GetWindowProcessID({0}) = {1} (this process: {2})",
				hwnd, Win32API.Win32.GetWindowProcessID(hwnd), System.Diagnostics.Process.GetCurrentProcess().Id);
			if (form != null)
				form.Dispose();
			return 0;
		}
	}
}

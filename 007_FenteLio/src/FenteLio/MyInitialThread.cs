using System.Threading;

namespace FenteLio
{
	/// <summary>
	/// Sets the camera up on its own thread; m_Initial turns true once the camera gives its first
	/// frame, and Page1Logon enables Next only then.
	/// </summary>
	public class MyInitialThread
	{
		public static bool m_Initial = false;

		public MyInitialThread()
		{
			Thread thread = new Thread(new ThreadStart(Run));
			thread.IsBackground = true;
			thread.Start();
		}

		private void Run()
		{
			long size = 0;
			SMFImage.Image.SetPreviewWindow(0);
			for (SMFImage.Image.GetSize(out size); size == 0; SMFImage.Image.GetSize(out size))
				Thread.Sleep(500);
			m_Initial = true;
		}
	}
}

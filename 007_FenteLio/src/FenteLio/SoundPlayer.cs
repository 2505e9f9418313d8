using System;
using System.Runtime.InteropServices;

namespace FenteLio
{
	/// <summary>
	/// winmm's PlaySound; the pages play the camera shutter with it.
	/// </summary>
	public class SoundPlayer
	{
		[Flags]
		public enum PlaySoundFlags
		{
			SND_ASYNC = 0x0001
		}

		[DllImport("winmm.dll")]
		public static extern bool PlaySound(string pszSound, IntPtr hmod, PlaySoundFlags fdwSound);
	}
}

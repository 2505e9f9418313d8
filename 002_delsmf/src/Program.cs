namespace delsmf
{
    class Program
    {
        /// <summary>
        /// Stops at the first failure: an exception from any Delete is unhandled, so later steps,
        /// including the whole second folder, are skipped.
        /// </summary>
        static void Main(string[] args)
        {
			if(System.IO.File.Exists(@"C:\Program Files\CalteMex\Entrance Guard\SMFCMH.dll"))
            {
				System.IO.File.Delete(@"C:\Program Files\CalteMex\Entrance Guard\SMFCMH.dll");
            }
			if (System.IO.File.Exists(@"C:\Program Files\CalteMex\Entrance Guard\SMFExt.dll"))
			{
				System.IO.File.Delete(@"C:\Program Files\CalteMex\Entrance Guard\SMFExt.dll");
			}
			if (System.IO.File.Exists(@"C:\Program Files\CalteMex\Entrance Guard\SMFGina.dll"))
			{
				System.IO.File.Delete(@"C:\Program Files\CalteMex\Entrance Guard\SMFGina.dll");
			}
			// The recursive delete would also remove the three files; deleting them first only
			// makes a locked file fail before the folder.
			if (System.IO.Directory.Exists(@"C:\Program Files\CalteMex\Entrance Guard"))
			{
				System.IO.Directory.Delete(@"C:\Program Files\CalteMex\Entrance Guard",true);
			}
			
			//x64
			if (System.IO.File.Exists(@"C:\Program Files (x86)\CalteMex\Entrance Guard\SMFCMH.dll"))
			{
				System.IO.File.Delete(@"C:\Program Files (x86)\CalteMex\Entrance Guard\SMFCMH.dll");
			}
			if (System.IO.File.Exists(@"C:\Program Files (x86)\CalteMex\Entrance Guard\SMFExt.dll"))
			{
				System.IO.File.Delete(@"C:\Program Files (x86)\CalteMex\Entrance Guard\SMFExt.dll");
			}
			if (System.IO.File.Exists(@"C:\Program Files (x86)\CalteMex\Entrance Guard\SMFGina.dll"))
			{
				System.IO.File.Delete(@"C:\Program Files (x86)\CalteMex\Entrance Guard\SMFGina.dll");
			}
			// The same steps are repeated for the 32-bit program folder, and each folder is
			// handled only if it exists.
			if (System.IO.Directory.Exists(@"C:\Program Files (x86)\CalteMex\Entrance Guard"))
			{
				System.IO.Directory.Delete(@"C:\Program Files (x86)\CalteMex\Entrance Guard",true);
			}
        }
    }
}

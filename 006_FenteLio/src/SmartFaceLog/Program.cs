/*
 * Starts the Windows Forms application: turns on visual styles and the default text rendering,
 * then runs EventLogForm as the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace SmartFaceLog
{
    static class Program
    {
        /// <summary>
        /// 해당 응용 프로그램의 주 진입점입니다.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new EventLogForm());
        }
    }
}

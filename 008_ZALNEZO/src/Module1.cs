using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using ADODB;

/// <summary>
/// Native window handle (HWND), used only through pointers.
/// </summary>
public struct WindowHandle
{
}

/// <summary>
/// Native device context handle (HDC), used only through pointers.
/// </summary>
public struct HDC__
{
}

/// <summary>
/// The tray program's global state and its Win32 calls.
/// </summary>
public static unsafe class Module1
{
    public static WindowHandle* g_hTray;                    //the tray window: 6582 after log on/off
    public static nint g_hControlCenter;
    public static uint g_ControlCenterCount;
    public static WindowHandle* g_hAccountManagement;
    public static int g_bMenuLocked;
    public static int g_bCurrentUserExistAccount;
    public static int g_IsExit;

    [DllImport("user32.dll", EntryPoint = "PostMessageW")]
    static extern int NativePostMessageW(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll", EntryPoint = "SendMessageW")]
    static extern IntPtr NativeSendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    static extern int SetForegroundWindow(WindowHandle* hWnd);

    [DllImport("user32.dll")]
    public static extern int IsWindow(IntPtr hWnd);

    [DllImport("wtsapi32.dll")]
    public static extern int WTSRegisterSessionNotification(WindowHandle* hWnd, uint dwFlags);

    [DllImport("wtsapi32.dll")]
    public static extern int WTSUnRegisterSessionNotification(WindowHandle* hWnd);

    /// <summary>
    /// A window of this program gets the message through its WndProc, after the caller returns;
    /// any other window through user32.
    /// </summary>
    public static int PostMessageW(WindowHandle* hWnd, uint msg, uint wParam, int lParam)
    {
        Control control = Control.FromHandle((IntPtr)hWnd);
        if (control == null)
            return NativePostMessageW((IntPtr)hWnd, msg, (IntPtr)wParam, (IntPtr)lParam);

        Message message = Message.Create((IntPtr)hWnd, (int)msg, (IntPtr)wParam, (IntPtr)lParam);
        control.BeginInvoke((MethodInvoker)delegate { control.WindowTarget.OnMessage(ref message); });
        return 1;
    }

    /// <summary>
    /// As PostMessageW, but a window of this program has handled the message when this returns.
    /// </summary>
    public static int SendMessage(WindowHandle* hWnd, uint msg, uint wParam, int lParam)
    {
        Control control = Control.FromHandle((IntPtr)hWnd);
        if (control == null)
            return (int)NativeSendMessage((IntPtr)hWnd, msg, (IntPtr)wParam, (IntPtr)lParam);

        Message message = Message.Create((IntPtr)hWnd, (int)msg, (IntPtr)wParam, (IntPtr)lParam);
        control.Invoke((MethodInvoker)delegate { control.WindowTarget.OnMessage(ref message); });
        return (int)message.Result;
    }

    /// <summary>
    /// The background window goes forward first, so the form stays above its skin.
    /// </summary>
    public static void MySetForegroundWindow(WindowHandle* hForm, WindowHandle* hBackground)
    {
        SetForegroundWindow(hBackground);
        SetForegroundWindow(hForm);
    }

    /// <summary>
    /// Starts the password wizard, the product's program in the install folder; null, after
    /// saying why, when it can't.
    /// </summary>
    public static Process StartPasswordWizard()
    {
        try
        {
            return Process.Start(Path.Combine(Util.AppDirectory.Get(), "PasswordWizard.exe"));
        }
        catch (Exception e)
        {
            MessageBox.Show("Password Wizard: " + e.Message);
            return null;
        }
    }

    public static bool IsUserAdminGroup()
    {
        return CheckUserInAdminGroup.Checker.CheckUserInAdminGroup();
    }

    /// <summary>
    /// This user's name as the enrolment wizard stores it: without the domain, lower-case.
    /// </summary>
    public static string CurrentUserName()
    {
        string name = WindowsIdentity.GetCurrent().Name;
        return name.Substring(name.IndexOf('\\') + 1).ToLower();
    }

    /// <summary>
    /// The UserIdentity of this user's account, "" when there is none; g_bCurrentUserExistAccount
    /// follows it.
    /// </summary>
    public static string GetCurrentUserIdentity()
    {
        Recordset rs;
        string identity = "";

        if (DBCommonTools.DBCommon.GetRecordsetOfSQL(out rs, "SELECT UserIdentity FROM SmartFaceAccounts WHERE UserName = ?", CurrentUserName()) && !rs.EOF)
            identity = rs.Fields["UserIdentity"].Value.ToString();
        g_bCurrentUserExistAccount = identity != "" ? 1 : 0;
        return identity;
    }

    /// <summary>
    /// 1 when this user's face logon is enabled, else 0 (also without an account).
    /// </summary>
    public static int IsCurrentUserStarted()
    {
        Recordset rs;

        if (DBCommonTools.DBCommon.GetRecordsetOfSQL(out rs, "SELECT Started FROM SmartFaceAccounts WHERE UserName = ?", CurrentUserName()) && !rs.EOF)
            return Convert.ToInt32(rs.Fields["Started"].Value);
        return 0;
    }

    public static bool SetCurrentUserStarted(int started)
    {
        return DBCommonTools.DBCommon.ExecuteSQL("UPDATE SmartFaceAccounts SET Started = ? WHERE UserName = ?", started.ToString(), CurrentUserName());
    }

    /// <summary>
    /// Runs the enrolment wizard for the current user, modally; the menus then follow his account.
    /// </summary>
    public static void RunTrainingWizard()
    {
        using (FenteLio.TrainingWizard wizard = new FenteLio.TrainingWizard())
            wizard.ShowDialog();
        FollowCurrentUserAccount();
    }

    /// <summary>
    /// Deletes the current user's account and his enrolled feature, and renews the service's order
    /// list; the menus then follow.
    /// </summary>
    public static void DeleteCurrentUserAccount()
    {
        string identity = GetCurrentUserIdentity();

        if (identity != ""
            && DBCommonTools.DBCommon.ExecuteSQL("DELETE FROM SmartFaceAccounts WHERE UserIdentity = ?", identity)
            && DBCommonTools.DBCommon.ExecuteCommand("<<CHECK_SERVICE_GROUP_ORDER_LIST>>"))
        {
            DorreTec.FaceEngine.SetUserIdentity(identity);
            DorreTec.FaceEngine.RemoveCurrentFeature();
            DorreTec.FaceEngine.SaveCurrentFeatureToDB();
        }
        FollowCurrentUserAccount();
    }

    /// <summary>
    /// g_bCurrentUserExistAccount is read again; an open control center logs on or off with it,
    /// else the tray's right menu follows it (6582).
    /// </summary>
    static void FollowCurrentUserAccount()
    {
        string identity = GetCurrentUserIdentity();
        ZALNEZO.ControlCenter center = (ZALNEZO.ControlCenter)Control.FromHandle((IntPtr)g_hControlCenter);

        if (center == null)
            PostMessageW(g_hTray, 6582u, 0u, 0);
        else if (identity == "")
            center.LogOff();
        else
            center.LogOn();
    }
}

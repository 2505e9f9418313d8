using System;
using System.Drawing;
using System.Windows.Forms;

namespace CLRTransparent
{
    public partial class PerPixelAlpha : System.Windows.Forms.Form
    {
        private const uint  WM_CLOSE = 0x0010;

        private System.ComponentModel.Container components = null;

        private bool        m_bDragFullSetting;                             //for support vista drag mode
        private bool        m_bIsVerifyingWindowPos;                        //for minmax window, minmax button, titlebar block in Vista

        private bool        m_bSetBackBitmap;

        public Bitmap       m_Bitmap;                                       //store current form's picture
        public int          m_ImageWidth;                                   //current width of back image which size has no chang with dpi
        public int          m_ImageHeight;                                  //current height of back image which size has no chang with dpi

        private IntPtr      m_hForegroundForm;

        /// <summary>
        /// The skin window behind the form foreground, showing itemName of the resource set
        /// "ZALNEZO." + fileName; closing it closes the form.
        /// </summary>
        public PerPixelAlpha(IntPtr foreground, string fileName, string itemName)
        {
            System.Resources.ResourceManager   resources = null;

            InitializeComponent();
            m_hForegroundForm = foreground;

            resources = new System.Resources.ResourceManager("ZALNEZO." + fileName, GetType().Assembly);
            m_Bitmap = (Bitmap)resources.GetObject(itemName);
            m_ImageWidth = m_Bitmap.Width;
            m_ImageHeight = m_Bitmap.Height;
            SetBitmap(GetDPITransformImage(m_Bitmap));
            Show();
        }

        void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PerPixelAlpha
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(284, 244);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PerPixelAlpha";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.PerPixelAlpha_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PerPixelAlpha_FormClosing);
            this.ResumeLayout(false);
        }

        //
        // CreatParams()
        //
        //create form parameters, the function must be overrided
        //
        // return :description of form creat parameters
        //
        protected override CreateParams CreateParams
        {
            get
            {
                // Built from an empty CreateParams rather than base.CreateParams, so no default
                // window style bits are kept. WS_EX_LAYERED is what lets the content be supplied
                // as a per-pixel-alpha bitmap instead of being painted.
                CreateParams   _CreateParams = null;

                _CreateParams = new CreateParams();
                _CreateParams.ExStyle |= 0x00080000;    // WS_EX_LAYERED               
                _CreateParams.Caption = Text;           // Mono titles every window it creates

                return _CreateParams;
            }
        }

        /// <summary>
        /// At 96 DPI the same image instance is returned; otherwise a new bitmap is returned. Its
        /// size comes from m_ImageWidth and m_ImageHeight rather than from the image, so those
        /// fields must be set first.
        /// </summary>
        public Bitmap GetDPITransformImage(Bitmap image)
        {
            float      fRelitive;
            Bitmap     transformBitMap;
            Graphics   graph, graphnew;

            graph = graphnew = null;
            transformBitMap = null;
            //we need to transformate the image

            graph = Graphics.FromHwnd(this.Handle);
            if (graph.DpiX != 96)
            {
                // Example: at 144 DPI the ratio is 1.5, so a 200x100 image becomes 318x148
                // (200*1.5*1.06, and 100*1.5*0.99 truncated).
                fRelitive = (float)(graph.DpiX / 96d);
                transformBitMap = new Bitmap((int)((float)m_ImageWidth * fRelitive * 1.06), (int)((float)m_ImageHeight * fRelitive * 0.99));   //we should zoom image with 6% more, and heighr 1% loss

                graphnew = Graphics.FromImage(transformBitMap);
                graphnew.DrawImage(image, 0, 0, (float)((float)m_ImageWidth * fRelitive * 1.06), (float)((float)m_ImageHeight * fRelitive * 0.99));
                graphnew.Dispose();
                graph.Dispose();

                return transformBitMap;
            }
            else
            {
                graph.Dispose();
                return image;
            }
        }

        public void SetBitmap(Bitmap bitmap)
        {
            SetBitmap(bitmap, 255);
        }

        /// <summary>
        /// Layered windows are the host's: here the bitmap is the window's plain background, at
        /// its size, and opacity the window's.
        /// </summary>
        public void SetBitmap(Bitmap bitmap, byte opacity)
        {
            ClientSize = bitmap.Size;
            BackgroundImage = bitmap;
            Opacity = opacity / 255d;
        }

        /// <summary>
        /// The form stays in front of its skin, as an owned window does on Windows.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            Control   foreground = Control.FromHandle(m_hForegroundForm);

            base.OnVisibleChanged(e);
            if (Visible && foreground != null)
            {
                BeginInvoke((MethodInvoker)foreground.BringToFront);     // once this window is up
            }
        }

        /// <summary>
        /// These helpers pass IntPtr handles to the native Module1 calls; IntPtr.Zero becomes a
        /// null pointer.
        /// </summary>
        private unsafe WindowHandle* IntPtrToHWND(IntPtr value)
        {
            if (value != IntPtr.Zero)
            {
                WindowHandle*   result = (WindowHandle*)value.ToPointer();
                return result;
            }
            return (WindowHandle*)(0);
        }
        private unsafe void* IntPtrToHGDIOBJ(IntPtr value)
        {
            if (value != IntPtr.Zero)
            {
                void*   result = value.ToPointer();
                return result;
            }
            return (void*)(0);

        }
        private unsafe HDC__* IntPtrToHDC(IntPtr value)
        {
            if (value != IntPtr.Zero)
            {
                HDC__*   result = (HDC__*)value.ToPointer();
                return result;
            }
            return (HDC__*)(0);
        }

        protected unsafe void PerPixelAlpha_Load(object sender, System.EventArgs e)
        {
            IntPtr   handle = Handle;
            // Flag 0 is NOTIFY_FOR_THIS_SESSION, so only changes of the current session arrive as
            // WM_WTSSESSION_CHANGE.
            Module1.WTSRegisterSessionNotification(IntPtrToHWND(handle), 0u);
        }

        protected unsafe void PerPixelAlpha_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            IntPtr   handle = Handle;

            // Must pair with the registration in Load and run while the handle is still valid.
            Module1.WTSUnRegisterSessionNotification(IntPtrToHWND(handle));
            // SendMessage is synchronous, so the window in m_hForegroundForm handles WM_CLOSE
            // before this form finishes closing.
            Module1.SendMessage(IntPtrToHWND(m_hForegroundForm), WM_CLOSE, 0u, 0);

        }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}

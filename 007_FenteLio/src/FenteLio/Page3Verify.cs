/*
 * Runs the face-verification page of the training wizard. It polls camera frames on Windows Forms
 * timers, runs face detection on each frame, draws it on the after-preview panel with a yellow
 * guide frame and a green or red face box, and shows a position prompt. After activation the
 * pre-capture timer polls frames. Once the six-second counter has elapsed and a face is
 * acceptable, it starts a capture run. The capture timer collects five frames and then calls
 * FaceVerification: success moves the wizard on, failure shows the Verify button. Each tick
 * handler stops its own timer first and restarts it only if polling should go on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using EventLogFile;

namespace FenteLio
{
    public class Page3Verify : SMWizard.SmWizardPage
    {
        private const double FACE_DETECTION_PARAM = 1.5,
            FACE_RECOGNITION_THRESHOLD = 1.5;
        /// <summary>
        /// Frames taken per verification run; the status bar's PositionMax of 5 matches it, so the
        /// bar fills at the end of a run.
        /// </summary>
        private const int TOTAL_CAPTURE_FRAMES = 5;
        /// <summary>
        /// Passed with TOTAL_VERIFY_TIMES to the StatistHistory created on each activation.
        /// </summary>
        private const double SUCCESS_RATE = 0.5;
        private const int TOTAL_VERIFY_TIMES = 2;
        /// <summary>
        /// Counts frames in the current run; BeginVerifyAction resets it to zero.
        /// </summary>
        private int m_GetFrameCount;
        /// <summary>
        /// True on activation and cleared once a capture run finishes, so after the first run only
        /// the Verify button can start another.
        /// </summary>
        private bool m_bAutoStartMode = true;
        private int m_ValidFrameCount;
        private int m_HadVerifyTimes;
        /// <summary>
        /// Frames taken in the current run; the capture tick stops at TOTAL_CAPTURE_FRAMES and then
        /// verifies.
        /// </summary>
        private int m_PicCount;
        /// <summary>
        /// Gates all drawing and the position check in both tick handlers; when false,
        /// bInLimitation stays false and auto-start never fires.
        /// </summary>
        private bool m_ShowFaceRect = true;
        private FaceLocationChecker m_FaceLocationChecker;
        /// <summary>
        /// When set, ticks still draw but stop updating the position prompt images.
        /// </summary>
        private bool m_FinishCapture;
        /// <summary>
        /// Set when the pre-capture tick starts a run so it cannot start a second one; cleared on
        /// activation and after a failed verification.
        /// </summary>
        private bool m_InVerifyProcess;
        /// <summary>
        /// Set by the counter timer six seconds after activation; auto-start waits for it.
        /// </summary>
        private bool m_bCounterTimerElapsed;

        /// <summary>
        /// Every detection result from both tick handlers is recorded here; it is rebuilt on each
        /// activation.
        /// </summary>
        StatistHistory m_HistoryObject;

        Framework.Controls.XpProgressBar m_StatusBar;
        /// <summary>
        /// No Interval is set, so it ticks at the Windows Forms default of 100 ms, on the UI
        /// thread.
        /// </summary>
        System.Windows.Forms.Timer m_PreCaptureTimer;
        /// <summary>
        /// Also left at the default 100 ms interval; it and m_PreCaptureTimer are never meant to
        /// run together.
        /// </summary>
        private System.Windows.Forms.Timer m_CaptureTimer;
        private System.Windows.Forms.Label m_Label1;
        private System.Windows.Forms.Label m_Label2;
        private System.Windows.Forms.Button m_UpdateThresholdButton;
        private System.Windows.Forms.Button m_GetThresholdButton;
        private System.Windows.Forms.Button m_VerifyButton;
        private System.Windows.Forms.TextBox m_ThresholdText;
        /// <summary>
        /// The camera preview is bound to this panel's handle, and the panel is then shrunk to zero
        /// size; the drawn frames appear on m_PanelPreviewAfter at the same location.
        /// </summary>
        private System.Windows.Forms.Panel m_PanelPreviewBefore;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ImageList m_FaceStatus;
        private System.Windows.Forms.Label m_FacePic;
        private System.Windows.Forms.ImageList m_FaceStatusText;
        private System.Windows.Forms.Label m_FixedFrame;
        private System.Windows.Forms.Label m_PromptText;
        private System.Windows.Forms.Timer m_PictureHideTimer;
        private System.Windows.Forms.PictureBox m_Counter;
        private System.Windows.Forms.Panel m_PanelPreviewAfter;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer m_Components;
        private System.Windows.Forms.Timer m_CounterTimer;

        /// <summary>
        /// Container that owns the timers and image lists created in InitializeComponent; Dispose
        /// releases them through it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public Page3Verify()
        {
            // This call is required by the Windows.Forms Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Both frame timers are stopped before the container is disposed, so no tick reads the
            // camera while the page is torn down.
            if (disposing)
            {
                m_CaptureTimer.Stop();
                m_PreCaptureTimer.Stop();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page3Verify));
            this.m_PanelPreviewBefore = new System.Windows.Forms.Panel();
            this.m_CaptureTimer = new System.Windows.Forms.Timer(this.components);
            this.m_Label2 = new System.Windows.Forms.Label();
            this.m_VerifyButton = new System.Windows.Forms.Button();
            this.m_Label1 = new System.Windows.Forms.Label();
            this.m_UpdateThresholdButton = new System.Windows.Forms.Button();
            this.m_ThresholdText = new System.Windows.Forms.TextBox();
            this.m_GetThresholdButton = new System.Windows.Forms.Button();
            this.m_StatusBar = new Framework.Controls.XpProgressBar();
            this.m_PanelPreviewAfter = new System.Windows.Forms.Panel();
            this.m_PreCaptureTimer = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_FaceStatus = new System.Windows.Forms.ImageList(this.components);
            this.m_FacePic = new System.Windows.Forms.Label();
            this.m_FaceStatusText = new System.Windows.Forms.ImageList(this.components);
            this.m_FixedFrame = new System.Windows.Forms.Label();
            this.m_PromptText = new System.Windows.Forms.Label();
            this.m_PictureHideTimer = new System.Windows.Forms.Timer(this.components);
            this.m_Counter = new System.Windows.Forms.PictureBox();
            this.m_CounterTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Counter)).BeginInit();
            this.SuspendLayout();
            // 
            // m_PanelPreviewBefore
            // 
            this.m_PanelPreviewBefore.Location = new System.Drawing.Point(359, 120);
            this.m_PanelPreviewBefore.Name = "m_PanelPreviewBefore";
            this.m_PanelPreviewBefore.Size = new System.Drawing.Size(152, 160);
            this.m_PanelPreviewBefore.TabIndex = 4;
            // 
            // m_CaptureTimer
            // 
            this.m_CaptureTimer.Tick += new System.EventHandler(this.CaptureTimer_Tick);
            // 
            // m_Label2
            // 
            this.m_Label2.Font = new System.Drawing.Font("Arial Black", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label2.Location = new System.Drawing.Point(132, 76);
            this.m_Label2.Name = "m_Label2";
            this.m_Label2.Size = new System.Drawing.Size(311, 24);
            this.m_Label2.TabIndex = 6;
            this.m_Label2.Tag = "";
            this.m_Label2.Text = "Capture and Verify";
            // 
            // m_VerifyButton
            // 
            this.m_VerifyButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_VerifyButton.Location = new System.Drawing.Point(283, 254);
            this.m_VerifyButton.Name = "m_VerifyButton";
            this.m_VerifyButton.Size = new System.Drawing.Size(66, 23);
            this.m_VerifyButton.TabIndex = 7;
            this.m_VerifyButton.Text = "Verify";
            this.m_VerifyButton.Visible = false;
            this.m_VerifyButton.Click += new System.EventHandler(this.BtnVerify_Click);
            // 
            // m_Label1
            // 
            this.m_Label1.AutoSize = true;
            this.m_Label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label1.Location = new System.Drawing.Point(16, 126);
            this.m_Label1.Name = "m_Label1";
            this.m_Label1.Size = new System.Drawing.Size(319, 75);
            this.m_Label1.TabIndex = 8;
            this.m_Label1.Text = "Similarly, please turn your face towards the camera.\nPress [Verify] and avoid way" +
                "ing.\nThis can guarantee to capture better images.\nAnd you have to pass three time" +
                "s and complete the verify \nprocess.";
            // 
            // m_UpdateThresholdButton
            // 
            this.m_UpdateThresholdButton.Enabled = false;
            this.m_UpdateThresholdButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_UpdateThresholdButton.Location = new System.Drawing.Point(283, 225);
            this.m_UpdateThresholdButton.Name = "m_UpdateThresholdButton";
            this.m_UpdateThresholdButton.Size = new System.Drawing.Size(66, 23);
            this.m_UpdateThresholdButton.TabIndex = 9;
            this.m_UpdateThresholdButton.Text = "Set";
            this.m_UpdateThresholdButton.UseVisualStyleBackColor = true;
            this.m_UpdateThresholdButton.Visible = false;
            this.m_UpdateThresholdButton.Click += new System.EventHandler(this.BtnUpdateThreshold_Click);
            // 
            // m_ThresholdText
            // 
            this.m_ThresholdText.Enabled = false;
            this.m_ThresholdText.Location = new System.Drawing.Point(283, 286);
            this.m_ThresholdText.Name = "m_ThresholdText";
            this.m_ThresholdText.Size = new System.Drawing.Size(66, 20);
            this.m_ThresholdText.TabIndex = 10;
            this.m_ThresholdText.Visible = false;
            // 
            // m_GetThresholdButton
            // 
            this.m_GetThresholdButton.Enabled = false;
            this.m_GetThresholdButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GetThresholdButton.Location = new System.Drawing.Point(283, 196);
            this.m_GetThresholdButton.Name = "m_GetThresholdButton";
            this.m_GetThresholdButton.Size = new System.Drawing.Size(65, 23);
            this.m_GetThresholdButton.TabIndex = 11;
            this.m_GetThresholdButton.Text = "Get";
            this.m_GetThresholdButton.UseVisualStyleBackColor = true;
            this.m_GetThresholdButton.Visible = false;
            this.m_GetThresholdButton.Click += new System.EventHandler(this.BtnGetThreshold_Click);
            // 
            // m_StatusBar
            // 
            this.m_StatusBar.ColorBackGround = System.Drawing.Color.White;
            this.m_StatusBar.ColorBarBorder = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(240)))), ((int)(((byte)(170)))));
            this.m_StatusBar.ColorBarCenter = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(150)))), ((int)(((byte)(10)))));
            this.m_StatusBar.ColorText = System.Drawing.Color.Gainsboro;
            this.m_StatusBar.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_StatusBar.Location = new System.Drawing.Point(359, 286);
            this.m_StatusBar.Name = "m_StatusBar";
            this.m_StatusBar.Position = 0;
            this.m_StatusBar.PositionMax = 5;
            this.m_StatusBar.PositionMin = 0;
            this.m_StatusBar.Size = new System.Drawing.Size(153, 20);
            this.m_StatusBar.SteepDistance = ((byte)(0));
            this.m_StatusBar.SteepWidth = ((byte)(3));
            this.m_StatusBar.TabIndex = 12;
            // 
            // m_PanelPreviewAfter
            // 
            this.m_PanelPreviewAfter.Location = new System.Drawing.Point(359, 120);
            this.m_PanelPreviewAfter.Name = "m_PanelPreviewAfter";
            this.m_PanelPreviewAfter.Size = new System.Drawing.Size(152, 160);
            this.m_PanelPreviewAfter.TabIndex = 13;
            // 
            // m_PreCaptureTimer
            // 
            this.m_PreCaptureTimer.Tick += new System.EventHandler(this.PreCaptureTimer_Tick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(129, 99);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(393, 15);
            this.pictureBox1.TabIndex = 15;
            this.pictureBox1.TabStop = false;
            // 
            // m_FaceStatus
            // 
            this.m_FaceStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_FaceStatus.ImageStream")));
            this.m_FaceStatus.TransparentColor = System.Drawing.Color.Transparent;
            this.m_FaceStatus.Images.SetKeyName(0, "window_041_pic_cannotfindface.bmp");
            this.m_FaceStatus.Images.SetKeyName(1, "window_041_pic_closetocam.bmp");
            this.m_FaceStatus.Images.SetKeyName(2, "window_041_pic_centerofframe.bmp");
            this.m_FaceStatus.Images.SetKeyName(3, "window_041_pic_locationok.bmp");
            // 
            // m_FacePic
            // 
            this.m_FacePic.ImageIndex = 0;
            this.m_FacePic.ImageList = this.m_FaceStatus;
            this.m_FacePic.Location = new System.Drawing.Point(198, 214);
            this.m_FacePic.Name = "m_FacePic";
            this.m_FacePic.Size = new System.Drawing.Size(70, 70);
            this.m_FacePic.TabIndex = 16;
            // 
            // m_FaceStatusText
            // 
            this.m_FaceStatusText.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_FaceStatusText.ImageStream")));
            this.m_FaceStatusText.TransparentColor = System.Drawing.Color.Transparent;
            this.m_FaceStatusText.Images.SetKeyName(0, "window_041_gif_cannotdetect.gif");
            this.m_FaceStatusText.Images.SetKeyName(1, "window_041_gif_faraway.gif");
            this.m_FaceStatusText.Images.SetKeyName(2, "window_041_gif_tocenter.gif");
            this.m_FaceStatusText.Images.SetKeyName(3, "window_041_gif_readycapturi.gif");
            this.m_FaceStatusText.Images.SetKeyName(4, "window_041_gif_cnotecteye.gif");
            // 
            // m_FixedFrame
            // 
            this.m_FixedFrame.BackColor = System.Drawing.Color.Transparent;
            this.m_FixedFrame.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_FixedFrame.Font = new System.Drawing.Font("Arial", 9F);
            this.m_FixedFrame.Location = new System.Drawing.Point(20, 214);
            this.m_FixedFrame.Name = "m_FixedFrame";
            this.m_FixedFrame.Size = new System.Drawing.Size(160, 70);
            this.m_FixedFrame.TabIndex = 19;
            this.m_FixedFrame.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_PromptText
            // 
            this.m_PromptText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PromptText.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_PromptText.ImageIndex = 0;
            this.m_PromptText.ImageList = this.m_FaceStatusText;
            this.m_PromptText.Location = new System.Drawing.Point(20, 214);
            this.m_PromptText.Name = "m_PromptText";
            this.m_PromptText.Size = new System.Drawing.Size(160, 70);
            this.m_PromptText.TabIndex = 20;
            this.m_PromptText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_PictureHideTimer
            // 
            this.m_PictureHideTimer.Enabled = true;
            this.m_PictureHideTimer.Interval = 250;
            this.m_PictureHideTimer.Tick += new System.EventHandler(this.m_PictureHideTimer_Tick);
            // 
            // m_Counter
            // 
            this.m_Counter.Image = ((System.Drawing.Image)(resources.GetObject("m_Counter.Image")));
            this.m_Counter.Location = new System.Drawing.Point(292, 230);
            this.m_Counter.Name = "m_Counter";
            this.m_Counter.Size = new System.Drawing.Size(45, 45);
            this.m_Counter.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_Counter.TabIndex = 21;
            this.m_Counter.TabStop = false;
            // 
            // m_CounterTimer
            // 
            this.m_CounterTimer.Interval = 6000;
            this.m_CounterTimer.Tick += new System.EventHandler(this.m_CounterTimer_Tick);
            // 
            // Page3Verify
            // 
            this.Controls.Add(this.m_Counter);
            this.Controls.Add(this.m_PromptText);
            this.Controls.Add(this.m_FixedFrame);
            this.Controls.Add(this.m_FacePic);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_PanelPreviewBefore);
            this.Controls.Add(this.m_PanelPreviewAfter);
            this.Controls.Add(this.m_StatusBar);
            this.Controls.Add(this.m_GetThresholdButton);
            this.Controls.Add(this.m_ThresholdText);
            this.Controls.Add(this.m_UpdateThresholdButton);
            this.Controls.Add(this.m_Label1);
            this.Controls.Add(this.m_VerifyButton);
            this.Controls.Add(this.m_Label2);
            this.Name = "Page3Verify";
            this.Size = new System.Drawing.Size(532, 319);
            this.Load += new System.EventHandler(this.Page3Verify_Load);
            this.Leave += new System.EventHandler(this.Page3Verify_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Counter)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion 

        /// <summary>
        /// Casts Parent directly: null when the page has no parent, an InvalidCastException when
        /// the parent is another type.
        /// </summary>
        protected TrainingWizard SmForm
        {
            get
            {
                return (TrainingWizard)Parent;
            }
        }

        /// <summary>
        /// Stops only the two frame-polling timers; the counter and blink timers keep their state.
        /// </summary>
        public void StopAllTimers()
        {
            m_PreCaptureTimer.Stop();
            m_CaptureTimer.Stop();
        }
        protected override bool OnSetActive()
        {
            // Paired with RemoveCurrentFeature in OnBack; this runs again each time the page is
            // entered.
            DorreTec.FaceEngine.LoadCurrentFeature();
          
            // Restarts the six-second wait on every activation, so auto-start never fires right
            // after the page appears.
            m_bCounterTimerElapsed = false;
            m_CounterTimer.Enabled = true;
            m_Counter.Visible = true;
            // The counter image is loaded from Page2Train's resources, not this page's.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page2Train));
            m_Counter.Image = ((Image)(resources.GetObject("m_Counter.Image")));
            
            
            Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\SmartFace");
            
            
            // Verify stays hidden while auto-start is possible; only a failed run shows it.
            m_VerifyButton.Enabled = false;
            m_VerifyButton.Visible = false;
            m_bAutoStartMode = true;
            m_InVerifyProcess = false;
            this.m_StatusBar.Position = 0;
            // Only Back is offered during verification; Next is enabled only after
            // FaceVerification succeeds.
            SmWizard.SetWizardButtons(SMWizard.WizardButton.wbBack);
            SMFImage.Image.SetPreviewPos(0, 0, m_PanelPreviewBefore.Width, m_PanelPreviewBefore.Height);
            SMFImage.Image.SetPreviewWindow(((int)m_PanelPreviewBefore.Handle));
            
            // A fresh checker and history on every activation, so results from an earlier visit do
            // not carry over.
            m_FaceLocationChecker = new FaceLocationChecker();
            m_HistoryObject = new StatistHistory(TOTAL_VERIFY_TIMES, SUCCESS_RATE, true);
            
            m_PanelPreviewBefore.Width = m_PanelPreviewBefore.Height = 0; // to hide preview display before real execution of this function
            m_PreCaptureTimer.Start();
            return true;
        }
        /// <summary>
        /// Builds a top-down 24-bit bitmap from a raw BGR frame. str must hold at least
        /// width*height*3 bytes, and width*3 must be a multiple of four for the GDI+ Bitmap
        /// constructor. Callers dispose the result.
        /// </summary>
        public Bitmap GetBitmapObj(byte[] str, int width, int height)
        {
            GCHandle hObject;
            IntPtr ptrBuffer;

            // Pinned so the address stays valid while the Bitmap wraps it and Clone copies the
            // pixels.
            hObject = GCHandle.Alloc(str, GCHandleType.Pinned);
            ptrBuffer = hObject.AddrOfPinnedObject();

            int stride;
            stride = width * 3;

            // The frame buffer is stored bottom-up: its rows are copied top-down into the bitmap,
            // which is then flipped. For 320x240 the stride is 960 bytes.
            Bitmap tempBitmap = new Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, ptrBuffer).Clone(new Rectangle(0, 0, width, height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            tempBitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);

            // The bitmap holds its own copy, so the array can be unpinned.
            hObject.Free();
            return tempBitmap;
        }
        /// <summary>
        /// Takes one frame of a capture run per tick, until m_PicCount reaches
        /// TOTAL_CAPTURE_FRAMES, and then asks the engine to verify.
        /// </summary>
        private void CaptureTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopped first so every exit path below decides explicitly whether to poll again.
            m_CaptureTimer.Stop();
            LogFile.WriteLog(SOFTWARE_PART.TRAY, "Page3Verify CaptureTimer_Tick() Called");
            long len = 0;
            SMFImage.Image.GetSize(out len);
            // No frame available yet: the timer is re-armed and no frame is counted.
            if (len == 0)
            {
                m_CaptureTimer.Start();
                return;
            }
            byte[] buffer = new byte[len];
            GCHandle hObject;
            IntPtr ptrBuffer;
            // Pinned so GetBuffer can write the frame through a raw address; every path below
            // frees the handle.
            hObject = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            ptrBuffer = hObject.AddrOfPinnedObject();
             
            if (m_PicCount < TOTAL_CAPTURE_FRAMES)
            {

                // A failed read is retried on the next tick without advancing m_PicCount or the
                // status bar.
                if (!SMFImage.Image.GetBuffer((IntPtr)ptrBuffer))
                {
                    hObject.Free();
                    m_CaptureTimer.Start();
                    return;
                }

				// The result is passed to GetFaceLocation and IsAcceptable. Any nonzero value is
				// recorded as a detection, and only a value of 1 or more draws a face box.
				int ret = DorreTec.FaceEngine.FaceDetection(buffer, false);
                if (ret != 0)
                {
                    m_HistoryObject.Record(true);
                }
                else
                {
                    m_HistoryObject.Record(false);
                }
                // Steps the bar 0 through 5, one step per counted frame.
                m_StatusBar.Position++; 
                m_GetFrameCount++;
                m_PicCount++;  

                if (m_ShowFaceRect == true)
                {
                    // The frame size is fixed at 320x240 here and in the pre-capture tick.
                    Bitmap showImageObj = GetBitmapObj(buffer, 320, 240);
                    Graphics myGraphics = Graphics.FromHwnd(m_PanelPreviewAfter.Handle);
                    Rectangle srcRect = new Rectangle(0, 0, showImageObj.Width, showImageObj.Height);
                    Rectangle destRect = new Rectangle(0, 0, m_PanelPreviewAfter.Width, m_PanelPreviewAfter.Height);
                    myGraphics.DrawImage(showImageObj, destRect, srcRect, GraphicsUnit.Pixel); // Draw the image as slide show model
                    Pen pen1 = new Pen(Color.Yellow, 2);
                    // Draw fixed rectangle
                    DrawCornerRectWithScale(showImageObj, myGraphics, 60, 40, 200, 160, pen1);
                    pen1.Dispose();
                    FaceLocationObject face = new FaceLocationObject();
                    face.GetFaceLocation(ret);
                    int nCheckResult = 0;
                    // nCheckResult comes back as the bit flags that HandleFaceLocationCheck turns
                    // into prompt images.
                    bool acceptable = m_FaceLocationChecker.IsAcceptable(face.m_X, face.m_Y, face.m_Width, face.m_Height, ret, face.m_EyesConfidence, ref nCheckResult);
                    if (!m_FinishCapture) HandleFaceLocationCheck(nCheckResult);
                    if (ret >= 1)
                    {
                        Pen pen;
                        if (acceptable) pen = new Pen(Color.Green, 2);
                        else pen = new Pen(Color.Red, 2);
                        DrawRectWithScale(showImageObj, myGraphics, face.m_X, face.m_Y, face.m_Width, face.m_Height, pen);
                        pen.Dispose();
                    }
                    myGraphics.Dispose();
                    showImageObj.Dispose();
                }
            }

            // Reached on the tick that takes the fifth frame.
            if (m_PicCount >= TOTAL_CAPTURE_FRAMES)
            {
                m_CaptureTimer.Stop();
                // From here on the pre-capture tick no longer auto-starts a run.
                m_bAutoStartMode = false;
                ((Control)m_StatusBar).Text = "Finished";
                // Success enables Next, stops preview polling and moves the wizard on itself;
                // OnNext then resets the status bar.
                if (DorreTec.FaceEngine.FaceVerification())
                {
                    m_VerifyButton.Enabled = true;
                    SmWizard.SetWizardButtons(SMWizard.WizardButton.wbNext);
                    m_PreCaptureTimer.Stop();
                    ((TrainingWizard)Parent).OnNextButtonClick(null, EventArgs.Empty);
                }
                else
                {
                    // On failure, the counters and bar are cleared, Verify and Cancel are enabled,
                    // and only Back is offered.
                    System.Windows.Forms.MessageBox.Show("Verify failure!\nYou can Press [Verify] and try again.\nOr press [Back] to Step 2/4 to re-capture your images");
                    ResetStatus();
                    m_VerifyButton.Enabled = true;
                    m_VerifyButton.Visible = true;
                    m_InVerifyProcess = false;
                    SmWizard.SetWizardButtons(SMWizard.WizardButton.wbBack);
                    ((TrainingWizard)Parent).m_btnCancel.Enabled = true;
                    // Restarts the live preview with its position prompt; because m_bAutoStartMode
                    // is now false, a new run needs the Verify button.
                    m_PreCaptureTimer.Start();
                }


            }
            else
            {
                // More frames are needed, so the next tick takes the next one.
                m_CaptureTimer.Start();
            }
            hObject.Free();
            buffer = null;
        }
        /// <summary>
        /// Clears the run state before the wizard leaves the page forward.
        /// </summary>
        protected override string OnNext()
        {
            ResetStatus();

            return base.OnNext();
        }
        protected override string OnBack()
        {
            // Paired with the LoadCurrentFeature call in OnSetActive before going back a step.
            DorreTec.FaceEngine.RemoveCurrentFeature();

            ResetStatus();
            return base.OnBack();
        }
        private void BtnUpdateThreshold_Click(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Stops camera polling whenever the wizard switches away from this page.
        /// </summary>
        protected override bool OnKillActive()
        {
            m_CaptureTimer.Stop();
            m_PreCaptureTimer.Stop();
            return base.OnKillActive();
        }
        private void BtnGetThreshold_Click(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Leaves m_PicCount and the frame counters alone; BeginVerifyAction resets those when the
        /// next run starts.
        /// </summary>
        private void ResetStatus()
        {
            m_HadVerifyTimes = 0;
            this.m_StatusBar.Position = 0;
            ((Control)m_StatusBar).Text = "";

        }
        private void BtnVerify_Click(object sender, System.EventArgs e)
        {
            BeginVerifyAction();
        }
        /// <summary>
        /// Shared by the Verify button and the pre-capture auto-start, and resets per-run counters
        /// before capturing.
        /// </summary>
        private void BeginVerifyAction()
        {

            // Wizard buttons are disabled only while m_HadVerifyTimes is 0, which ResetStatus
            // restores.
            if (m_HadVerifyTimes == 0)
            {
                SmWizard.SetWizardButtons(SMWizard.WizardButton.wbNone);
            }
            m_VerifyButton.Enabled = false;
            m_GetFrameCount = 0;
            m_ValidFrameCount = 0;
            m_PicCount = 0;
            m_StatusBar.Position = 0;
            ((Control)m_StatusBar).Text = "Capturing";
            m_VerifyButton.Enabled = false;
            // The pre-capture timer is stopped before capture starts, so only one timer reads
            // frames during a run.
            m_PreCaptureTimer.Stop();
            m_CaptureTimer.Start();
        }
        /**
          * An integration of checking.
          * Each condition occupies 1 bit of the result; a set bit indicates a failed
          * check, 0 means every check passed.
          */
        private void HandleFaceLocationCheck(int conditionOfCheck)
        {
            // Clears the text so the label shows only its image.
            m_PromptText.Text = "";
            // The checks run in the order 4, 1, 2, 8, and each later match overwrites the earlier
            // one. Flag 8 therefore wins over 2, 2 over 1, and 1 over 4. For example, a result of
            // 6 (flags 4 and 2) shows image 2.
            if (conditionOfCheck == 0)
            {
                m_FacePic.ImageIndex = 3;
                m_PromptText.ImageIndex = 3;
            }
            if (4 == (conditionOfCheck & 4))
            {
                m_FacePic.ImageIndex = 0;
                m_PromptText.ImageIndex = 0;
            }
            if (1 == (conditionOfCheck & 1))
            {
                m_FacePic.ImageIndex = 1;
                m_PromptText.ImageIndex = 1;
            }
            if (2 == (conditionOfCheck & 2))
            {
                m_FacePic.ImageIndex = 2;
                m_PromptText.ImageIndex = 2;
            }
            if (8 == (conditionOfCheck & 8))
            {
                m_FacePic.ImageIndex = 4;
                m_PromptText.ImageIndex = 4;
            }
        }
        /**
          * Follows are Image Preview functions, Modify it if it is necessary
         */
        private void DrawRectWithScale(Bitmap previewImage, Graphics myGraphics, int objX, int objY, int objWidth, int objHeight, Pen pen)
        {
            // Maps image coordinates to panel coordinates with separate x and y ratios, truncating
            // each one. A 320x240 frame on a 152x160 panel turns a face at (100,80,120,120) into
            // (47,53,57,80).
            objX = (int)(objX * ((double)m_PanelPreviewAfter.Width / previewImage.Width));
            objY = (int)(objY * ((double)m_PanelPreviewAfter.Height / previewImage.Height));
            objWidth = (int)(objWidth * ((double)m_PanelPreviewAfter.Width / previewImage.Width));
            objHeight = (int)(objHeight * ((double)m_PanelPreviewAfter.Height / previewImage.Height));
            Rectangle rect = new Rectangle(objX, objY, objWidth, objHeight);
            myGraphics.DrawRectangle(pen, rect);
        }
        private void DrawCornerRectWithScale(Bitmap previewImage, Graphics myGraphics, int objX, int objY, int objWidth, int objHeight, Pen pen)
        {
            // Corner strokes are 20 panel pixels long and are not scaled with the frame.
            int LineLen = 20;
            // Scales like DrawRectWithScale and then draws only the four L-shaped corners. The
            // guide (60,40,200,160) on a 320x240 frame in a 152x160 panel becomes (28,26,95,106).
            objX = (int)(objX * ((double)m_PanelPreviewAfter.Width / previewImage.Width));
            objY = (int)(objY * ((double)m_PanelPreviewAfter.Height / previewImage.Height));
            objWidth = (int)(objWidth * ((double)m_PanelPreviewAfter.Width / previewImage.Width));
            objHeight = (int)(objHeight * ((double)m_PanelPreviewAfter.Height / previewImage.Height));

            //Left-Top
            myGraphics.DrawLine(pen, new Point(objX, objY), new Point(objX, objY + LineLen));
            myGraphics.DrawLine(pen, new Point(objX, objY), new Point(objX + LineLen, objY));
            //Left-Bottom
            myGraphics.DrawLine(pen, new Point(objX, objY + objHeight), new Point(objX + LineLen, objY + objHeight));
            myGraphics.DrawLine(pen, new Point(objX, objY + objHeight), new Point(objX, objY + objHeight - LineLen));
            //Right-Bottom
            myGraphics.DrawLine(pen, new Point(objX + objWidth, objY + objHeight), new Point(objX + objWidth - LineLen, objY + objHeight));
            myGraphics.DrawLine(pen, new Point(objX + objWidth, objY + objHeight), new Point(objX + objWidth, objY + objHeight - LineLen));
            //Right-Top
            myGraphics.DrawLine(pen, new Point(objX + objWidth, objY), new Point(objX + objWidth - LineLen, objY));
            myGraphics.DrawLine(pen, new Point(objX + objWidth, objY), new Point(objX + objWidth, objY + LineLen));
        }

        /// <summary>
        /// Stops the same two timers as StopAllTimers when focus leaves the page.
        /// </summary>
        private void Page3Verify_Leave(object sender, EventArgs e)
        {
            m_PreCaptureTimer.Stop();
            m_CaptureTimer.Stop();
        }

        /// <summary>
        /// Runs the same frame, detect and draw steps as the capture tick, without counting frames,
        /// and decides whether to start a capture run automatically.
        /// </summary>
        private void PreCaptureTimer_Tick(object sender, EventArgs e)
        {
            m_PreCaptureTimer.Stop();
            LogFile.WriteLog(SOFTWARE_PART.TRAY, "Page3Verify PreCaptureTimer_Tick() Called");

            // True only when a face is detected (a result of 1 or more) and the checker accepts
            // it; a frame with no face leaves it false.
            bool bInLimitation = false;
            long len = 0;
            SMFImage.Image.GetSize(out len);
            if (len == 0)
            {
                m_PreCaptureTimer.Start();
                return;
            }
            byte[] buffer = new byte[len];
            GCHandle hObject;
            IntPtr ptrBuffer;
            hObject = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            ptrBuffer = hObject.AddrOfPinnedObject();
            if (!SMFImage.Image.GetBuffer((IntPtr)ptrBuffer))
            {
                hObject.Free();
                m_PreCaptureTimer.Start();
                return;
            }
            int ret = DorreTec.FaceEngine.FaceDetection(buffer, false);
            if (ret != 0)
            {
                m_HistoryObject.Record(true);
            }
            else
            {
                m_HistoryObject.Record(false);
            }
            if (m_ShowFaceRect == true)
            {
                Bitmap showImageObj = GetBitmapObj(buffer, 320, 240);
                Graphics myGraphics = Graphics.FromHwnd(m_PanelPreviewAfter.Handle);
                Rectangle srcRect = new Rectangle(0, 0, showImageObj.Width, showImageObj.Height);
                Rectangle destRect = new Rectangle(0, 0, m_PanelPreviewAfter.Width, m_PanelPreviewAfter.Height);
                myGraphics.DrawImage(showImageObj, destRect, srcRect, GraphicsUnit.Pixel); // Draw the image as slide show model
                Pen pen1 = new Pen(Color.Yellow, 2);
                // Draw fixed rectangle
                DrawCornerRectWithScale(showImageObj, myGraphics, 60, 40, 200, 160, pen1);
                pen1.Dispose();
                FaceLocationObject face = new FaceLocationObject();
                face.GetFaceLocation(ret);
                int nCheckResult = 0;
                bool acceptable = m_FaceLocationChecker.IsAcceptable(face.m_X, face.m_Y, face.m_Width, face.m_Height, ret, face.m_EyesConfidence, ref nCheckResult);
                
                if (!m_FinishCapture) HandleFaceLocationCheck(nCheckResult);
                if (ret >= 1)
                {
                    Pen pen;
                    if (acceptable == true)
                    {
                        bInLimitation = true;
                        pen = new Pen(Color.Green, 2);
                    }
                    else
                    {
                        bInLimitation = false;
                        pen = new Pen(Color.Red, 2);
                    }
                        

                    DrawRectWithScale(showImageObj, myGraphics, face.m_X, face.m_Y, face.m_Width, face.m_Height, pen);
                    pen.Dispose();
                }
                myGraphics.Dispose();
                showImageObj.Dispose();
            }
            // All four conditions are needed: auto mode still on, no run already started, an
            // acceptable face on this frame, and the six-second counter elapsed.
            if(m_bAutoStartMode == true && m_InVerifyProcess == false && bInLimitation != false && m_bCounterTimerElapsed == true)
            {
                RegistryInfo registryInfo = new RegistryInfo();

                // SND_ASYNC returns at once, so the capture run starts while the shutter sound
                // plays.
                SoundPlayer.PlaySound(registryInfo.GetAppDirectory() + "\\CameraShutter.wav", IntPtr.Zero, SoundPlayer.PlaySoundFlags.SND_ASYNC);

                m_VerifyButton.Enabled = false;
                // Set before BeginVerifyAction so no later pre-capture tick can start a second
                // run.
                m_InVerifyProcess = true;

                // The timer is not restarted on this path; BeginVerifyAction hands polling over to
                // the capture timer.
                BeginVerifyAction();
            }
            else
            {
                // Otherwise the timer is re-armed to check the next frame.
                m_PreCaptureTimer.Start();
            }
            hObject.Free();
            buffer = null;
        }

        private void Page3Verify_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Enabled at design time with a 250 ms interval, so the prompt label blinks on one tick
        /// and off the next: one cycle every 500 ms.
        /// </summary>
        private void m_PictureHideTimer_Tick(object sender, EventArgs e)
        {
            m_PromptText.Visible = !m_PromptText.Visible;
        }

        /// <summary>
        /// Disables itself, so it fires once per activation, 6000 ms after OnSetActive. It hides
        /// the counter image and lets auto-start proceed.
        /// </summary>
        private void m_CounterTimer_Tick(object sender, EventArgs e)
        {
            m_CounterTimer.Enabled = false;
            m_bCounterTimerElapsed = true;
            m_Counter.Visible = false;
        }
    }
}

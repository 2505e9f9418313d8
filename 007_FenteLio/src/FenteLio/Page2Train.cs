/*
 * Runs the capture step of a face-enrollment wizard by polling camera frames with timers, showing
 * feedback and collecting five accepted frames for training. On activation it sets up the face
 * engine for 320x240 frames, starts a 6-second countdown and starts the pre-capture timer. Each
 * pre-capture tick reads a frame, runs face detection, draws the frame with a yellow guide and a
 * green or red face box, and updates the prompt images. Once the face is acceptable, the detection
 * history passes and the countdown has elapsed, it hands off to the capture timer. The capture
 * timer stores passing frames until five are held, then trains on them and advances the wizard.
 * Each timer stops itself at the start of a tick and restarts only on paths that continue, which
 * is why leaving, finishing and disposing stop them.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using SMFImage;
using System.Threading;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SMWizard;

#endregion

namespace FenteLio
{
	/// <summary>
	/// Page2Train.
	/// </summary>
	public class Page2Train : SmWizardPage
	{
		#region Members

		/// <summary>
		/// Number of frames collected before training, and the size of m_StoreImagePath. The status
		/// bar's PositionMax and the m_PicCount check in CaptureTimer_Tick both use 5 as a literal.
		/// </summary>
		private const int TOTAL_CAPTURE_FRAMES = 5;
		private const double FACE_DETECTION_PARAM = 1.5;

		// Capturing completion
		private int m_PicCount = 0;

		// If training has completed
		private bool m_FinishTraining = false; 

		// If capturing has completed
		private bool m_FinishCapture = false; 

		// monitor the face detectability
		private StatistHistory m_HistoryObject = null; 

		// check condition of face detected 
		private FaceLocationChecker m_FaceLocationChecker = null; 

		#endregion

		#region Controls

		private System.Windows.Forms.Label m_Label1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel m_PanelPreviewBefore;
		private System.Windows.Forms.Panel m_PanelPreviewAfter;
		private System.Windows.Forms.Button m_ReleaseButton;
		private System.Windows.Forms.Button m_CaptureButton;     
		private System.Windows.Forms.Timer m_PreCaptureTimer;
		private System.Windows.Forms.Timer m_CaptureTimer;
		private Framework.Controls.XpProgressBar m_StatusBar;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label m_Label2;
		private System.Windows.Forms.Label m_FacePic;
		private System.Windows.Forms.ImageList m_FaceStatus;
		private System.Windows.Forms.ImageList m_FaceStatusText;
		/// <summary>
		/// Enabled at 250 ms in the designer; each tick toggles the prompt's visibility, so the
		/// prompt blinks with a 500 ms cycle for as long as the page exists.
		/// </summary>
		private System.Windows.Forms.Timer m_PictureHideTimer;
		#endregion
		/// <summary>
		/// m_FixedFrame and m_PromptText share the same location and size (20,214, 160x70), so the
		/// prompt sits over the frame border.
		/// </summary>
		private System.Windows.Forms.Label m_FixedFrame;
		private System.Windows.Forms.Label m_PromptText;
		private System.Windows.Forms.PictureBox m_Counter;
		private System.Windows.Forms.Timer m_CounterTimer;
		private System.ComponentModel.IContainer m_Components;
		/// <summary>
		/// Gate on automatic capture: false until the one-shot countdown timer has fired once after
		/// activation.
		/// </summary>
		private bool m_bCounterTimerElapsed;

		public Page2Train()
		{
			InitializeComponent();
			// This is a static property, so it affects every control in the process, not only this
			// page.
			Control.CheckForIllegalCrossThreadCalls = false;
		}

		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			// The capture timers are stopped before the container that owns them is disposed, so
			// no tick runs during teardown.
			if( disposing )
			{
				m_CaptureTimer.Stop();
				m_PreCaptureTimer.Stop();

				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}




		#region InitializeComponent
		/// <summary>
		/// Both preview panels sit at the same place (359,120). The Capture and Release buttons
		/// start hidden. m_FacePic draws from m_FaceStatus and m_PromptText draws from
		/// m_FaceStatusText, both chosen by ImageIndex.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page2Train));
			this.m_PanelPreviewBefore = new System.Windows.Forms.Panel();
			this.m_CaptureButton = new System.Windows.Forms.Button();
			this.m_ReleaseButton = new System.Windows.Forms.Button();
			this.m_CaptureTimer = new System.Windows.Forms.Timer(this.components);
			this.m_Label1 = new System.Windows.Forms.Label();
			this.m_StatusBar = new Framework.Controls.XpProgressBar();
			this.m_PanelPreviewAfter = new System.Windows.Forms.Panel();
			this.m_PreCaptureTimer = new System.Windows.Forms.Timer(this.components);
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.m_Label2 = new System.Windows.Forms.Label();
			this.m_FacePic = new System.Windows.Forms.Label();
			this.m_FaceStatus = new System.Windows.Forms.ImageList(this.components);
			this.m_FaceStatusText = new System.Windows.Forms.ImageList(this.components);
			this.m_PictureHideTimer = new System.Windows.Forms.Timer(this.components);
			this.m_FixedFrame = new System.Windows.Forms.Label();
			this.m_PromptText = new System.Windows.Forms.Label();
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
			this.m_PanelPreviewBefore.TabIndex = 1;
			// 
			// m_CaptureButton
			// 
			this.m_CaptureButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_CaptureButton.Location = new System.Drawing.Point(283, 283);
			this.m_CaptureButton.Name = "m_CaptureButton";
			this.m_CaptureButton.Size = new System.Drawing.Size(65, 23);
			this.m_CaptureButton.TabIndex = 4;
			this.m_CaptureButton.Text = "Capture";
			this.m_CaptureButton.Visible = false;
			this.m_CaptureButton.Click += new System.EventHandler(this.BtnCapture_Click);
			// 
			// m_ReleaseButton
			// 
			this.m_ReleaseButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_ReleaseButton.Location = new System.Drawing.Point(283, 294);
			this.m_ReleaseButton.Name = "m_ReleaseButton";
			this.m_ReleaseButton.Size = new System.Drawing.Size(65, 23);
			this.m_ReleaseButton.TabIndex = 5;
			this.m_ReleaseButton.Text = "Release";
			this.m_ReleaseButton.Visible = false;
			this.m_ReleaseButton.Click += new System.EventHandler(this.BtnRelease_Click);
			// 
			// m_CaptureTimer
			// 
			this.m_CaptureTimer.Tick += new System.EventHandler(this.CaptureTimer_Tick);
			// 
			// m_Label1
			// 
			this.m_Label1.AutoSize = true;
			this.m_Label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Label1.Location = new System.Drawing.Point(16, 126);
			this.m_Label1.Name = "m_Label1";
			this.m_Label1.Size = new System.Drawing.Size(290, 60);
			this.m_Label1.TabIndex = 6;
			this.m_Label1.Text = "Please turn your face towards the camera.\nPress [Capture] and avoid waving.\nThis " +
				"can guarantee to capture better images.\nLater the procedure will produce final" +
				" training result.";
			// 
			// m_StatusBar
			// 
			this.m_StatusBar.ColorBackGround = System.Drawing.Color.White;
			this.m_StatusBar.ColorBarBorder = System.Drawing.Color.FromArgb(((System.Byte)(170)), ((System.Byte)(240)), ((System.Byte)(170)));
			this.m_StatusBar.ColorBarCenter = System.Drawing.Color.FromArgb(((System.Byte)(10)), ((System.Byte)(150)), ((System.Byte)(10)));
			this.m_StatusBar.ColorText = System.Drawing.Color.Gainsboro;
			this.m_StatusBar.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_StatusBar.Location = new System.Drawing.Point(359, 286);
			this.m_StatusBar.Name = "m_StatusBar";
			this.m_StatusBar.Position = 0;
			this.m_StatusBar.PositionMax = 5;
			this.m_StatusBar.PositionMin = 0;
			this.m_StatusBar.Size = new System.Drawing.Size(153, 20);
			this.m_StatusBar.SteepDistance = ((System.Byte)(0));
			this.m_StatusBar.SteepWidth = ((System.Byte)(3));
			this.m_StatusBar.TabIndex = 9;
			// 
			// m_PanelPreviewAfter
			// 
			this.m_PanelPreviewAfter.Location = new System.Drawing.Point(359, 120);
			this.m_PanelPreviewAfter.Name = "m_PanelPreviewAfter";
			this.m_PanelPreviewAfter.Size = new System.Drawing.Size(152, 160);
			this.m_PanelPreviewAfter.TabIndex = 10;
			// 
			// m_PreCaptureTimer
			// 
			this.m_PreCaptureTimer.Tick += new System.EventHandler(this.PreCaptureTimer);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(129, 99);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(393, 15);
			this.pictureBox1.TabIndex = 13;
			this.pictureBox1.TabStop = false;
			// 
			// m_Label2
			// 
			this.m_Label2.Font = new System.Drawing.Font("Arial Black", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Label2.Location = new System.Drawing.Point(134, 79);
			this.m_Label2.Name = "m_Label2";
			this.m_Label2.Size = new System.Drawing.Size(153, 20);
			this.m_Label2.TabIndex = 14;
			this.m_Label2.Tag = "";
			this.m_Label2.Text = "Capture and Training";
			// 
			// m_FacePic
			// 
			this.m_FacePic.ImageIndex = 0;
			this.m_FacePic.ImageList = this.m_FaceStatus;
			this.m_FacePic.Location = new System.Drawing.Point(198, 214);
			this.m_FacePic.Name = "m_FacePic";
			this.m_FacePic.Size = new System.Drawing.Size(70, 70);
			this.m_FacePic.TabIndex = 17;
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
			// m_PictureHideTimer
			// 
			this.m_PictureHideTimer.Enabled = true;
			this.m_PictureHideTimer.Interval = 250;
			this.m_PictureHideTimer.Tick += new System.EventHandler(this.m_PictureHideTimer_Tick);
			// 
			// m_FixedFrame
			// 
			this.m_FixedFrame.BackColor = System.Drawing.Color.Transparent;
			this.m_FixedFrame.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_FixedFrame.Font = new System.Drawing.Font("Arial", 9F);
			this.m_FixedFrame.Location = new System.Drawing.Point(20, 214);
			this.m_FixedFrame.Name = "m_FixedFrame";
			this.m_FixedFrame.Size = new System.Drawing.Size(160, 70);
			this.m_FixedFrame.TabIndex = 18;
			this.m_FixedFrame.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_PromptText
			// 
			this.m_PromptText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_PromptText.Font = new System.Drawing.Font("Arial", 9F);
			this.m_PromptText.ImageIndex = 0;
			this.m_PromptText.ImageList = this.m_FaceStatusText;
			this.m_PromptText.Location = new System.Drawing.Point(20, 214);
			this.m_PromptText.Name = "m_PromptText";
			this.m_PromptText.Size = new System.Drawing.Size(160, 70);
			this.m_PromptText.TabIndex = 19;
			this.m_PromptText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_Counter
			// 
			this.m_Counter.Image = ((System.Drawing.Image)(resources.GetObject("m_Counter.Image")));
			this.m_Counter.Location = new System.Drawing.Point(292, 230);
			this.m_Counter.Name = "m_Counter";
			this.m_Counter.Size = new System.Drawing.Size(45, 45);
			this.m_Counter.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.m_Counter.TabIndex = 0;
			this.m_Counter.TabStop = false;
			// 
			// m_CounterTimer
			// 
			this.m_CounterTimer.Interval = 6000;
			this.m_CounterTimer.Tick += new System.EventHandler(this.m_CounterTimer_Tick);
			// 
			// Page2Train
			// 
			this.Controls.Add(this.m_Counter);
			this.Controls.Add(this.m_PromptText);
			this.Controls.Add(this.m_FixedFrame);
			this.Controls.Add(this.m_FacePic);
			this.Controls.Add(this.m_Label2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.m_PanelPreviewBefore);
			this.Controls.Add(this.m_PanelPreviewAfter);
			this.Controls.Add(this.m_StatusBar);
			this.Controls.Add(this.m_Label1);
			this.Controls.Add(this.m_ReleaseButton);
			this.Controls.Add(this.m_CaptureButton);
			this.Name = "Page2Train";
			this.Size = new System.Drawing.Size(532, 319);
			this.Load += new System.EventHandler(this.Page2Train_Load);
			this.Leave += new System.EventHandler(this.Page2Train_Leave);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Counter)).EndInit();
			this.ResumeLayout(false);
		    this.PerformLayout();

        }
		#endregion

		/// <summary>
		/// Stops only the capture and pre-capture timers; the countdown and blink timers keep their
		/// own state.
		/// </summary>
		public void StopAllTimers()
		{
			m_PreCaptureTimer.Stop();
			m_CaptureTimer.Stop();
		}

		// enf of page, end of training
		protected override bool OnSetActive()
		{
			// If the base refuses activation, the method returns before anything is reset or
			// started.
			if( !base.OnSetActive() )
			{
				return false;
			}

			m_FinishTraining = false;

			// Monitor the result of face detection
			m_HistoryObject = new StatistHistory( 2, 0.5, true );

			// status bar position at zero
			m_StatusBar.Position = 0;

			// enable capture button
			m_CaptureButton.Enabled = true;

			// finishcapture = false
			m_FinishCapture = false;
			// A fresh checker on each activation means its LastResult never carries over from an
			// earlier run.
			m_FaceLocationChecker = new FaceLocationChecker();

			// check installation  
			RegistryInfo RegfaceInfo = new RegistryInfo();

			// initialize the FaceEngine(Auto-initialize) 

			DorreTec.FaceEngine.Initialize( 320, 240, DorreTec.FRMode.Verification );
			// Parent must be a TrainingWizard; the cast throws InvalidCastException otherwise. The
			// same rule applies to every cast of Parent below.
			DorreTec.FaceEngine.SetUserIdentity(  ((TrainingWizard)Parent).m_UserIdentity );

			// initialize the camera
			m_PanelPreviewBefore.Width = m_PanelPreviewBefore.Height = 0;
			// The panel is shrunk to 0x0 before its size and handle are handed to the camera
			// preview. Visible frames come instead from this page drawing onto
			// m_PanelPreviewAfter.
			SMFImage.Image.SetPreviewPos(0, 0, m_PanelPreviewBefore.Width, m_PanelPreviewBefore.Height);
			SMFImage.Image.SetPreviewWindow( m_PanelPreviewBefore.Handle.ToInt32() );  

			// User name is empty 
			if ( ((TrainingWizard)Parent).m_ImageDirectoryName == null || ((TrainingWizard)Parent).m_ImageDirectoryName == "" )
			{
				// The directory name is filled from the user identity only when it is null or
				// empty; an existing value is kept.
				TrainingWizard.GetImageDirectoryNameByUserIdentity (  ((TrainingWizard)Parent).m_UserIdentity, ref ((TrainingWizard)Parent).m_ImageDirectoryName );
			}

			// Before capturing, show the countdown sign
		    m_bCounterTimerElapsed = false;
			
            // The countdown image is reloaded from resources on each activation. The 6000 ms timer
            // then fires once, because its tick handler disables it.
            m_Counter.Visible = true;
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Page2Train));
			m_Counter.Image = ((System.Drawing.Image)(resources.GetObject("m_Counter.Image")));
			m_CounterTimer.Enabled = true;
			
			// start monitoring before capture
			m_PreCaptureTimer.Start();
			return true;
		}

		/// <summary>
		/// Wraps a raw 24-bit camera buffer as a Bitmap and returns an independent copy. GDI+
		/// requires the stride to be a multiple of four; for width 320 the stride is 320*3 = 960,
		/// which meets that.
		/// </summary>
		public System.Drawing.Bitmap GetBitmapObj( byte[] str, int width, int height )
		{
			// Pin down the buffer ( streaming ) 
			GCHandle pin_ptr = GCHandle.Alloc( str, GCHandleType.Pinned );
			IntPtr start_ptr = pin_ptr.AddrOfPinnedObject();

			// obtain image from buffer
			int widthbytes = width*3;
			// The camera buffer is bottom-up, so its rows are copied top-down into the bitmap,
			// which is then flipped. The buffer must hold at least height*width*3 bytes.

			// Transform image data from buffer back to bitmap object
			Bitmap pBitmapObj = null;
			// Clone copies the pixels into a bitmap that owns its memory, so the pin can be
			// released afterwards while the returned bitmap stays usable.
			pBitmapObj = new Bitmap(width, height, widthbytes, PixelFormat.Format24bppRgb, start_ptr).Clone(new Rectangle(0, 0, width, height), PixelFormat.Format24bppRgb);
			pBitmapObj.RotateFlip(RotateFlipType.RotateNoneFlipY);

			// Release buffer
			pin_ptr.Free(); // free the gc handle allocated over "str"

			// return bitmap obj
			return (pBitmapObj);
		}

		// CaptureTimer_Tick
		private void CaptureTimer_Tick(object sender, System.EventArgs e)
		{ 
			// Stopping first and restarting on each continuing path makes the next tick wait a
			// full interval after this work ends. The interval is never set, so the Forms timer
			// default of 100 ms applies.
			m_CaptureTimer.Stop();
			EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY,"Page2Train CaptureTimer_Tick(() Called");

			long bitmapSize = 0;
			// A size of zero means the camera has not yet delivered a frame. No buffer is
			// allocated on that path, so nothing needs freeing.
			SMFImage.Image.GetSize( out bitmapSize );

			// If data is not yet reached, retry until it reaches
			if ( 0 == bitmapSize )
			{
				m_CaptureTimer.Start();
				return;
			}

			// If data is reached, 
			byte[] bitmapData = new byte[bitmapSize];
			// The array is pinned so that native GetBuffer can write into it through a fixed
			// address.
			GCHandle pinPtr = GCHandle.Alloc ( bitmapData, GCHandleType.Pinned );
			IntPtr startPtr = pinPtr.AddrOfPinnedObject();

			// repeat image capturing function 
			if ( m_PicCount < 5 )
			{

				// On failure the pin is released and the tick retries later, without touching the
				// history or the counters.
				if ( SMFImage.Image.GetBuffer ((IntPtr)startPtr) )
				{
					// Face Detection
					int faceRegionDetect = DorreTec.FaceEngine.FaceDetection( bitmapData, false );
					// Any nonzero detection result counts as a hit in the rolling history that
					// IsPass later checks.
					if ( 0 != faceRegionDetect )
					{
						m_HistoryObject.Record ( true );
					}
					else
					{
						m_HistoryObject.Record ( false );
					}

					// m_ShowFaceRect is set only by its initializer, so this block runs on every
					// successful read, and it also holds the frame-collection step.
					if ( true == m_ShowFaceRect )
					{

						// 320x240 matches the dimensions given to FaceEngine.Initialize in
						// OnSetActive.
						Bitmap previewImage = GetBitmapObj(bitmapData, 320, 240);
						Graphics myGraphics = Graphics.FromHwnd( m_PanelPreviewAfter.Handle );
						Rectangle srcRect = new Rectangle( 0, 0, previewImage.Width, previewImage.Height);
						Rectangle desRect = new Rectangle( 0, 0, m_PanelPreviewAfter.Width, m_PanelPreviewAfter.Height);
						myGraphics.DrawImage( previewImage, desRect, srcRect, GraphicsUnit.Pixel );

						// draw rect guide
						Pen pen =  new Pen (Color.Yellow, 2 );      // interface parameter: define the area of the frame
						// The guide is given in 320x240 image coordinates. On the 152x160 panel,
						// (60,40,200,160) becomes (28,26,95,106) after scaling and truncation.
						DrawCornerRectWithScale ( previewImage, myGraphics, 60, 40, 200, 160, pen );
						pen.Dispose();

						// check face location

						// Get face location and eyes confidence from training feature
						FaceLocationObject faceLocationObject = new FaceLocationObject();
						faceLocationObject.GetFaceLocation( faceRegionDetect );
						int conditionOfCheck = 0;
						// conditionOfCheck receives bit flags that HandleFaceLocationCheck turns
						// into prompt images; acceptable only picks the box colour.
						bool acceptable = m_FaceLocationChecker.IsAcceptable ( faceLocationObject.m_X, faceLocationObject.m_Y, faceLocationObject.m_Width, 
							faceLocationObject.m_Height, faceRegionDetect, faceLocationObject.m_EyesConfidence, ref conditionOfCheck );
						HandleFaceLocationCheck( conditionOfCheck );

						// The face box is drawn, and a frame can be stored, only when at least one
						// face region was detected.
						if ( faceRegionDetect >= 1 )
						{
							// pass, check if outside or inside the fixed frame
							if( acceptable )
							{
								pen = new Pen (Color.Green, 2 );	// draw green frame if passed
							}
							else
							{
								pen = new Pen (Color.Red, 2 );		// draw red frame if not passed
							}
							DrawRectWithScale ( previewImage, myGraphics, faceLocationObject.m_X, faceLocationObject.m_Y, faceLocationObject.m_Width, faceLocationObject.m_Height, pen );
							pen.Dispose();
					
							// A frame is stored only when three checks pass together: the
							// detection history, the checker's last result and the engine's
							// eye-confidence test.
							if ( true == m_HistoryObject.IsPass() && true == m_FaceLocationChecker.LastResult
								&& true == DorreTec.FaceEngine.IsPassEyesConfidence( faceLocationObject.m_EyesConfidence )  )
							{
								// get app install dir
								RegistryInfo RegfaceInfo = new RegistryInfo();

								// update progress bar position
								if ( m_StatusBar.Position < m_StatusBar.PositionMax)
								{
									// The bar is capped at PositionMax, so extra increments cannot
									// push it past 5.
									m_StatusBar.Position += 1;
								}

								// get timestamp
								DateTime current = DateTime.Now;
								// The timestamp has one-second resolution. The count appended
								// below keeps paths distinct when several frames fall in the same
								// second; frame 3 ends in "3".
								string timeStamp = current.ToString("yyyyMMddHHmmss");

								// set store path
								m_StoreImagePath[m_PicCount] = 
									RegfaceInfo.GetAppDirectory() + "\\ErrorImage\\" +  ((TrainingWizard)Parent).m_UserName 
									+ "\\FaceFeature\\" + timeStamp 
									+ m_PicCount; 

								// Count of image captured
								m_ImageBuffer.Add( bitmapData );
								// A new array is allocated on each tick, so each buffer entry is a
								// separate frame. The array stays referenced by the list after its
								// pin is freed at the end.
								m_PicCount ++;

							}
						}
						myGraphics.Dispose();
						previewImage.Dispose();
					}
				}
				else
				{
					// data is not retrieved, retry later
					pinPtr.Free();
					// Retry path for a failed read; the early return skips the shared Free at the
					// end, so the pin is released here instead.
					m_CaptureTimer.Start();
					return;
				}
			}

			// Finish capturing image, after capturing, begin training
			if ( m_PicCount >= TOTAL_CAPTURE_FRAMES )
			{
				// Control returns to the pre-capture timer. With m_FinishCapture true, that timer
				// only shows "Relax..." and keeps polling.
				m_CaptureTimer.Stop();
				m_PreCaptureTimer.Start();

				m_StatusBar.Text = "Finished";
				m_FinishCapture = true;

				((TrainingWizard)Parent).DisableAllButtons();
				
				// advance to preview training result
				// train the buffer
				for( int i = 0; i < m_ImageBuffer.Count; i++)
					DorreTec.FaceEngine.FaceDetection( (byte[])m_ImageBuffer[i], true );

				// evaluate training result
				DorreTec.FaceEngine.CalculateEnrollFeature();
				((TrainingWizard)Parent).m_btnNext.Enabled = true;
				((TrainingWizard)Parent).m_btnCancel.Enabled = true;
				
				((TrainingWizard)Parent).OnNextButtonClick( null, EventArgs.Empty );
			}
			else
			{
				// Fewer than five frames held: polling continues.
				m_CaptureTimer.Start();
			}

			// Reached on every path that allocated a pin, apart from the read-failure path, which
			// frees it before returning.
			pinPtr.Free();  // free the gc handle allocated over "bitmapData"
			bitmapData = null;
		}

		// CallbackWhenTrainingFinish 
		private void CallBackWhenTrainingFinish()
		{
		}



		// SmForm
		protected TrainingWizard SmForm
		{
			get
			{
				// Same cast as the repeated casts of Parent, with the same requirement that the
				// parent is a TrainingWizard.
				return ( (TrainingWizard)Parent );
			}
		}   

		// OnNext
		protected override string OnNext()
		{
			// reset status bar
			m_StatusBar.Position = 0;
			// Clears the "Finished" text set when capture completes, so a later visit starts with
			// a blank bar.
			m_StatusBar.Text	 = "";
			// advance to next page
			return ( base.OnNext() );
		}


		// OnBack
		protected override string OnBack()
		{
			// clear status bar position
			m_StatusBar.Position = 0;
			// return to previous page
			MessageBox.Show("You had been cancelled.\nYou have to re-logon.");
			// The message box blocks until dismissed, and only then does navigation back happen.
			return ( base.OnBack() );
		}

		// OnFinish
		protected override bool OnFinish()
		{
			// stop timers
			m_CaptureTimer.Stop();
			// Timers are stopped before the base decides on finishing, whatever the base returns.
			m_PreCaptureTimer.Stop();
			return ( base.OnFinish() );
		}

		protected override bool OnKillActive()
		{
			// Leaving the page by any path stops polling, so no tick touches the camera or the
			// engine while another page is active.
			m_CaptureTimer.Stop();
			m_PreCaptureTimer.Stop();
			return base.OnKillActive();
		}


		// Event handlers -------------------------------
		// release button

		// BtnRelease_Click 
		private void BtnRelease_Click(object sender, System.EventArgs e)
		{
			// Releases the camera through the SMFImage library; this handler is wired to the
			// hidden Release button.
			SMFImage.Image.Release();
		}


		// btn capture click
		private void BtnCapture_Click(object sender, System.EventArgs e)
		{
			// The same routine also runs automatically from the pre-capture timer once its checks
			// pass.
			BeginTrainingAction();
		}

		// Begin the training action
		private void BeginTrainingAction()
		{
			// get current user name and domain
			Microsoft.VisualBasic.ApplicationServices.User currentUser = new Microsoft.VisualBasic.ApplicationServices.User();

			// obtain user name and domain 
			currentUser.InitializeWithWindowsUser();
			string tempName = currentUser.Name.ToString();
			int index2 = tempName.LastIndexOf("\\");
			m_CurrentUserName = "";
			if ( index2 != (-1) )
			{
				m_CurrentUserName = tempName.Substring( index2+1, tempName.Length-(index2+1) );
			}

			// If no user name is set, use the windows user name and domain
			if(((TrainingWizard)Parent).m_UserName ==null)
			{
				((TrainingWizard)Parent).m_UserName = m_CurrentUserName;
				// Runs only when the wizard has no user name. The domain is taken as the text
				// before the first backslash of the Windows identity name.
				System.Security.Principal.WindowsIdentity windowsIdentity =
					System.Security.Principal.WindowsIdentity.GetCurrent();
				string dominNameAndUser = windowsIdentity.Name ;
				int positionOfSplitter = dominNameAndUser.IndexOf( "\\", 0 );
				((TrainingWizard)Parent).m_Domain = dominNameAndUser.Substring ( 0, positionOfSplitter );
			}


			// Get app path
			RegistryInfo RegfaceInfo = new RegistryInfo();

			// build complete image directory name
			m_Pathdir = RegfaceInfo.GetAppDirectory() + 
				"\\ErrorImage\\" +  ((TrainingWizard)Parent).m_UserName + "\\";
			// m_Pathdir ends with a backslash and m_PathFaceFeatureDir does not; code that joins
			// file names to them must allow for that.
			m_PathFaceFeatureDir = RegfaceInfo.GetAppDirectory() + 
				"\\ErrorImage\\" +  ((TrainingWizard)Parent).m_UserName + "\\FaceFeature";

			// Initialize buffer
			m_PicCount = 0;

			// clear staus bar
			m_StatusBar.Position = 0;
			m_StatusBar.Text = "Capturing";

			// disable capture button
			m_CaptureButton.Enabled = false;

			// The wizard buttons stay disabled until capture completes and re-enables Next and
			// Cancel.
			SmWizard.SetWizardButtons( WizardButton.None );

			// start the capture
			// repeat the camera capture until buffer is full
			m_ImageBuffer.Clear();
			// The frame buffer is static, so it is cleared here before each run. The pre-capture
			// timer stops before capture starts, so only one timer reads frames at a time.
			m_PreCaptureTimer.Stop();
			m_CaptureTimer.Start();
		}

		private void Page2Train_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Pre-capture tick that previews frames and starts capture automatically when the face is
		/// ready.
		/// </summary>
		private void PreCaptureTimer(object sender, System.EventArgs e)
		{

			m_PreCaptureTimer.Stop();
			// Each tick disables the wizard buttons but turns Cancel back on, leaving Cancel as
			// the only way out during the preview.
			SmWizard.SetWizardButtons( WizardButton.None );
			((TrainingWizard)Parent).m_btnCancel.Enabled=true;

			EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY,"Page2Train PreCaptureTimer() Called");
			
			// m_FinishTraining is reset in OnSetActive. When it is true, the tick advances the
			// wizard without restarting any timer.
			if(m_FinishTraining)
			{
				m_CaptureTimer.Stop();
				m_PreCaptureTimer.Stop();
				((TrainingWizard)Parent).OnNextButtonClick( null, EventArgs.Empty );
				return;
			}
			// faceStatus becomes true only when a face is detected and the checker accepts its
			// location in this frame.
			bool faceStatus = false;
			long bitmapSize = 0;
			SMFImage.Image.GetSize ( out bitmapSize );

			// data not started yet, retry later
			if ( 0 == bitmapSize )
			{
				m_PreCaptureTimer.Start();
				return;
			}

			// data already started, get data
			byte[] bitmapData = new byte[bitmapSize];
			GCHandle pinPtr = GCHandle.Alloc ( bitmapData, GCHandleType.Pinned );
			IntPtr startPtr = pinPtr.AddrOfPinnedObject();
			if ( false == SMFImage.Image.GetBuffer ((IntPtr)startPtr) )
			{
				// data is not retrieved
				pinPtr.Free();
				m_PreCaptureTimer.Start();
				return;
			}

			// Face Detection
			int faceRegionDetect = DorreTec.FaceEngine.FaceDetection( bitmapData, false );
			
			if ( 0 != faceRegionDetect )
			{
				m_HistoryObject.Record ( true );
			}
			else
			{
				m_HistoryObject.Record ( false );
			}
			
			if ( true == m_ShowFaceRect )
			{

				Bitmap previewImage = GetBitmapObj(bitmapData, 320, 240);
				Graphics myGraphics = Graphics.FromHwnd( m_PanelPreviewAfter.Handle );
				Rectangle srcRect = new Rectangle( 0, 0, previewImage.Width, previewImage.Height);
				Rectangle desRect = new Rectangle( 0, 0, m_PanelPreviewAfter.Width, m_PanelPreviewAfter.Height);
				myGraphics.DrawImage( previewImage, desRect, srcRect, GraphicsUnit.Pixel );

				// draw rect guide
				Pen pen =  new Pen (Color.Yellow, 2 );      // interface parameter: define the area of the frame
				DrawCornerRectWithScale ( previewImage, myGraphics, 60, 40, 200, 160, pen );
				pen.Dispose();

				// check face location

				// Get face location and eyes confidence from training feature
				FaceLocationObject faceLocationObject = new FaceLocationObject();
				faceLocationObject.GetFaceLocation( faceRegionDetect );
				int conditionOfCheck = 0;
				bool acceptable = m_FaceLocationChecker.IsAcceptable ( faceLocationObject.m_X, faceLocationObject.m_Y, faceLocationObject.m_Width, 
					faceLocationObject.m_Height, faceRegionDetect, faceLocationObject.m_EyesConfidence, ref conditionOfCheck );
				// After capture finishes the prompt images are left alone, so the "Relax..." text
				// set below is not cleared by HandleFaceLocationCheck.
				if (!m_FinishCapture) HandleFaceLocationCheck( conditionOfCheck );
				if ( faceRegionDetect >= 1 )
				{
					// pass, check if outside or inside the fixed frame
					if( acceptable )
					{
						faceStatus = true;
						pen = new Pen (Color.Green, 2 );	// draw green frame if passed
					}
					else
					{
						faceStatus = false;
						pen = new Pen (Color.Red, 2 );		// draw red frame if not passed
					}
					DrawRectWithScale ( previewImage, myGraphics, faceLocationObject.m_X, faceLocationObject.m_Y, faceLocationObject.m_Width, faceLocationObject.m_Height, pen );
					pen.Dispose();
				}
				myGraphics.Dispose();
				previewImage.Dispose();
			}
			if (!m_FinishCapture){
				// All three checks must hold on the same tick: an acceptable location now, a
				// passing history and the elapsed countdown.
				if ( true == faceStatus && true == m_HistoryObject.IsPass() && true == m_bCounterTimerElapsed ){
					RegistryInfo RegfaceInfo = new RegistryInfo();
					// SND_ASYNC lets the shutter sound play without blocking the UI thread while
					// capture starts.
					SoundPlayer.PlaySound( RegfaceInfo.GetAppDirectory() + "\\CameraShutter.wav", IntPtr.Zero, SoundPlayer.PlaySoundFlags.SND_ASYNC );
					m_CaptureButton.Enabled = true;
					// Setting Enabled to false has the same effect as Stop; BeginTrainingAction
					// then starts the capture timer.
					m_PreCaptureTimer.Enabled = false;
					BeginTrainingAction();
				}else{
					m_CaptureButton.Enabled = false;
					m_PreCaptureTimer.Start();
				}
			}else{
				// Capture is done, so polling only keeps the preview drawn and shows this text.
				m_PromptText.Text = "Relax...";
				m_PreCaptureTimer.Start();
			}
			pinPtr.Free();  // free the gc handle allocated in bitmapData
			bitmapData = null;
		}

		/// <summary>
		/// Bits are tested in the order 4, 1, 2, 8, and a later match overwrites an earlier one.
		/// Condition 3 (1|2) shows index 2, condition 12 (4|8) shows index 4, and 0 shows index 3.
		/// A nonzero value with none of these bits only clears the text.
		/// </summary>
		private void HandleFaceLocationCheck( int conditionOfCheck )
		{
			m_PromptText.Text = "";
			if ( 0 == conditionOfCheck )
			{
				m_FacePic.ImageIndex = 3;
				m_PromptText.ImageIndex = 3;
			}
			if ( 4 == ( conditionOfCheck & 4 ) )
			{
				m_FacePic.ImageIndex = 0;
				m_PromptText.ImageIndex = 0;
			}
			if ( 1 == ( conditionOfCheck & 1 ) )
			{
				m_FacePic.ImageIndex = 1;
				m_PromptText.ImageIndex = 1;
			}
			if ( 2 == ( conditionOfCheck & 2 ) )
			{
				m_FacePic.ImageIndex = 2;
				m_PromptText.ImageIndex = 2;
			}
			if ( 8 == ( conditionOfCheck & 8 ) ) 
			{
				m_FacePic.ImageIndex = 4;
				m_PromptText.ImageIndex = 4;
			}
		}

		// DrawRectWithScale
		private void DrawRectWithScale ( Bitmap previewImage, Graphics myGraphics, int objX, int objY, int objWidth, int objHeight, Pen pen )
		{
			// Each value maps from image pixels to panel pixels and is truncated by the int cast.
			// A 320x240 frame on the 152x160 panel takes a face at (100,50,80,100) to
			// (47,33,38,66).
			objX = (int) ( objX * ( (double)m_PanelPreviewAfter.Width / (double)previewImage.Width ) );
			objY = (int) ( objY * ( (double)m_PanelPreviewAfter.Height / (double)previewImage.Height ) );
			objWidth = (int) ( objWidth * ( (double)m_PanelPreviewAfter.Width / (double)previewImage.Width ) );
			objHeight = (int) ( objHeight * ( (double)m_PanelPreviewAfter.Height / (double)previewImage.Height ) );
			Rectangle rect = new Rectangle( objX, objY, objWidth, objHeight );
			myGraphics.DrawRectangle( pen, rect ); 
		}


		// DrawCornerRectWithScale
		private void DrawCornerRectWithScale ( Bitmap previewImage, Graphics myGraphics, int objX, int objY, int objWidth, int objHeight, Pen pen )
		{
			// The arm length is in panel pixels and is not scaled. If the scaled width or height
			// is below 40, arms from opposite corners overlap.
			int length = 20;	// length of the side of corner (e.g. cornerX=15, orgX=0)
			
			objX = (int) ( objX * ( (double)m_PanelPreviewAfter.Width / (double)previewImage.Width ) );
			objY = (int) ( objY * ( (double)m_PanelPreviewAfter.Height / (double)previewImage.Height ) );
			objWidth = (int) ( objWidth * ( (double)m_PanelPreviewAfter.Width / (double)previewImage.Width ) );
			objHeight = (int) ( objHeight * ( (double)m_PanelPreviewAfter.Height / (double)previewImage.Height ) );
			/* (X,Y) border
			 * 
			 * (X,Y+objHeight)			 (X+objWidth,Y+objHeight)
			 * 
			 * 
			 * (X,Y)					 (X+objWidth,Y) */
			
			myGraphics.DrawLine ( pen, new Point ( objX, objY ), new Point ( objX, objY + length ) ); // 2 lines at top left
			// Each corner gets one horizontal and one vertical arm that start at the corner point
			// and run inward.
			myGraphics.DrawLine ( pen, new Point ( objX, objY ), new Point ( objX + length, objY ) ); 

			myGraphics.DrawLine ( pen, new Point ( objX, objY+objHeight ), new Point ( objX + length, objY + objHeight ) );	// 2 lines at bottom left
			myGraphics.DrawLine ( pen, new Point ( objX, objY+objHeight ), new Point ( objX, objY + objHeight - length ) );

			myGraphics.DrawLine ( pen, new Point ( objX+objWidth, objY+objHeight ), new Point ( objX + objWidth - length, objY + objHeight ) );	// 2 lines at bottom right
			myGraphics.DrawLine ( pen, new Point ( objX+objWidth, objY+objHeight ), new Point ( objX + objWidth, objY + objHeight - length ) );

			myGraphics.DrawLine ( pen, new Point ( objX+objWidth, objY ), new Point ( objX + objWidth - length, objY ) );	// 2 lines at top right
			myGraphics.DrawLine ( pen, new Point ( objX+objWidth, objY ), new Point ( objX + objWidth, objY + length ) );
		}

		// Page2_Train_Leave
		private void Page2Train_Leave(object sender, System.EventArgs e)
		{
			// Losing focus also stops polling, in addition to OnKillActive and OnFinish.
			m_PreCaptureTimer.Stop();
			m_CaptureTimer.Stop();
		}

		private static System.Threading.ManualResetEvent m_Event = new ManualResetEvent(false);
		/// <summary>
		/// These fields are static, so they persist across page instances. m_StoreImagePath has
		/// fixed slots indexed by m_PicCount, from 0 to TOTAL_CAPTURE_FRAMES-1.
		/// </summary>
		public static string[] m_StoreImagePath = new string[ TOTAL_CAPTURE_FRAMES ];
		public static ArrayList m_ImageBuffer = new ArrayList();
		public static string m_Pathdir;
		public static string m_PathFaceFeatureDir;
		public static string m_CurrentUserName;
		private bool m_ShowFaceRect = true;

		private void m_PictureHideTimer_Tick(object sender, System.EventArgs e)
		{
			m_PromptText.Visible = ! m_PromptText.Visible;
		}

		/// <summary>
		/// Fires once 6 s after activation. It hides the countdown image and opens the countdown
		/// check for automatic capture.
		/// </summary>
		private void m_CounterTimer_Tick(object sender, System.EventArgs e)
		{
			m_CounterTimer.Enabled = false;
			m_bCounterTimerElapsed = true;
            m_Counter.Visible = false;
		}
	}
}

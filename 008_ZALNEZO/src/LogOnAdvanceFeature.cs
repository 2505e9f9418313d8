using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FenteLio;
using SMFTray;
using DataTable=System.Data.DataTable;

namespace ZALNEZO
{
  public partial class LogOnAdvanceFeature : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Advanced-feature panel with password, profile, event management and options entries plus
    /// Back; unlike the enrollment panel, no entry depends on the admin check.
    /// </summary>
    public LogOnAdvanceFeature()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }
    private System.Windows.Forms.Label btnOption;
    private System.Windows.Forms.Label btnPM;
    private System.Windows.Forms.Label btnPW;
    private System.Windows.Forms.Label btnBack;
    private System.Windows.Forms.Label btnEventManagement;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Managed cleanup runs only when called from Dispose(); the finally ensures the base control
      // is still released if disposing the container throws.
      if( disposing ) {
        try {
          // This resolves to the private parameterless overload below, which releases the designer
          // container, not to IDisposable.Dispose.
          Dispose();
        } finally {
          base.Dispose(true);
        }
      } else {
        base.Dispose(false);
      }
    }

    #region Component Designer generated code

    /// <summary>
    /// Releases the designer component container; it stays null unless the designer adds
    /// components, hence the check.
    /// </summary>
    private void Dispose()
    {
      if (components != null) 
      {
        components.Dispose();
      }
    }

    /// <summary>
    /// Stores the identity for this panel; it must be called before any action that relies on
    /// m_UserIdentity, which is otherwise null.
    /// </summary>
    public void SetUserIdentity(string userIdentity)
    {
      m_UserIdentity = userIdentity;
    }

    string m_UserIdentity;
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary> 
    /// Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogOnAdvanceFeature));
      this.btnOption = new System.Windows.Forms.Label();
      this.btnPM = new System.Windows.Forms.Label();
      this.btnPW = new System.Windows.Forms.Label();
      this.btnBack = new System.Windows.Forms.Label();
      this.btnEventManagement = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btnOption
      // 
      this.btnOption.Image = ((System.Drawing.Image)(resources.GetObject("btnOption.Image")));
      this.btnOption.Location = new System.Drawing.Point(0, 114);
      this.btnOption.Name = "btnOption";
      this.btnOption.Size = new System.Drawing.Size(281, 26);
      this.btnOption.TabIndex = 17;
      this.btnOption.MouseLeave += new System.EventHandler(this.btnOption_MouseLeave);
      this.btnOption.Click += new System.EventHandler(this.btnOption_Click);
      this.btnOption.MouseEnter += new System.EventHandler(this.btnOption_MouseEnter);
      // 
      // btnPM
      // 
      this.btnPM.Image = ((System.Drawing.Image)(resources.GetObject("btnPM.Image")));
      this.btnPM.Location = new System.Drawing.Point(0, 51);
      this.btnPM.Name = "btnPM";
      this.btnPM.Size = new System.Drawing.Size(281, 26);
      this.btnPM.TabIndex = 16;
      this.btnPM.MouseLeave += new System.EventHandler(this.btnPM_MouseLeave);
      this.btnPM.Click += new System.EventHandler(this.btnPM_Click);
      this.btnPM.MouseEnter += new System.EventHandler(this.btnPM_MouseEnter);
      // 
      // btnPW
      // 
      this.btnPW.Image = ((System.Drawing.Image)(resources.GetObject("btnPW.Image")));
      this.btnPW.Location = new System.Drawing.Point(0, 19);
      this.btnPW.Name = "btnPW";
      this.btnPW.Size = new System.Drawing.Size(281, 26);
      this.btnPW.TabIndex = 15;
      this.btnPW.MouseLeave += new System.EventHandler(this.btnPW_MouseLeave);
      this.btnPW.Click += new System.EventHandler(this.btnPW_Click);
      this.btnPW.MouseEnter += new System.EventHandler(this.btnPW_MouseEnter);
      // 
      // btnBack
      // 
      this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
      this.btnBack.Location = new System.Drawing.Point(188, 146);
      this.btnBack.Name = "btnBack";
      this.btnBack.Size = new System.Drawing.Size(93, 26);
      this.btnBack.TabIndex = 19;
      this.btnBack.MouseLeave += new System.EventHandler(this.btnBack_MouseLeave);
      this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
      this.btnBack.MouseEnter += new System.EventHandler(this.btnBack_MouseEnter);
      // 
      // btnEventManagement
      // 
      this.btnEventManagement.Image = ((System.Drawing.Image)(resources.GetObject("btnEventManagement.Image")));
      this.btnEventManagement.Location = new System.Drawing.Point(0, 82);
      this.btnEventManagement.Name = "btnEventManagement";
      this.btnEventManagement.Size = new System.Drawing.Size(281, 26);
      this.btnEventManagement.TabIndex = 20;
      this.btnEventManagement.MouseLeave += new System.EventHandler(this.btnEventManagement_MouseLeave);
      this.btnEventManagement.Click += new System.EventHandler(this.btnEventManagement_Click);
      this.btnEventManagement.MouseEnter += new System.EventHandler(this.btnEventManagement_MouseEnter);
      // 
      // LogOnAdvanceFeature
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.Controls.Add(this.btnEventManagement);
      this.Controls.Add(this.btnBack);
      this.Controls.Add(this.btnOption);
      this.Controls.Add(this.btnPM);
      this.Controls.Add(this.btnPW);
      this.Name = "LogOnAdvanceFeature";
      this.Size = new System.Drawing.Size(282, 177);
      this.Load += new System.EventHandler(this.LogOnAdvanceFeature_Load);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Back removes the panel from its parent rather than hiding it, so the parent must be non-null
    /// when clicked; the control itself is not disposed here.
    /// </summary>
    private void btnBack_Click(object sender, System.EventArgs e)
    {
      this.Parent.Controls.Remove(this);
    }

    /// <summary>
    /// Hover draws the "_on" image from the RightMenuItems resource set, scaled to the label's
    /// current size, into a new bitmap that replaces the label image.
    /// </summary>
    private void btnPW_MouseEnter(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnPW.Width,btnPW.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      // The resource key is btnAPW rather than the control name, so renaming the control does not
      // change which image loads.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnAPW_on"),0,0,btnPW.Width,btnPW.Height);
      graph.Dispose();
      btnPW.Image.Dispose();
      btnPW.Image = (Image)bmp;
    }
    /// <summary>
    /// Mouse leave restores the normal btnAPW image with the same steps as the hover handler.
    /// </summary>
    private void btnPW_MouseLeave(object sender, System.EventArgs e)
    {
            System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnPW.Width,btnPW.Height);             //Creating bitmap.
      graph = Graphics.FromImage(bmp);                      //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnAPW"),0,0,btnPW.Width,btnPW.Height);
      graph.Dispose();
      btnPW.Image.Dispose();
      btnPW.Image = (Image)bmp;
    }

    /// <summary>
    /// Same hover swap for the profile entry, using the btnPM images.
    /// </summary>
    private void btnPM_MouseEnter(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnPM.Width,btnPM.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnPM_on"),0,0,btnPM.Width,btnPM.Height);
      graph.Dispose();
      btnPM.Image.Dispose();
      btnPM.Image = (Image)bmp;
    }
    private void btnPM_MouseLeave(object sender, System.EventArgs e)
    {
            System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnPM.Width,btnPM.Height);             //Creating bitmap.
      graph = Graphics.FromImage(bmp);                      //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnPM"),0,0,btnPM.Width,btnPM.Height);
      graph.Dispose();
      btnPM.Image.Dispose();
      btnPM.Image = (Image)bmp;
    }

    /// <summary>
    /// The event-management entry uses the shorter btnEM resource keys, not the control name.
    /// </summary>
    private void btnEventManagement_MouseEnter(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnEventManagement.Width,btnEventManagement.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnEM_on"),0,0,btnEventManagement.Width,btnEventManagement.Height);
      graph.Dispose();
      btnEventManagement.Image.Dispose();
      btnEventManagement.Image = (Image)bmp;
    }
    /// <summary>
    /// Mouse leave restores the normal btnEM image.
    /// </summary>
    private void btnEventManagement_MouseLeave(object sender, System.EventArgs e)
    {
            System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnEventManagement.Width,btnEventManagement.Height);             //Creating bitmap.
      graph = Graphics.FromImage(bmp);                      //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnEM"),0,0,btnEventManagement.Width,btnEventManagement.Height);
      graph.Dispose();
      btnEventManagement.Image.Dispose();
      btnEventManagement.Image = (Image)bmp;
    }

    /// <summary>
    /// Same hover swap for the options entry, using the btnOption images.
    /// </summary>
    private void btnOption_MouseEnter(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnOption.Width,btnOption.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnOption_on"),0,0,btnOption.Width,btnOption.Height);
      graph.Dispose();
      btnOption.Image.Dispose();
      btnOption.Image = (Image)bmp;
    }
    private void btnOption_MouseLeave(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnOption.Width,btnOption.Height);             //Creating bitmap.
      graph = Graphics.FromImage(bmp);                      //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnOption"),0,0,btnOption.Width,btnOption.Height);
      graph.Dispose();
      btnOption.Image.Dispose();
      btnOption.Image = (Image)bmp;
    }
    /// <summary>
    /// Back sits at 188,146 here, not 189,114 as on the enrollment panel, but uses the same btnBack
    /// resource pair scaled to 93 by 26.
    /// </summary>
    private void btnBack_MouseEnter(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnBack.Width,btnBack.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnBack_on"),0,0,btnBack.Width,btnBack.Height);
      graph.Dispose();
      btnBack.Image.Dispose();
      btnBack.Image = (Image)bmp;
    }
    private void btnBack_MouseLeave(object sender, System.EventArgs e)
    {
            System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnBack.Width,btnBack.Height);             //Creating bitmap.
      graph = Graphics.FromImage(bmp);                      //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnBack"),0,0,btnBack.Width,btnBack.Height);
      graph.Dispose();
      btnBack.Image.Dispose();
      btnBack.Image = (Image)bmp;
    }

    /// <summary>
    /// On load, all five menu images are redrawn from RightMenuItems at each label's size,
    /// replacing the Designer-embedded images so the starting look matches what the leave handlers
    /// restore.
    /// </summary>
    private void LogOnAdvanceFeature_Load(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
      System.Drawing.Graphics graph = null; // Creating Graphics
      System.Drawing.Bitmap bmp_storeLocal = null; //Creating bitmap.
      System.Drawing.Graphics graph_storeLocal = null; // Creating Graphics
      System.Drawing.Bitmap bmp_storeServer = null; //Creating bitmap.
      System.Drawing.Graphics graph_storeServer = null; // Creating Graphics
      System.Drawing.Bitmap bmp_storeCard = null; //Creating bitmap.
      System.Drawing.Graphics graph_storeCard = null; // Creating Graphics
      System.Drawing.Bitmap bmp_CPS = null; //Creating bitmap.
      System.Drawing.Graphics graph_CPS = null; // Creating Graphics

      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      // Each entry gets its own bitmap because a label keeps a reference to the image assigned to
      // it; sharing one bitmap would make the labels draw the same picture.
      bmp = new Bitmap(btnPW.Width,btnPW.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnAPW"),0,0,btnPW.Width,btnPW.Height);
      btnPW.Image = (Image)bmp;

      bmp_storeLocal = new Bitmap(btnPM.Width,btnPM.Height);  //Creating bitmap.
      graph_storeLocal = Graphics.FromImage(bmp_storeLocal);            //Creating graphics from bmp picture box.
      graph_storeLocal.DrawImage((System.Drawing.Image)rm.GetObject("btnPM"),0,0,btnPM.Width,btnPM.Height);
      btnPM.Image = (Image)bmp_storeLocal;

      bmp_storeServer = new Bitmap(btnEventManagement.Width,btnEventManagement.Height);  //Creating bitmap.
      graph_storeServer = Graphics.FromImage(bmp_storeServer);            //Creating graphics from bmp picture box.
      graph_storeServer.DrawImage((System.Drawing.Image)rm.GetObject("btnEM"),0,0,btnEventManagement.Width,btnEventManagement.Height);
      btnEventManagement.Image = (Image)bmp_storeServer;

      // The options image is drawn before Back, though the order has no effect since each label is
      // independent.
      bmp_CPS = new Bitmap(btnOption.Width,btnOption.Height);  //Creating bitmap.
      graph_CPS = Graphics.FromImage(bmp_CPS);            //Creating graphics from bmp picture box.
      graph_CPS.DrawImage((System.Drawing.Image)rm.GetObject("btnOption"),0,0,btnOption.Width,btnOption.Height);
      btnOption.Image = (Image)bmp_CPS;

      bmp_storeCard = new Bitmap(btnBack.Width,btnBack.Height);             //Creating bitmap.
      graph_storeCard = Graphics.FromImage(bmp_storeCard);                      //Creating graphics from bmp picture box.
      graph_storeCard.DrawImage((System.Drawing.Image)rm.GetObject("btnBack"),0,0,btnBack.Width,btnBack.Height);
      btnBack.Image = (Image)bmp_storeCard;
    }

    private void btnPW_Click(object sender, System.EventArgs e)
    {
      Module1.StartPasswordWizard();
    }

    /// <summary>
    /// The code names no program or form for this entry: it does nothing here.
    /// </summary>
    private void btnPM_Click(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// The SafetyGuard option and schedule pages, one under the other in a plain window.
    /// </summary>
    private void btnOption_Click(object sender, System.EventArgs e)
    {
      Form options = new Form();
      Control option = new SafetyGuard.OptionPage();
      Control schedule = new SafetyGuard.SchedulePage();

      schedule.Top = option.Bottom;
      options.Text = "Options";
      options.AutoScroll = true;
      options.Controls.Add(option);
      options.Controls.Add(schedule);
      options.ClientSize = new Size(option.Width + SystemInformation.VerticalScrollBarWidth, option.Height);
      options.Show();
    }

    private void btnEventManagement_Click(object sender, System.EventArgs e)
    {
      new SmartFaceLog.EventLogForm().Show();
    }
  }
}

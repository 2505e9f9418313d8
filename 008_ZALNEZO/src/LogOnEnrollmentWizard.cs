using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FenteLio;
using SMFTray;
using DataTable=System.Data.DataTable;

namespace ZALNEZO
{
  public partial class LogOnEnrollmentWizard : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Panel for updating or deleting the current user's enrolled face data, with an extra
    /// create-new-user entry shown only to administrators. Each menu item is a Label whose Image is
    /// swapped on hover.
    /// </summary>
    public LogOnEnrollmentWizard()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // The admin check runs once, at construction, so a change in group membership after the
      // panel is created is not reflected until a new instance is built.
      if(Module1.IsUserAdminGroup())
      {
        // Enabled and Visible are set together so the create entry neither shows nor takes clicks
        // for non-administrators; both Designer values are overridden here.
        btnCNWU.Enabled = true;
        btnCNWU.Visible = true;
      }
      else
      {
        btnCNWU.Enabled = false;
        btnCNWU.Visible = false;
      }
    }
    private System.Windows.Forms.Label btnBack;
    private System.Windows.Forms.Label btnCNWU;
    private System.Windows.Forms.Label btnUA;
    private System.Windows.Forms.Label btnDA;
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogOnEnrollmentWizard));
      this.btnBack = new System.Windows.Forms.Label();
      this.btnCNWU = new System.Windows.Forms.Label();
      this.btnUA = new System.Windows.Forms.Label();
      this.btnDA = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btnBack
      // 
      this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
      this.btnBack.Location = new System.Drawing.Point(189, 114);
      this.btnBack.Name = "btnBack";
      this.btnBack.Size = new System.Drawing.Size(93, 26);
      this.btnBack.TabIndex = 10;
      this.btnBack.MouseLeave += new System.EventHandler(this.btnBack_MouseLeave);
      this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
      this.btnBack.MouseEnter += new System.EventHandler(this.btnBack_MouseEnter);
      // 
      // btnCNWU
      // 
      this.btnCNWU.Image = ((System.Drawing.Image)(resources.GetObject("btnCNWU.Image")));
      this.btnCNWU.Location = new System.Drawing.Point(0, 82);
      this.btnCNWU.Name = "btnCNWU";
      this.btnCNWU.Size = new System.Drawing.Size(281, 26);
      this.btnCNWU.TabIndex = 9;
      this.btnCNWU.MouseLeave += new System.EventHandler(this.btnCNWU_MouseLeave);
      this.btnCNWU.Click += new System.EventHandler(this.btnCreateAccount_Click);
      this.btnCNWU.MouseEnter += new System.EventHandler(this.btnCNWU_MouseEnter);
      // 
      // btnUA
      // 
      this.btnUA.Image = ((System.Drawing.Image)(resources.GetObject("btnUA.Image")));
      this.btnUA.Location = new System.Drawing.Point(0, 19);
      this.btnUA.Name = "btnUA";
      this.btnUA.Size = new System.Drawing.Size(281, 26);
      this.btnUA.TabIndex = 11;
      this.btnUA.MouseLeave += new System.EventHandler(this.btnUA_MouseLeave);
      this.btnUA.Click += new System.EventHandler(this.btnUpdateAccount_Click);
      this.btnUA.MouseEnter += new System.EventHandler(this.btnUA_MouseEnter);
      // 
      // btnDA
      // 
      this.btnDA.Image = ((System.Drawing.Image)(resources.GetObject("btnDA.Image")));
      this.btnDA.Location = new System.Drawing.Point(0, 51);
      this.btnDA.Name = "btnDA";
      this.btnDA.Size = new System.Drawing.Size(281, 26);
      this.btnDA.TabIndex = 12;
      this.btnDA.MouseLeave += new System.EventHandler(this.btnDA_MouseLeave);
      this.btnDA.Click += new System.EventHandler(this.btnDeleteAccount_Click);
      this.btnDA.MouseEnter += new System.EventHandler(this.btnDA_MouseEnter);
      // 
      // LogOnEnrollmentWizard
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.Controls.Add(this.btnDA);
      this.Controls.Add(this.btnUA);
      this.Controls.Add(this.btnBack);
      this.Controls.Add(this.btnCNWU);
      this.Name = "LogOnEnrollmentWizard";
      this.Size = new System.Drawing.Size(282, 177);
      this.Load += new System.EventHandler(this.LogOnEnrollmentWizard_Load);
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
    /// current size (281 by 26 per the Designer), into a new bitmap that replaces the label image.
    /// </summary>
    private void btnUA_MouseEnter(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnUA.Width,btnUA.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      // The resource is stretched to the label's Width and Height, so a resource of another size
      // is scaled rather than clipped.
      System.Drawing.Image source = (System.Drawing.Image)rm.GetObject("btnUSFA_on");
      graph.DrawImage(source,0,0,btnUA.Width,btnUA.Height);
      source.Dispose();
      graph.Dispose();
      btnUA.Image.Dispose();
      btnUA.Image = (Image)bmp;
    }
    /// <summary>
    /// Mouse leave restores the normal image with the same steps as the hover handler; the resource
    /// names must stay paired as "X" and "X_on".
    /// </summary>
    private void btnUA_MouseLeave(object sender, System.EventArgs e)
    {
            System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnUA.Width,btnUA.Height);             //Creating bitmap.
      graph = Graphics.FromImage(bmp);                      //Creating graphics from bmp picture box.
      System.Drawing.Image source = (System.Drawing.Image)rm.GetObject("btnUSFA");
      graph.DrawImage(source,0,0,btnUA.Width,btnUA.Height);
      source.Dispose();
      graph.Dispose();
      btnUA.Image.Dispose();
      btnUA.Image = (Image)bmp;
    }
    /// <summary>
    /// Same hover swap for the delete entry, using the btnDSFA images.
    /// </summary>
    private void btnDA_MouseEnter(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnDA.Width,btnDA.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      System.Drawing.Image source = (System.Drawing.Image)rm.GetObject("btnDSFA_on");
      graph.DrawImage(source,0,0,btnDA.Width,btnDA.Height);
      source.Dispose();
      graph.Dispose();
      btnDA.Image.Dispose();
      btnDA.Image = (Image)bmp;
    }
    private void btnDA_MouseLeave(object sender, System.EventArgs e)
    {
            System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnDA.Width,btnDA.Height);             //Creating bitmap.
      graph = Graphics.FromImage(bmp);                      //Creating graphics from bmp picture box.
      System.Drawing.Image source = (System.Drawing.Image)rm.GetObject("btnDSFA");
      graph.DrawImage(source,0,0,btnDA.Width,btnDA.Height);
      source.Dispose();
      graph.Dispose();
      btnDA.Image.Dispose();
      btnDA.Image = (Image)bmp;
    }
    /// <summary>
    /// Same hover swap for the create entry; it still fires only when the label is visible, so
    /// non-administrators never reach it.
    /// </summary>
    private void btnCNWU_MouseEnter(object sender, System.EventArgs e)
    {
      System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnCNWU.Width,btnCNWU.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      System.Drawing.Image source = (System.Drawing.Image)rm.GetObject("btnCNWU_on");
      graph.DrawImage(source,0,0,btnCNWU.Width,btnCNWU.Height);
      source.Dispose();
      graph.Dispose();
      btnCNWU.Image.Dispose();
      btnCNWU.Image = (Image)bmp;
    }
    private void btnCNWU_MouseLeave(object sender, System.EventArgs e)
    {
            System.Resources.ResourceManager rm = null;  // get a reference to the resources
      System.Reflection.Assembly ma; // get the assembly for the resource calls
      System.Drawing.Bitmap bmp = null; //Creating bitmap.
    System.Drawing.Graphics graph = null; // Creating Graphics
      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnCNWU.Width,btnCNWU.Height);             //Creating bitmap.
      graph = Graphics.FromImage(bmp);                      //Creating graphics from bmp picture box.
      System.Drawing.Image source = (System.Drawing.Image)rm.GetObject("btnCNWU");
      graph.DrawImage(source,0,0,btnCNWU.Width,btnCNWU.Height);
      source.Dispose();
      graph.Dispose();
      btnCNWU.Image.Dispose();
      btnCNWU.Image = (Image)bmp;
    }
    /// <summary>
    /// Back uses its own 93 by 26 size, so its images are scaled to that smaller area.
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
      System.Drawing.Image source = (System.Drawing.Image)rm.GetObject("btnBack_on");
      graph.DrawImage(source,0,0,btnBack.Width,btnBack.Height);
      source.Dispose();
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
      System.Drawing.Image source = (System.Drawing.Image)rm.GetObject("btnBack");
      graph.DrawImage(source,0,0,btnBack.Width,btnBack.Height);
      source.Dispose();
      graph.Dispose();
      btnBack.Image.Dispose();
      btnBack.Image = (Image)bmp;
    }

    /// <summary>
    /// On load, every menu image is redrawn from RightMenuItems at each label's size, replacing the
    /// Designer-embedded images so the starting look matches what the leave handlers restore.
    /// </summary>
    private void LogOnEnrollmentWizard_Load(object sender, System.EventArgs e)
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

      ma = this.GetType().Assembly;  // Get the assembly
      // the resource name will always be RightMenuItems
      rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", ma);

      bmp = new Bitmap(btnUA.Width,btnUA.Height);  //Creating bitmap.
      graph = Graphics.FromImage(bmp);            //Creating graphics from bmp picture box.
      graph.DrawImage((System.Drawing.Image)rm.GetObject("btnUSFA"),0,0,btnUA.Width,btnUA.Height);
      btnUA.Image = (Image)bmp;

      bmp_storeLocal = new Bitmap(btnDA.Width,btnDA.Height);  //Creating bitmap.
      graph_storeLocal = Graphics.FromImage(bmp_storeLocal);            //Creating graphics from bmp picture box.
      graph_storeLocal.DrawImage((System.Drawing.Image)rm.GetObject("btnDSFA"),0,0,btnDA.Width,btnDA.Height);
      btnDA.Image = (Image)bmp_storeLocal;

      // The create entry is drawn even when hidden, so its image is ready if it becomes visible.
      bmp_storeServer = new Bitmap(btnCNWU.Width,btnCNWU.Height);  //Creating bitmap.
      graph_storeServer = Graphics.FromImage(bmp_storeServer);            //Creating graphics from bmp picture box.
      graph_storeServer.DrawImage((System.Drawing.Image)rm.GetObject("btnCNWU"),0,0,btnCNWU.Width,btnCNWU.Height);
      btnCNWU.Image = (Image)bmp_storeServer;

      bmp_storeCard = new Bitmap(btnBack.Width,btnBack.Height);             //Creating bitmap.
      graph_storeCard = Graphics.FromImage(bmp_storeCard);                      //Creating graphics from bmp picture box.
      graph_storeCard.DrawImage((System.Drawing.Image)rm.GetObject("btnBack"),0,0,btnBack.Width,btnBack.Height);
      btnBack.Image = (Image)bmp_storeCard;
    }

    private void btnCreateAccount_Click(object sender, System.EventArgs e)
    {
      Module1.RunTrainingWizard();
    }

    private void btnUpdateAccount_Click(object sender, System.EventArgs e)
    {
      Module1.RunTrainingWizard();
    }

    private void btnDeleteAccount_Click(object sender, System.EventArgs e)
    {
      Module1.DeleteCurrentUserAccount();
    }
  }
}

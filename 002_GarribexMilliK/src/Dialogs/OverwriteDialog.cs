/*
 * Shows a borderless dialog that asks how to treat a file that already exists, with four choices
 * in a command menu and a Cancel button in the bottom panel. Executing a menu item maps its index
 * to an overwrite action, stores it for the Action property and closes the form with an OK result.
 * Cancel closes it with a Cancel result and leaves the action untouched. Button clicks go through
 * the same key handler as the function keys, and the form sees those keys first because key
 * preview is on.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Garribex.MilliKControls;

namespace Garribex.MilliK.Dialogs
{
  /// <summary>
  /// Summary description for OverwriteDialog.
  /// </summary>
  public class OverwriteDialog : Form
  {
    // The required controls and panel references
    private Garribex.MilliKControls.CommandButton         button4;
    private Garribex.MilliKControls.CommandButton         button3;
    private Garribex.MilliKControls.CommandButton         button2;
    private Garribex.MilliKControls.CommandButton         button1;
    private System.Windows.Forms.Panel                    mainPanel;
    private Garribex.MilliKControls.CommandMenu           commandMenu;
    private System.Windows.Forms.Label                    captionLabel;
    private System.Windows.Forms.Panel                    navigationPanel;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer	              components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.mainPanel = new System.Windows.Forms.Panel();
      this.commandMenu = new Garribex.MilliKControls.CommandMenu();
      this.captionLabel = new System.Windows.Forms.Label();
      this.navigationPanel = new System.Windows.Forms.Panel();
      this.button4 = new Garribex.MilliKControls.CommandButton();
      this.button3 = new Garribex.MilliKControls.CommandButton();
      this.button2 = new Garribex.MilliKControls.CommandButton();
      this.button1 = new Garribex.MilliKControls.CommandButton();
      this.mainPanel.SuspendLayout();
      this.navigationPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainPanel
      // 
      this.mainPanel.BackColor = System.Drawing.SystemColors.Window;
      this.mainPanel.Controls.Add(this.commandMenu);
      this.mainPanel.Controls.Add(this.captionLabel);
      this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mainPanel.Location = new System.Drawing.Point(0, 0);
      this.mainPanel.Name = "mainPanel";
      this.mainPanel.Size = new System.Drawing.Size(320, 193);
      // 
      // commandMenu
      // 
      this.commandMenu.BackColor = System.Drawing.Color.White;
      this.commandMenu.ForeColor = System.Drawing.Color.DimGray;
      this.commandMenu.Items.Add("Don't Overwrite Any");
      this.commandMenu.Items.Add("Don't Overwrite Once");
      this.commandMenu.Items.Add("Overwrite Once");
      this.commandMenu.Items.Add("Overwrite All");
      this.commandMenu.LineThickness = 2;
      this.commandMenu.Location = new System.Drawing.Point(65, 55);
      this.commandMenu.Name = "commandMenu";
      this.commandMenu.SelectedIndex = 0;
      this.commandMenu.Size = new System.Drawing.Size(200, 80);
      this.commandMenu.TabIndex = 3;
      this.commandMenu.Text = "commandMenu1";
      this.commandMenu.ExecuteCommand += new EventHandler<CommandEventArgs>(this.OnExecuteCommand);
      // 
      // captionLabel
      // 
      this.captionLabel.ForeColor = System.Drawing.Color.Blue;
      this.captionLabel.Location = new System.Drawing.Point(6, 12);
      this.captionLabel.Name = "captionLabel";
      this.captionLabel.Size = new System.Drawing.Size(311, 36);
      this.captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // navigationPanel
      // 
      this.navigationPanel.BackColor = System.Drawing.SystemColors.Window;
      this.navigationPanel.Controls.Add(this.button4);
      this.navigationPanel.Controls.Add(this.button3);
      this.navigationPanel.Controls.Add(this.button2);
      this.navigationPanel.Controls.Add(this.button1);
      this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.navigationPanel.Location = new System.Drawing.Point(0, 193);
      this.navigationPanel.Name = "navigationPanel";
      this.navigationPanel.Size = new System.Drawing.Size(320, 22);
      // 
      // button4
      // 
      this.button4.BackColor = System.Drawing.Color.White;
      this.button4.Font = new System.Drawing.Font("Tahoma", 10F);
      this.button4.ForeColor = System.Drawing.Color.Red;
      this.button4.LineThickness = 1;
      this.button4.Location = new System.Drawing.Point(241, 1);
      this.button4.Name = "button4";
      this.button4.ReverseOnFocus = true;
      this.button4.Size = new System.Drawing.Size(78, 20);
      this.button4.TabIndex = 16;
      this.button4.TabStop = false;
      this.button4.Click += new System.EventHandler(this.OnButtonClick);
      // 
      // button3
      // 
      this.button3.BackColor = System.Drawing.Color.White;
      this.button3.Font = new System.Drawing.Font("Tahoma", 10F);
      this.button3.ForeColor = System.Drawing.Color.Red;
      this.button3.LineThickness = 1;
      this.button3.Location = new System.Drawing.Point(161, 1);
      this.button3.Name = "button3";
      this.button3.ReverseOnFocus = true;
      this.button3.Size = new System.Drawing.Size(78, 20);
      this.button3.TabIndex = 15;
      this.button3.TabStop = false;
      this.button3.Click += new System.EventHandler(this.OnButtonClick);
      // 
      // button2
      // 
      this.button2.BackColor = System.Drawing.Color.White;
      this.button2.Font = new System.Drawing.Font("Tahoma", 10F);
      this.button2.ForeColor = System.Drawing.Color.Red;
      this.button2.LineThickness = 1;
      this.button2.Location = new System.Drawing.Point(81, 1);
      this.button2.Name = "button2";
      this.button2.ReverseOnFocus = true;
      this.button2.Size = new System.Drawing.Size(78, 20);
      this.button2.TabIndex = 14;
      this.button2.TabStop = false;
      this.button2.Click += new System.EventHandler(this.OnButtonClick);
      // 
      // button1
      // 
      this.button1.BackColor = System.Drawing.Color.White;
      this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
      this.button1.ForeColor = System.Drawing.Color.Red;
      this.button1.LineThickness = 1;
      this.button1.Location = new System.Drawing.Point(1, 1);
      this.button1.Name = "button1";
      this.button1.ReverseOnFocus = true;
      this.button1.Size = new System.Drawing.Size(78, 20);
      this.button1.TabIndex = 13;
      this.button1.TabStop = false;
      this.button1.Text = "Cancel";
      this.button1.Click += new System.EventHandler(this.OnButtonClick);
      // 
      // OverwriteDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(320, 215);
      this.ControlBox = false;
      this.Controls.Add(this.mainPanel);
      this.Controls.Add(this.navigationPanel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.KeyPreview = true;
      this.Name = "OverwriteDialog";
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
      this.mainPanel.ResumeLayout(false);
      this.navigationPanel.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    #region Construction and destruction

    /// <summary>
    /// Constructor
    /// </summary>
    public OverwriteDialog()
    {
      //
      // Required for Windows Form Designer support
      //
      this.InitializeComponent();

      // Each button carries its function key so that a click can be replayed as that key press; of
      // these keys, only F1 has a case in the key handler.
      this.button1.Tag = Keys.F1;
      this.button2.Tag = Keys.F2;
      this.button3.Tag = Keys.F3;
      this.button4.Tag = Keys.F4;
     
      this.Translate();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public OverwriteDialog(string caption)
    {
      //
      // Required for Windows Form Designer support
      //
      this.InitializeComponent();

      // The caption is set after InitializeComponent because the label it writes to is created
      // there.
      this.Caption = caption;

      this.button1.Tag = Keys.F1;
      this.button2.Tag = Keys.F2;
      this.button3.Tag = Keys.F3;
      this.button4.Tag = Keys.F4;

      // Translation runs last so the localised menu and Cancel text replace the designer strings.
      this.Translate();
    }
    #endregion

    #region Public interfaces
    /// <summary>
    /// Gets or sets the caption text
    /// </summary>
    public string Caption
    {
      get { return this.captionLabel.Text; }
      set { this.captionLabel.Text = value; }
    }

    /// <summary>
    /// Gets the action
    /// </summary>
    public Garribex.MilliK.Events.OverwriteAction Action
    {
      // Holds the enum's default value until a menu item is executed, so callers should check the
      // dialog result before reading it.
      get { return this.action; }
    }
    #endregion

    #region Class methods
    /// <summary>
    /// Performs translation for this screen
    /// </summary>
    private void Translate()
    {
      // The order of these items must match the index cases in OnExecuteCommand, since the action
      // is chosen by position, not by text.
      this.commandMenu.Items[0] = tr("Do Not Overwrite Any");
      this.commandMenu.Items[1] = tr("Do Not Overwrite Once");
      this.commandMenu.Items[2] = tr("Overwrite Once");
      this.commandMenu.Items[3] = tr("Overwrite All");
      this.button1.Text = tr("Cancel");
    }

    #endregion

    #region Event handlers
    /// <summary>
    /// Command event handler for the command menu
    /// </summary>
    private void OnExecuteCommand(object sender, CommandEventArgs e)
    {
      // An index outside 0 to 3 leaves the previous action in place but still closes the form with
      // OK.
      switch (e.Index)
      {
        case 0: this.action = Garribex.MilliK.Events.OverwriteAction.OverwriteNone; break;
        case 1: this.action = Garribex.MilliK.Events.OverwriteAction.NoOverwriteOnce; break;
        case 2: this.action = Garribex.MilliK.Events.OverwriteAction.OverwriteOnce; break;
        case 3: this.action = Garribex.MilliK.Events.OverwriteAction.OverwriteAll; break;
      }
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Click event handler for the navigation panel buttons button
    /// </summary>
    private void OnButtonClick(object sender, EventArgs e)
    {
      Control button = (Control) sender;
      // The cast needs every button's Tag to hold a Keys value, as both constructors set; clicking
      // button1 therefore behaves exactly like pressing F1.
      OnKeyDown(sender, new KeyEventArgs((Keys) button.Tag));
    }

    /// <summary>
    /// KeyDown event handler for the form
    /// </summary>
    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      Keys key = e.KeyCode;

      switch (key)
      {
        case Keys.F1:
          this.DialogResult = DialogResult.Cancel;
          this.Close();
          break;
      }
    }

    /// <summary>
    /// Performs string translation
    /// </summary>
    private string tr(string key)
    {
      return Localisation.Instance[key];
    }

    #endregion

    #region Private data
    private Garribex.MilliK.Events.OverwriteAction action;
    #endregion
  }
}

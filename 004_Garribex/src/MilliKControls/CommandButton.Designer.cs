namespace Garribex.MilliKControls
{
    using System;
    using System.Drawing;

    public partial class CommandButton : System.Windows.Forms.Control
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CommandButton
            // 
            this.BackColor = Color.DarkGray;
            this.ForeColor = Color.White;
            this.Size = new System.Drawing.Size(100, 20);
            this.Click += new System.EventHandler(this.OnClick);
            this.GotFocus += new System.EventHandler(this.OnFocusChanged);
            this.LostFocus += new System.EventHandler(this.OnFocusChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);

            this.ResumeLayout(false);
        }

        #endregion

        // Clicked.
        private EventHandler<CommandEventArgs> clicked;
        public event EventHandler<CommandEventArgs> Clicked { add { clicked += value; } remove { clicked -= value; } }
    }
}

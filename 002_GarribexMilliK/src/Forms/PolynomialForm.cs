/*
 * Lets the user edit four polynomial coefficients, held in the first coefficient set of a
 * TemperatureConversion. The conversion constructor copies those values into a four-row selection
 * menu as formatted text. Each edit rewrites only that menu text. On OK, the coefficients are
 * validated and then parsed back into the conversion, while Cancel closes without writing
 * anything. Button clicks and F-keys share one handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Garribex.MilliK.Conversion;
using Garribex.MilliKControls;

namespace Garribex.MilliK.Forms
{
	public class PolynomialForm : System.Windows.Forms.Form {
		/// <summary>
		/// Scientific notation with six decimals and a signed two-digit exponent, so 0.00123 shows
		/// as "1.230000E-03" and 1234.5 as "1.234500E03".
		/// </summary>
		private const string OFORMAT = "0.000000E-00";
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel detailsPanel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label conversionLabel;
		private Garribex.MilliKControls.SelectionMenu selectionMenu;
		private System.Windows.Forms.Panel navigationPanel;
		private Garribex.MilliKControls.CommandButton button4;
		private Garribex.MilliKControls.CommandButton button3;
		private Garribex.MilliKControls.CommandButton button2;
		private Garribex.MilliKControls.CommandButton button1;
		private TemperatureConversion conversion;
		
		public PolynomialForm() {
			InitializeComponent();
      conversionLabel.Text = tr("Polynomial coefficients:");
      button4.Text = tr("OK");
      button1.Text = tr("Cancel");
    }

		/// <summary>
		/// Tags let OnButtonClick turn each button into its F-key. BeginEdit runs last, after
		/// conversion is set, because it reads RangeCoefficients.
		/// </summary>
		public PolynomialForm(TemperatureConversion conversion): this() {
			this.conversion = conversion;
      button1.Tag = Keys.F1;
      button2.Tag = Keys.F2;
			button3.Tag = Keys.F3;
      button4.Tag = Keys.F4;
      BeginEdit();
    }

		/// <summary>
		/// KeyPreview lets this see keys before child controls. Only F1 (cancel) and F4 (OK) act,
		/// so F2, F3 and their buttons do nothing.
		/// </summary>
		void OnKeyDown(object sender, KeyEventArgs e) {
			switch (e.KeyCode) {
        case Keys.F1: OnCancel(); break;
				case Keys.F4: OnOK(); break;
			}
		}

    void OnCancel() {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// Validation comes before EndEdit, so an all-zero set is never written back. If validation
    /// fails, the form stays open.
    /// </summary>
    void OnOK() {
			if (ValidateConversion()) {
				EndEdit();
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
    }
    /// <summary>
    /// Replays a click as the key stored in the button's Tag, so clicks follow the same path as key
    /// presses.
    /// </summary>
    void OnButtonClick(object sender, EventArgs e) {
      Control control = sender as Control;
			OnKeyDown(this, new KeyEventArgs((Keys)control.Tag));
    }
		
		void OnChangeSelection(object sender, SelectionChangeEventArgs e) {
		}		

		void OnEditSelection(object sender, SelectionEditEventArgs e) {
			switch (e.Index) {
				case 0: EditDouble(e.Index, tr("Please enter C0"), OFORMAT); break;
				case 1: EditDouble(e.Index, tr("Please enter C1"), OFORMAT); break;
				case 2: EditDouble(e.Index, tr("Please enter C2"), OFORMAT); break;
				case 3: EditDouble(e.Index, tr("Please enter C3"), OFORMAT); break;
			}
		}
		
		void BeginEdit() {
			selectionMenu.Items[0] = conversion.RangeCoefficients[0][0].ToString(OFORMAT);
			selectionMenu.Items[1] = conversion.RangeCoefficients[0][1].ToString(OFORMAT);
			selectionMenu.Items[2] = conversion.RangeCoefficients[0][2].ToString(OFORMAT);
			selectionMenu.Items[3] = conversion.RangeCoefficients[0][3].ToString(OFORMAT);
			selectionMenu.Refresh();
		}

		void EndEdit() {
			conversion.RangeCoefficients[0][0] = double.Parse(selectionMenu.Items[0]);
			conversion.RangeCoefficients[0][1] = double.Parse(selectionMenu.Items[1]);
			conversion.RangeCoefficients[0][2] = double.Parse(selectionMenu.Items[2]);
			conversion.RangeCoefficients[0][3] = double.Parse(selectionMenu.Items[3]);
		}
		
    /// <summary>
    /// If the current text does not parse, the dialog starts at 0. The new value goes only into the
    /// menu text, in the given format, and reaches the conversion only through EndEdit.
    /// </summary>
    void EditDouble(int field, string caption, string format) {
      double value = 0;
      try {
        value = double.Parse(selectionMenu.Items[field]);
      } catch { }
      using (NumberEntryDialog dialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Double)) {
        dialog.Caption = caption;
        dialog.Format = format;
        dialog.Value = value;
        dialog.ShowDialog();
        if (dialog.DialogResult == DialogResult.OK) {
          selectionMenu.Items[field] = ((double) dialog.Value).ToString(format);
        }
      }
    }
    
    /// <summary>
    /// Parses all four menu entries and fails only when every one is zero.
    /// </summary>
    bool ValidateConversion() {
      double c0 = double.Parse(selectionMenu.Items[0]);
      double c1 = double.Parse(selectionMenu.Items[1]);
      double c2 = double.Parse(selectionMenu.Items[2]);
      double c3 = double.Parse(selectionMenu.Items[3]);
      if (c0 == 0 && c1 == 0 && c2 == 0 && c3 == 0) {
        WarningDialog.Show(tr("At least one coefficient must be non-zero"), tr("Invalid Coefficients"), WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
    	return false;
      }
      return true;
    }
		#region Character string localisation
		/// <summary>
		/// Looks up the display text for a key in the shared localisation table.
		/// </summary>
		string tr(string key) {
			return Localisation.Instance[key];
		}
		#endregion
		
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent() {
			this.detailsPanel = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.conversionLabel = new System.Windows.Forms.Label();
			this.selectionMenu = new Garribex.MilliKControls.SelectionMenu();
			this.navigationPanel = new System.Windows.Forms.Panel();
			this.button4 = new Garribex.MilliKControls.CommandButton();
			this.button3 = new Garribex.MilliKControls.CommandButton();
			this.button2 = new Garribex.MilliKControls.CommandButton();
			this.button1 = new Garribex.MilliKControls.CommandButton();
			this.detailsPanel.SuspendLayout();
			this.navigationPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// detailsPanel
			// 
			this.detailsPanel.BackColor = System.Drawing.Color.White;
			this.detailsPanel.Controls.Add(this.label1);
			this.detailsPanel.Controls.Add(this.conversionLabel);
			this.detailsPanel.Controls.Add(this.selectionMenu);
			this.detailsPanel.Dock = DockStyle.Fill;
			this.detailsPanel.Location = new System.Drawing.Point(0, 0);
			this.detailsPanel.Name = "detailsPanel";
			this.detailsPanel.Size = new System.Drawing.Size(320, 193);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(58, 132);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(253, 20);
			this.label1.Text = "1/T=C0+C1In(R)+C2[In(R)]²+C3[In(R)]³";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// conversionLabel
			// 
			this.conversionLabel.Location = new System.Drawing.Point(16, 13);
			this.conversionLabel.Name = "conversionLabel";
			this.conversionLabel.Size = new System.Drawing.Size(186, 20);
			this.conversionLabel.Text = "Polynomial coefficients:";
			// 
			// selectionMenu
			// 
			this.selectionMenu.BackColor = System.Drawing.Color.White;
			this.selectionMenu.ForeColor = System.Drawing.Color.DimGray;
			this.selectionMenu.ItemAlignment = System.Drawing.ContentAlignment.TopCenter;
			this.selectionMenu.Items.Add("");
			this.selectionMenu.Items.Add("");
			this.selectionMenu.Items.Add("");
			this.selectionMenu.Items.Add("");
			this.selectionMenu.LabelAlignment = System.Drawing.ContentAlignment.TopLeft;
			this.selectionMenu.Labels.Add("C0      ");
			this.selectionMenu.Labels.Add("C1      ");
			this.selectionMenu.Labels.Add("C2      ");
			this.selectionMenu.Labels.Add("C3  ");
			this.selectionMenu.LineThickness = 1;
			this.selectionMenu.Location = new System.Drawing.Point(16, 46);
			this.selectionMenu.MinimumLabelWidth = 50;
			this.selectionMenu.Name = "selectionMenu";
			this.selectionMenu.NextSelectionMenu = null;
			this.selectionMenu.PreviousSelectionMenu = null;
			this.selectionMenu.SelectedIndex = 0;
			this.selectionMenu.SelectedItem = "";
			this.selectionMenu.SelectedSide = 1;
			this.selectionMenu.Size = new System.Drawing.Size(288, 83);
			this.selectionMenu.TabIndex = 0;
			this.selectionMenu.Text = "selectionMenu1";
			this.selectionMenu.ChangeSelection += new System.EventHandler<SelectionChangeEventArgs>(this.OnChangeSelection);
			this.selectionMenu.EditSelection += new System.EventHandler<SelectionEditEventArgs>(this.OnEditSelection);
			// 
			// navigationPanel
			// 
			this.navigationPanel.BackColor = System.Drawing.SystemColors.Window;
			this.navigationPanel.Controls.Add(this.button4);
			this.navigationPanel.Controls.Add(this.button3);
			this.navigationPanel.Controls.Add(this.button2);
			this.navigationPanel.Controls.Add(this.button1);
			this.navigationPanel.Dock = DockStyle.Bottom;
			this.navigationPanel.Location = new System.Drawing.Point(0, 193);
			this.navigationPanel.Name = "navigationPanel";
			this.navigationPanel.Size = new System.Drawing.Size(320, 22);
			// 
			// button3
			// 
			this.button3.BackColor = System.Drawing.Color.White;
			this.button3.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.button3.ForeColor = System.Drawing.Color.Red;
			this.button3.LineThickness = 1;
			this.button3.Location = new System.Drawing.Point(161, 1);
			this.button3.Name = "button3";
			this.button3.ReverseOnFocus = false;
			this.button3.Size = new System.Drawing.Size(78, 20);
			this.button3.TabIndex = 15;
			this.button3.TabStop = false;
			this.button3.Click += new System.EventHandler(this.OnButtonClick);
			// 
			// button4
			// 
			this.button4.BackColor = System.Drawing.Color.White;
			this.button4.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.button4.ForeColor = System.Drawing.Color.Red;
			this.button4.LineThickness = 1;
			this.button4.Location = new System.Drawing.Point(241, 1);
			this.button4.Name = "button4";
			this.button4.ReverseOnFocus = true;
			this.button4.Size = new System.Drawing.Size(78, 20);
			this.button4.TabIndex = 16;
			this.button4.TabStop = false;
			this.button4.Text = "OK";
			this.button4.Click += new System.EventHandler(this.OnButtonClick);
			// 
			// button2
			// 
			this.button2.BackColor = System.Drawing.Color.White;
			this.button2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.button2.ForeColor = System.Drawing.Color.Red;
			this.button2.LineThickness = 1;
			this.button2.Location = new System.Drawing.Point(81, 1);
			this.button2.Name = "button2";
			this.button2.ReverseOnFocus = false;
			this.button2.Size = new System.Drawing.Size(78, 20);
			this.button2.TabIndex = 14;
			this.button2.TabStop = false;
			this.button2.Click += new System.EventHandler(this.OnButtonClick);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.White;
			this.button1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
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
			// PolynomialForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(320, 215);
			this.ControlBox = false;
			this.Controls.Add(this.detailsPanel);
			this.Controls.Add(this.navigationPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "PolynomialForm";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.detailsPanel.ResumeLayout(false);
			this.navigationPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}

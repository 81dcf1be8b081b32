/*
 * Shows a temperature conversion's four coefficients and an equation-form row in one
 * SelectionMenu. For an IEC60751Conversion the coefficient rows are read-only, and switching form
 * reloads the stored values. For a CvDConversion the rows are editable, and switching form
 * converts the three displayed a, b, c values through CvDConversion.ConvertCoefficients. OK first
 * brings the values back to form 0 and then writes them into the first range. The four buttons
 * route through OnKeyDown by their Tag keys.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Garribex.MilliK.Conversion;
using Garribex.MilliKControls;


namespace Garribex.MilliK.Forms
{
	/// <summary>
	/// Re-usable callback form that could be displayed if IEC/CvD conversion is selected.
	/// </summary>
	public class IEC60751Form : System.Windows.Forms.Form
	{
        #region Member Variables

        /// <summary>
        /// Row indices in selectionMenu, matching the order of the Labels and Items added in
        /// InitializeComponent.
        /// </summary>
        private const int RO = 0;
        private const int A = 1;
        private const int B = 2;
        private const int C = 3;
        private const int FORM = 4;
        
        /// <summary>
        /// Display formats: the exponent form shows 0.0039083 as 3.908300E-03. Rows are later read
        /// back with double.Parse, so a formatted row keeps only these digits.
        /// </summary>
        private const string ROFORMAT = "G";
        private const string AFORMAT = "0.000000E-00";
        private const string BFORMAT = "0.000000E-00";
        private const string CFORMAT = "0.000000E-00";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel detailsPanel;
        private System.Windows.Forms.Label conversionLabel;
		private Garribex.MilliKControls.SelectionMenu selectionMenu;
		private Garribex.MilliKControls.CommandButton button4;
		private System.Windows.Forms.Panel navigationPanel;
		private Garribex.MilliKControls.CommandButton button3;
		private Garribex.MilliKControls.CommandButton button2;
		private Garribex.MilliKControls.CommandButton button1;

		private TemperatureConversion conversion = null;

		/// <summary>
		/// The current equation form, 0 or 1, used as an index into formItems; it starts at 0, so
		/// the constructor loads RangeCoefficients[0].
		/// </summary>
		private int form;
		private string[] formItems;
		private string[,] formLabels;

        #endregion

        #region Construction

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            this.detailsPanel = new System.Windows.Forms.Panel();
            this.conversionLabel = new System.Windows.Forms.Label();
            this.selectionMenu = new Garribex.MilliKControls.SelectionMenu();
            this.button4 = new Garribex.MilliKControls.CommandButton();
            this.navigationPanel = new System.Windows.Forms.Panel();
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
            this.detailsPanel.Controls.Add(this.conversionLabel);
            this.detailsPanel.Controls.Add(this.selectionMenu);
            this.detailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailsPanel.Location = new System.Drawing.Point(0, 0);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new System.Drawing.Size(320, 215);
            // 
            // conversionLabel
            // 
            this.conversionLabel.Location = new System.Drawing.Point(16, 13);
            this.conversionLabel.Name = "conversionLabel";
            this.conversionLabel.Size = new System.Drawing.Size(289, 20);
            this.conversionLabel.Text = "IEC60751 (2008) coefficients:";
            // 
            // selectionMenu
            // 
            this.selectionMenu.BackColor = System.Drawing.Color.White;
            this.selectionMenu.ForeColor = System.Drawing.Color.DimGray;
            this.selectionMenu.ItemAlignment = System.Drawing.ContentAlignment.MiddleRight;
            this.selectionMenu.Items.Add("");
            this.selectionMenu.Items.Add("");
            this.selectionMenu.Items.Add("");
            this.selectionMenu.Items.Add("");
            this.selectionMenu.Items.Add("");
            this.selectionMenu.LabelAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.selectionMenu.Labels.Add("Ro");
            this.selectionMenu.Labels.Add("a");
            this.selectionMenu.Labels.Add("b");
            this.selectionMenu.Labels.Add("c");
            this.selectionMenu.Labels.Add("Eqn Form");
            this.selectionMenu.LineThickness = 1;
            this.selectionMenu.Location = new System.Drawing.Point(16, 46);
            this.selectionMenu.Name = "selectionMenu";
            this.selectionMenu.NextSelectionMenu = ((Garribex.MilliKControls.SelectionMenu)(null));
            this.selectionMenu.PreviousSelectionMenu = ((Garribex.MilliKControls.SelectionMenu)(null));
            this.selectionMenu.SelectedItem = "";
            this.selectionMenu.SelectedSide = 1;
            this.selectionMenu.Size = new System.Drawing.Size(266, 128);
            this.selectionMenu.TabIndex = 0;
            this.selectionMenu.Text = "selectionMenu1";
            this.selectionMenu.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
            this.selectionMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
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
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.White;
            this.button3.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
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
            this.button2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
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
            // IEC60751Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 215);
            this.ControlBox = false;
            this.Controls.Add(this.navigationPanel);
            this.Controls.Add(this.detailsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "IEC60751Form";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.detailsPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		public IEC60751Form()
		{
			formItems = new string[] {"a,b,c", ">a,b,d"};
			formLabels = new string[,] { { "a", ">a"}, { "b", ">b"}, { "c", ">d"}};

			InitializeComponent();
		}

		/// <summary>
		/// The conversion must not be null, since its Name is read at once. Tags are set after
		/// InitializeComponent creates the buttons, and only a CvDConversion gets an OK label. The
		/// field is assigned before BeginEdit, which reads it.
		/// </summary>
		public IEC60751Form(TemperatureConversion conversion)
		{
			formItems = new string[] { "a,b,c", ">a,b,d" };
			formLabels = new string[,] { { "a", ">a" }, { "b", ">b" }, { "c", ">d" } };

			InitializeComponent();

			button1.Tag = Keys.F1;
			button2.Tag = Keys.F2;
			button3.Tag = Keys.F3;
			button4.Tag = Keys.F4;

			conversionLabel.Text = conversion.Name + " " + tr("coefficients:");
			if (conversion is IEC60751Conversion)
			{
				SetButtonText(tr("Cancel"), "", "", "");
			}
			if (conversion is CvDConversion)
			{
				SetButtonText(tr("Cancel"), "", "", tr("OK"));
			}
            selectionMenu.Labels[FORM] = tr("Eqn Form");
			this.conversion = conversion;
			BeginEdit();
        }

        #endregion

        #region Events

        /// <summary>
        /// Items are measured before a row is selected. An IEC60751Conversion starts on the form
        /// row, since its coefficient rows only show a warning.
        /// </summary>
        protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);

			using (Graphics g = selectionMenu.CreateGraphics())
			{
				selectionMenu.DoMeasure(g);
			}
			if (conversion is IEC60751Conversion)
			{
				selectionMenu.SelectedIndex = 4;
			}
			if (conversion is CvDConversion)
			{
				selectionMenu.SelectedIndex = 0;
			}
        }

		/// <summary>
		/// F1 cancels for both conversion types and F4 confirms only for a CvDConversion; other
		/// keys and other conversion types do nothing.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (conversion is IEC60751Conversion)
			{
				switch (e.KeyCode)
				{
					case Keys.F1:
						OnCancel();
						break;
				}
			}
			else if (conversion is CvDConversion)
			{
				switch (e.KeyCode)
				{
					case Keys.F1:
						OnCancel();
						break;

					case Keys.F4:
						OnOK();
						break;
				}
			}
		}

		private void OnCancel()
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// EndEdit runs first so the entered values reach the conversion; if a row fails
		/// double.Parse, the exception leaves before DialogResult is set.
		/// </summary>
		private void OnOK()
		{
			EndEdit();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Each button's Tag holds the key it stands for, so a click is replayed as that key press.
		/// </summary>
		private void OnButtonClick(object sender, System.EventArgs e)
		{
			Control control = sender as Control;

			OnKeyDown(this, new KeyEventArgs((Keys)control.Tag));
		}

		/// <summary>
		/// XOR flips form between 0 and 1. For a CvDConversion, moving to form 1 converts with
		/// toABCForm false and moving back to form 0 uses true; the conversion acts on the three
		/// displayed rows and leaves Ro unchanged.
		/// </summary>
		private void OnChangeSelection(object sender, SelectionChangeEventArgs e)
		{
			if (e.Index == FORM)
			{
				form ^= 1;
				selectionMenu.Items[FORM] = formItems[form];
				SetFormLabels();
				if (conversion is IEC60751Conversion)
				{
					BeginEdit();
				}
				if (conversion is CvDConversion)
				{
					switch (form)
					{
						case 0:
							{
								double[] coefficients = GetSelectionMenuCoefficients();
								CvDConversion.ConvertCoefficients(true, coefficients);
								SetSelectionMenuCoefficients(coefficients);
							}
							break;

						case 1:
							{
								double[] coefficients = GetSelectionMenuCoefficients();
								CvDConversion.ConvertCoefficients(false, coefficients);
								SetSelectionMenuCoefficients(coefficients);
							}
							break;
					}
				}
				selectionMenu.Refresh();
			}
		}

		/// <summary>
		/// Reads rows 1 to 3 only, so Ro is not part of the array; non-numeric text makes
		/// double.Parse throw.
		/// </summary>
		private double[] GetSelectionMenuCoefficients()
		{
			return new double[] {double.Parse(selectionMenu.Items[1]), double.Parse(selectionMenu.Items[2]), double.Parse(selectionMenu.Items[3])};
		}

		private void SetSelectionMenuCoefficients(double[] coefficients)
		{
			selectionMenu.Items[1] = coefficients[0].ToString(AFORMAT);
			selectionMenu.Items[2] = coefficients[1].ToString(BFORMAT);
			selectionMenu.Items[3] = coefficients[2].ToString(CFORMAT);
		}

		/// <summary>
		/// For an IEC60751Conversion only the form row can change, and each coefficient row opens a
		/// warning. A CvDConversion row opens a number entry with that row's display format.
		/// </summary>
		private void OnEditSelection(object sender, SelectionEditEventArgs e)
		{
			if (conversion is IEC60751Conversion)
			{
				switch (e.Index)
				{
					case RO:
					case A:
					case B:
					case C:
						WarningDialog.Show(tr("Coefficient is fixed and can not be changed"), tr("Could not edit"), WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
						break;

					case FORM:
						EditForm();
						break;
				}
			}
			else if (conversion is CvDConversion)
			{
				switch (e.Index)
				{
					case RO:
						EditDouble(RO, tr("Please enter Ro"), ROFORMAT);
						break;

					case A:
						EditDouble(A, tr("Please enter a"), AFORMAT);
						break;

					case B:
						EditDouble(B, tr("Please enter b"), BFORMAT);
						break;

					case C:
						EditDouble(C, tr("Please enter c"), CFORMAT);
						break;

					case FORM:
						EditForm();
						break;
				}
			}
		}

		/// <summary>
		/// Form 0 loads the first range's coefficients. Form 1 loads AlternativeCoefficients only
		/// for an IEC60751Conversion; for a CvDConversion it leaves the rows as they are.
		/// </summary>
		private void BeginEdit()
		{
			switch (form)
			{
				case 0:
					selectionMenu.Items[RO] = conversion.RangeCoefficients[0][0].ToString(ROFORMAT);
					selectionMenu.Items[A] = conversion.RangeCoefficients[0][1].ToString(AFORMAT);
					selectionMenu.Items[B] = conversion.RangeCoefficients[0][2].ToString(BFORMAT);
					selectionMenu.Items[C] = conversion.RangeCoefficients[0][3].ToString(CFORMAT);
					break;

				case 1:
					if (conversion is IEC60751Conversion)
					{
						selectionMenu.Items[RO] = ((IEC60751Conversion)conversion).AlternativeCoefficients[0].ToString(ROFORMAT);
						selectionMenu.Items[A] = ((IEC60751Conversion)conversion).AlternativeCoefficients[1].ToString(AFORMAT);
						selectionMenu.Items[B] = ((IEC60751Conversion)conversion).AlternativeCoefficients[2].ToString(BFORMAT);
						selectionMenu.Items[C] = ((IEC60751Conversion)conversion).AlternativeCoefficients[3].ToString(CFORMAT);
					}
					break;
			}
			SetFormLabels();
			selectionMenu.Refresh();
		}

		/// <summary>
		/// Only a CvDConversion is written. A form 1 display is first converted to form 0, so the
		/// first range always receives form 0 values, and then all four rows are parsed in.
		/// </summary>
		private void EndEdit()
		{
			if (conversion is CvDConversion)
			{
				if (form == 1)
				{
					double[] coefficients = GetSelectionMenuCoefficients();
					CvDConversion.ConvertCoefficients(true, coefficients);
					SetSelectionMenuCoefficients(coefficients);
				}
				conversion.RangeCoefficients[0][RO] = double.Parse(selectionMenu.Items[RO]);
				conversion.RangeCoefficients[0][A] = double.Parse(selectionMenu.Items[A]);
				conversion.RangeCoefficients[0][B] = double.Parse(selectionMenu.Items[B]);
				conversion.RangeCoefficients[0][C] = double.Parse(selectionMenu.Items[C]);
			}
		}

		/// <summary>
		/// Unparsable text starts the entry at 0.0. On cancel the row is left unchanged; on OK it
		/// is rewritten in the given format.
		/// </summary>
		private void EditDouble(int field, string caption, string format)
		{
			double value = 0.0;

			try
			{
				value = double.Parse(selectionMenu.Items[field]);
			}
			catch
			{
				// just use 0.0
			}
			using (NumberEntryDialog dialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Double))
			{
				dialog.Caption = caption;
				dialog.Format = format;
				dialog.Value = value;
				dialog.ShowDialog();
				if (dialog.DialogResult == DialogResult.OK)
				{
					selectionMenu.Items[field] = ((double)dialog.Value).ToString(format);
				}
			}
		}

		/// <summary>
		/// Does nothing unless OK is chosen with a form different from the one shown. Then form
		/// becomes the selected item's position in formItems, and the values are reloaded or
		/// converted as in OnChangeSelection.
		/// </summary>
		private void EditForm()
		{
			using (ListSelectionDialog dialog = new ListSelectionDialog())
			{
				dialog.Caption = tr("Select Form");
				dialog.Items = formItems;
				dialog.SelectedItem = selectionMenu.Items[FORM];
				dialog.ShowDialog();
				if (dialog.DialogResult == DialogResult.OK)
				{
					if (dialog.SelectedItem != selectionMenu.Items[FORM])
					{
						form = Array.IndexOf<string>(formItems, dialog.SelectedItem);
						SetFormLabels();
						if (conversion is IEC60751Conversion)
						{
							BeginEdit();
						}
						if (conversion is CvDConversion)
						{
							switch (form)
							{
								case 0:
									{
										double[] coefficients = GetSelectionMenuCoefficients();
										CvDConversion.ConvertCoefficients(true, coefficients);
										SetSelectionMenuCoefficients(coefficients);
									}
									break;

								case 1:
									{
										double[] coefficients = GetSelectionMenuCoefficients();
										CvDConversion.ConvertCoefficients(false, coefficients);
										SetSelectionMenuCoefficients(coefficients);
									}
									break;
							}
						}
						selectionMenu.Refresh();
					}
					selectionMenu.Items[FORM] = dialog.SelectedItem;
				}
			}
		}

		/// <summary>
		/// Returns at once on an empty list; an empty row starts the dialog on the first item.
		/// </summary>
		private void EditSelection(int field, string[] items, string caption)
		{
			if (items.Length == 0)
			{
				return;
			}
			string item = selectionMenu.Items[field];

			using (ListSelectionDialog dialog = new ListSelectionDialog())
			{
				dialog.Caption = string.Format("Please select {0}", caption);
				dialog.Items = items;
				dialog.SelectedItem = (item != "") ? item : items[0];
				dialog.ShowDialog();
				if (dialog.DialogResult == DialogResult.OK)
				{
					if (dialog.SelectedItem != selectionMenu.Items[field])
					{
						selectionMenu.Items[field] = dialog.SelectedItem;
					}
				}
			}
			selectionMenu.Refresh();
		}

		private void SetButtonText(string button1Text, string button2Text, string button3Text, string button4Text)
		{
			button1.Text = button1Text;
			button1.Invalidate();
			button2.Text = button2Text;
			button2.Invalidate();
			button3.Text = button3Text;
			button3.Invalidate();
			button4.Text = button4Text;
			button4.Invalidate();

			// Buttons without text get no focus highlight.
			button1.ReverseOnFocus = (button1.Text != "");
			button2.ReverseOnFocus = (button2.Text != "");
			button3.ReverseOnFocus = (button3.Text != "");
			button4.ReverseOnFocus = (button4.Text != "");
		}

		/// <summary>
		/// Any other form value leaves the labels and the form text untouched.
		/// </summary>
		private void SetFormLabels()
		{
			switch (form)
			{
				case 0:
					selectionMenu.Labels[A] = "a";
					selectionMenu.Labels[B] = "b";
					selectionMenu.Labels[C] = "c";
					selectionMenu.Items[FORM] = "a,b,c";
					break;

				case 1:
					selectionMenu.Labels[A] = ">a";
					selectionMenu.Labels[B] = ">b";
					selectionMenu.Labels[C] = ">d";
					selectionMenu.Items[FORM] = ">a,b,d";
					break;
			}
		}

		private static string tr(string key)
		{
			return Localisation.Instance[key];
		}

		#endregion
	}
}

/*
 * Lets a user view and edit the coefficients of an ITS90Conversion. The constructor that takes a
 * conversion copies its RangeCoefficients into the text items of four selection menus through
 * BeginEdit. Edits change only that text, either through EditDouble's number dialog or by toggling
 * the range menu. Only OK runs EndEdit, which parses the text back into the conversion; Cancel
 * leaves the conversion unchanged. Buttons and function keys share one path: each button's Tag
 * holds a key that OnButtonClick passes to OnKeyDown.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Garribex.MilliK.Conversion;

#endregion

namespace Garribex.MilliK.Forms
{
	public class ITS90Form: Form
	{
		/// <summary>
		/// Shows R(0.01) with nine fixed decimals; OFORMAT shows the other coefficients in
		/// scientific form, so 1.23456789012e-3 appears as 1.234567890E-03.
		/// </summary>
		private const string RFORMAT = "#####0.000000000";

		private const string OFORMAT = "0.000000000E-00";

		/// <summary>
		/// These are the two texts the range menu toggles between; index 0 means IsHgGa is true.
		/// </summary>
		private readonly List<string> RangeStrings = new List<string>(new[] { "-38.8 °C < t < 29.7 °C", "t < 0.01 °C" });

		private ITS90Conversion conversion;

		private IContainer components;
		private Garribex.MilliKControls.CommandButton button4;
		private Garribex.MilliKControls.CommandButton button2;
		private Garribex.MilliKControls.CommandButton button3;
		private Panel detailsPanel;
		private Label conversionLabel;
		private Garribex.MilliKControls.SelectionMenu selectionMenu0;
		private Panel navigationPanel;
		private Garribex.MilliKControls.CommandButton button1;
		private Garribex.MilliKControls.SelectionMenu selectionMenu2;
		private Garribex.MilliKControls.SelectionMenu selectionMenu1;
		private Label label3;
		private Label label2;
		private Garribex.MilliKControls.SelectionMenu rangeMenu;

		/// <summary>
		/// This constructor leaves conversion unset and sets no button tags or menu values; only
		/// the other constructor calls BeginEdit.
		/// </summary>
		public ITS90Form()
		{
			InitializeComponent();

			button1.Text = tr("Cancel");
			button4.Text = tr("OK");

			conversionLabel.Text = tr("ITS90 coefficients:");
		}

		public ITS90Form(ITS90Conversion conversion)
		{
			InitializeComponent();

			button1.Text = tr("Cancel");
			button4.Text = tr("OK");

			conversionLabel.Text = tr("ITS90 coefficients:");

			this.conversion = conversion;

			button1.Tag = Keys.F1;
			button2.Tag = Keys.F2;
			button3.Tag = Keys.F3;
			button4.Tag = Keys.F4;

			BeginEdit();
		}

		#region --------------------     HANDLERS      --------------------

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// F2 and F3 have no case, so button2 and button3 do nothing. KeyPreview lets the form
			// see these keys before its controls do.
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

		private void OnCancel()
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void OnOK()
		{
			// EndEdit runs before closing, so the conversion already holds the edited values when
			// the caller sees OK.
			EndEdit();

			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnButtonClick(object sender, EventArgs e)
		{
			var button = sender as Control;
			OnKeyDown(this, new KeyEventArgs((Keys)button.Tag));
		}

		private void OnChangeSelection(object sender, Garribex.MilliKControls.SelectionChangeEventArgs e)
		{
			if ( sender == rangeMenu )
			{
				// Items[0] is always one of RangeStrings, so i is 0 or 1, and Math.Abs(i - 1)
				// swaps it: 0 becomes 1 and 1 becomes 0.
				int i = RangeStrings.IndexOf(rangeMenu.Items[0]);
				i = Math.Abs(i - 1);

				rangeMenu.Items[0] = RangeStrings[i];

				rangeMenu.Refresh();
			}
		}

		private void OnEditSelection(object sender, Garribex.MilliKControls.SelectionEditEventArgs e)
		{
			if ( sender == selectionMenu0 )
			{
				EditDouble(selectionMenu0, 0, "R", RFORMAT);
			}
			else if ( sender == rangeMenu )
			{
				int i = RangeStrings.IndexOf(rangeMenu.Items[0]);
				i = Math.Abs(i - 1);

				rangeMenu.Items[0] = RangeStrings[i];

				rangeMenu.Refresh();
			}
			else if ( sender == selectionMenu1 )
			{
				// e.Index goes straight to EditDouble; EndEdit maps item i of this menu to
				// coefficient i + 1 of range 0.
				switch (e.Index)
				{
					case 0:
						EditDouble(selectionMenu1, e.Index, tr("Please enter a"), OFORMAT);
						break;

					case 1:
						EditDouble(selectionMenu1, e.Index, tr("Please enter b"), OFORMAT);
						break;
				}
			}
			else if ( sender == selectionMenu2 )
			{
				switch (e.Index)
				{
					case 0:
						EditDouble(selectionMenu2, e.Index, tr("Please enter a"), OFORMAT);
						break;

					case 1:
						EditDouble(selectionMenu2, e.Index, tr("Please enter b"), OFORMAT);
						break;

					case 2:
						EditDouble(selectionMenu2, e.Index, tr("Please enter c"), OFORMAT);
						break;

					case 3:
						EditDouble(selectionMenu2, e.Index, tr("Please enter d"), OFORMAT);
						break;

					case 4:
						// Item 4 has no label in this menu; label3 shows W660.323 beside it, and
						// EndEdit stores it as coefficient 5 of range 1.
						EditDouble(selectionMenu2, e.Index, tr("Please enter W660.323"), OFORMAT);
						break;
				}
			}
		}

		#endregion

		#region --------------------     EDIT      --------------------

		private void BeginEdit()
		{
			// Range 0 supplies R(0.01) and coefficients 1 to 2, and range 1 supplies coefficients
			// 1 to 5. Range 1's coefficient 0 is not shown because EndEdit sets it from the same
			// R(0.01) entry.
			selectionMenu0.Items[0] = conversion.RangeCoefficients[0][0].ToString(RFORMAT);
			selectionMenu0.Refresh();

			rangeMenu.Items[0] = conversion.IsHgGa ? RangeStrings[0] : RangeStrings[1];
			rangeMenu.Refresh();

			selectionMenu1.Items[0] = conversion.RangeCoefficients[0][1].ToString(OFORMAT);
			selectionMenu1.Items[1] = conversion.RangeCoefficients[0][2].ToString(OFORMAT);
			selectionMenu1.Refresh();

			selectionMenu2.Items[0] = conversion.RangeCoefficients[1][1].ToString(OFORMAT);
			selectionMenu2.Items[1] = conversion.RangeCoefficients[1][2].ToString(OFORMAT);
			selectionMenu2.Items[2] = conversion.RangeCoefficients[1][3].ToString(OFORMAT);
			selectionMenu2.Items[3] = conversion.RangeCoefficients[1][4].ToString(OFORMAT);
			selectionMenu2.Items[4] = conversion.RangeCoefficients[1][5].ToString(OFORMAT);
			selectionMenu2.Refresh();
		}

		private void EndEdit()
		{
			// Values are parsed back from the formatted text, so even untouched coefficients
			// return rounded to the displayed digits.
			conversion.RangeCoefficients[0][0] = double.Parse(selectionMenu0.Items[0]);

			// Both ranges receive the single R(0.01) entry, which keeps their coefficient 0 equal.
			conversion.RangeCoefficients[1][0] = double.Parse(selectionMenu0.Items[0]);

			conversion.RangeCoefficients[0][1] = double.Parse(selectionMenu1.Items[0]);
			conversion.RangeCoefficients[0][2] = double.Parse(selectionMenu1.Items[1]);

			conversion.RangeCoefficients[1][1] = double.Parse(selectionMenu2.Items[0]);
			conversion.RangeCoefficients[1][2] = double.Parse(selectionMenu2.Items[1]);
			conversion.RangeCoefficients[1][3] = double.Parse(selectionMenu2.Items[2]);
			conversion.RangeCoefficients[1][4] = double.Parse(selectionMenu2.Items[3]);
			conversion.RangeCoefficients[1][5] = double.Parse(selectionMenu2.Items[4]);

			// IsHgGa follows whichever range text is showing.
			conversion.IsHgGa = rangeMenu.Items[0] == RangeStrings[0];
		}

		private void EditDouble(Garribex.MilliKControls.SelectionMenu menu, int field, string caption, string format)
		{
			double value = 0;

			try
			{
				// Text that does not parse leaves value at 0, so the dialog opens at 0 instead of
				// failing.
				value = double.Parse(menu.Items[field]);
			}
			catch
			{}

			using ( var dialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Double) )
			{
				dialog.Caption = caption;
				dialog.Format = format;

				dialog.Value = value;

				dialog.ShowDialog();

				// Only OK rewrites the item, reformatted with the same format; cancelling keeps
				// the old text.
				if ( dialog.DialogResult == DialogResult.OK )
				{
					menu.Items[field] = ((double) dialog.Value).ToString(format);
				}
			}
		}

		private static string tr(string key)
		{
			// Looks up the display text for key in the shared Localisation instance.
			return Localisation.Instance[key];
		}

		#endregion

		#region --------------------     DESIGNER      --------------------

		protected override void Dispose(bool disposing)
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. The selection menus link in a cycle through Next and
		/// PreviousSelectionMenu: selectionMenu0, rangeMenu, selectionMenu1, selectionMenu2 and
		/// back to selectionMenu0. KeyPreview routes keys to OnKeyDown.
		/// </summary>
		private void InitializeComponent()
		{
			this.detailsPanel = new Panel();
			this.rangeMenu = new Garribex.MilliKControls.SelectionMenu();
			this.selectionMenu1 = new Garribex.MilliKControls.SelectionMenu();
			this.selectionMenu2 = new Garribex.MilliKControls.SelectionMenu();
			this.selectionMenu0 = new Garribex.MilliKControls.SelectionMenu();
			this.label3 = new Label();
			this.label2 = new Label();
			this.conversionLabel = new Label();
			this.navigationPanel = new Panel();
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
			this.detailsPanel.BackColor = Color.White;
			this.detailsPanel.Controls.Add(this.rangeMenu);
			this.detailsPanel.Controls.Add(this.label3);
			this.detailsPanel.Controls.Add(this.label2);
			this.detailsPanel.Controls.Add(this.selectionMenu2);
			this.detailsPanel.Controls.Add(this.selectionMenu1);
			this.detailsPanel.Controls.Add(this.conversionLabel);
			this.detailsPanel.Controls.Add(this.selectionMenu0);
			this.detailsPanel.Dock = DockStyle.Fill;
			this.detailsPanel.Location = new Point(0, 0);
			this.detailsPanel.Name = "detailsPanel";
			this.detailsPanel.Size = new Size(320, 193);
			// 
			// rangeMenu
			// 
			this.rangeMenu.BackColor = Color.White;
			this.rangeMenu.ForeColor = Color.DimGray;
			this.rangeMenu.ItemAlignment = ContentAlignment.TopCenter;
			this.rangeMenu.Items.Add("-38.8 °C < t < 29.7 °C");
			this.rangeMenu.LabelAlignment = ContentAlignment.TopLeft;
			this.rangeMenu.Labels.Add("");
			this.rangeMenu.LineThickness = 1;
			this.rangeMenu.Location = new Point(-9, 64);
			this.rangeMenu.Name = "rangeMenu";
			this.rangeMenu.NextSelectionMenu = this.selectionMenu1;
			this.rangeMenu.PreviousSelectionMenu = this.selectionMenu0;
			this.rangeMenu.SelectedIndex = -1;
			this.rangeMenu.SelectedItem = null;
			this.rangeMenu.SelectedSide = 1;
			this.rangeMenu.Size = new Size(164, 24);
			this.rangeMenu.TabIndex = 4;
			this.rangeMenu.Text = "selectionMenu3";
			this.rangeMenu.ChangeSelection += new EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
			this.rangeMenu.EditSelection += new EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
			// 
			// selectionMenu1
			// 
			this.selectionMenu1.BackColor = Color.White;
			this.selectionMenu1.ForeColor = Color.DimGray;
			this.selectionMenu1.ItemAlignment = ContentAlignment.TopCenter;
			this.selectionMenu1.Items.Add("");
			this.selectionMenu1.Items.Add("");
			this.selectionMenu1.LabelAlignment = ContentAlignment.TopLeft;
			this.selectionMenu1.Labels.Add("a");
			this.selectionMenu1.Labels.Add("b");
			this.selectionMenu1.LineThickness = 1;
			this.selectionMenu1.Location = new Point(5, 89);
			this.selectionMenu1.MinimumLabelWidth = 10;
			this.selectionMenu1.Name = "selectionMenu1";
			this.selectionMenu1.NextSelectionMenu = this.selectionMenu2;
			this.selectionMenu1.PreviousSelectionMenu = this.rangeMenu;
			this.selectionMenu1.SelectedIndex = -1;
			this.selectionMenu1.SelectedItem = null;
			this.selectionMenu1.SelectedSide = 1;
			this.selectionMenu1.Size = new Size(150, 42);
			this.selectionMenu1.TabIndex = 1;
			this.selectionMenu1.Text = "selectionMenu1";
			this.selectionMenu1.ChangeSelection += new EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
			this.selectionMenu1.EditSelection += new EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
			// 
			// selectionMenu2
			// 
			this.selectionMenu2.BackColor = Color.White;
			this.selectionMenu2.ForeColor = Color.DimGray;
			this.selectionMenu2.ItemAlignment = ContentAlignment.TopCenter;
			this.selectionMenu2.Items.Add("");
			this.selectionMenu2.Items.Add("");
			this.selectionMenu2.Items.Add("");
			this.selectionMenu2.Items.Add("");
			this.selectionMenu2.Items.Add("");
			this.selectionMenu2.LabelAlignment = ContentAlignment.TopLeft;
			this.selectionMenu2.Labels.Add("a");
			this.selectionMenu2.Labels.Add("b");
			this.selectionMenu2.Labels.Add("c");
			this.selectionMenu2.Labels.Add("d");
			this.selectionMenu2.LineThickness = 1;
			this.selectionMenu2.Location = new Point(158, 89);
			this.selectionMenu2.Name = "selectionMenu2";
			this.selectionMenu2.NextSelectionMenu = this.selectionMenu0;
			this.selectionMenu2.PreviousSelectionMenu = this.selectionMenu1;
			this.selectionMenu2.SelectedIndex = -1;
			this.selectionMenu2.SelectedItem = null;
			this.selectionMenu2.SelectedSide = 1;
			this.selectionMenu2.Size = new Size(150, 96);
			this.selectionMenu2.TabIndex = 2;
			this.selectionMenu2.Text = "selectionMenu2";
			this.selectionMenu2.ChangeSelection += new EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
			this.selectionMenu2.EditSelection += new EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
			// 
			// selectionMenu0
			// 
			this.selectionMenu0.BackColor = Color.White;
			this.selectionMenu0.ForeColor = Color.DimGray;
			this.selectionMenu0.ItemAlignment = ContentAlignment.TopCenter;
			this.selectionMenu0.Items.Add("");
			this.selectionMenu0.LabelAlignment = ContentAlignment.TopLeft;
			this.selectionMenu0.Labels.Add("R(0.01)");
			this.selectionMenu0.LineThickness = 1;
			this.selectionMenu0.Location = new Point(3, 31);
			this.selectionMenu0.Name = "selectionMenu0";
			this.selectionMenu0.NextSelectionMenu = this.rangeMenu;
			this.selectionMenu0.PreviousSelectionMenu = this.selectionMenu2;
			this.selectionMenu0.SelectedIndex = 0;
			this.selectionMenu0.SelectedItem = "";
			this.selectionMenu0.SelectedSide = 1;
			this.selectionMenu0.Size = new Size(152, 22);
			this.selectionMenu0.TabIndex = 0;
			this.selectionMenu0.Text = "selectionMenu1";
			this.selectionMenu0.ChangeSelection += new EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
			this.selectionMenu0.EditSelection += new EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
			// 
			// label3
			// 
			this.label3.Location = new Point(107, 161);
			this.label3.Name = "label3";
			this.label3.Size = new Size(66, 20);
			this.label3.Text = "W660.323";
			this.label3.TextAlign = ContentAlignment.TopRight;
			// 
			// label2
			// 
			this.label2.ForeColor = Color.DimGray;
			this.label2.Location = new Point(179, 66);
			this.label2.Name = "label2";
			this.label2.Size = new Size(77, 20);
			this.label2.Text = "t > 0.01°C";
			// 
			// conversionLabel
			// 
			this.conversionLabel.Location = new Point(7, 8);
			this.conversionLabel.Name = "conversionLabel";
			this.conversionLabel.Size = new Size(186, 20);
			this.conversionLabel.Text = "ITS90 coefficients:";
			// 
			// navigationPanel
			// 
			this.navigationPanel.BackColor = SystemColors.Window;
			this.navigationPanel.Controls.Add(this.button4);
			this.navigationPanel.Controls.Add(this.button3);
			this.navigationPanel.Controls.Add(this.button2);
			this.navigationPanel.Controls.Add(this.button1);
			this.navigationPanel.Dock = DockStyle.Bottom;
			this.navigationPanel.Location = new Point(0, 193);
			this.navigationPanel.Name = "navigationPanel";
			this.navigationPanel.Size = new Size(320, 22);
			// 
			// button4
			// 
			this.button4.BackColor = Color.White;
			this.button4.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			this.button4.ForeColor = Color.Red;
			this.button4.LineThickness = 1;
			this.button4.Location = new Point(241, 1);
			this.button4.Name = "button4";
			this.button4.ReverseOnFocus = true;
			this.button4.Size = new Size(78, 20);
			this.button4.TabIndex = 16;
			this.button4.TabStop = false;
			this.button4.Text = "OK";
			this.button4.Click += new EventHandler(this.OnButtonClick);
			// 
			// button3
			// 
			this.button3.BackColor = Color.White;
			this.button3.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			this.button3.ForeColor = Color.Red;
			this.button3.LineThickness = 1;
			this.button3.Location = new Point(161, 1);
			this.button3.Name = "button3";
			this.button3.ReverseOnFocus = false;
			this.button3.Size = new Size(78, 20);
			this.button3.TabIndex = 15;
			this.button3.TabStop = false;
			this.button3.Click += new EventHandler(this.OnButtonClick);
			// 
			// button2
			// 
			this.button2.BackColor = Color.White;
			this.button2.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			this.button2.ForeColor = Color.Red;
			this.button2.LineThickness = 1;
			this.button2.Location = new Point(81, 1);
			this.button2.Name = "button2";
			this.button2.ReverseOnFocus = false;
			this.button2.Size = new Size(78, 20);
			this.button2.TabIndex = 14;
			this.button2.TabStop = false;
			this.button2.Click += new EventHandler(this.OnButtonClick);
			// 
			// button1
			// 
			this.button1.BackColor = Color.White;
			this.button1.Font = new Font("Tahoma", 10F, FontStyle.Regular);
			this.button1.ForeColor = Color.Red;
			this.button1.LineThickness = 1;
			this.button1.Location = new Point(1, 1);
			this.button1.Name = "button1";
			this.button1.ReverseOnFocus = true;
			this.button1.Size = new Size(78, 20);
			this.button1.TabIndex = 13;
			this.button1.TabStop = false;
			this.button1.Text = "Cancel";
			this.button1.Click += new EventHandler(this.OnButtonClick);
			// 
			// ITS90Form
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new Size(320, 215);
			this.ControlBox = false;
			this.Controls.Add(this.detailsPanel);
			this.Controls.Add(this.navigationPanel);
			this.FormBorderStyle = FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "ITS90Form";
			this.KeyDown += new KeyEventHandler(this.OnKeyDown);
			this.detailsPanel.ResumeLayout(false);
			this.navigationPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}

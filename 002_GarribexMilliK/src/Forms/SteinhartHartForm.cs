/*
 * Lets the user edit three coefficients A, B and C held in the first row of the given conversion's
 * RangeCoefficients. BeginEdit copies them into the selection menu as text in OFORMAT, and
 * EditDouble replaces one item at a time through a number entry dialog. The conversion object
 * itself is only written by EndEdit, which OnOK runs after ValidateConversion passes, so Cancel
 * leaves it unchanged. Navigation button clicks and F1/F4 key presses share one path through
 * OnKeyDown.
 */
using System;
using System.Windows.Forms;

using Garribex.MilliK.Conversion;
using Garribex.MilliK.Forms;
using Garribex.MilliKControls;

namespace Garribex.MilliK.Forms
{
	public partial class SteinhartHartForm : Form
	{
		private const string RFORMAT = "#####0.00";
		private const string OFORMAT = "0.000000E-00";
		
		private TemperatureConversion conversion;

		
		public SteinhartHartForm()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// RangeCoefficients[0] must already hold at least three values, since BeginEdit reads them
		/// here.
		/// </summary>
		public SteinhartHartForm(TemperatureConversion conversion) : this()
		{
			// remember the conversion data
			this.conversion = conversion;
			
			// apply localisation
			this.conversionLabel.Text = tr("Steinhart-Hart coefficients:");;
			
			this.button4.Text = tr("OK");
			this.button1.Text = tr("Cancel");
			
			// OnButtonClick casts each Tag to Keys, so every navigation button needs one.
			button1.Tag = Keys.F1;
			button2.Tag = Keys.F2;
			button3.Tag = Keys.F3;
			button4.Tag = Keys.F4;
			
			// begin editing the fields
			BeginEdit();
		}
		
		///////////////////////////////////////////////////////////////////////
		// events

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// F2 and F3 have no case, so button2 and button3 do nothing.
			switch(e.KeyCode)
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
			if(ValidateConversion())
			{
				EndEdit();
				
				DialogResult = DialogResult.OK;
				Close();
			}
		}
		
		private void OnButtonClick(object sender, EventArgs e)
		{
			// raise a key-press for the form if any of our navigation 
			// buttons are clicked..
			
			Control button = sender as Control;
			
			// A click is replayed as the key stored in the button's Tag, e.g. button4 becomes F4
			// and runs OnOK.
			OnKeyDown(this, new KeyEventArgs((Keys)button.Tag) );
		}
		
		private void OnChangeSelection(object sender, SelectionChangeEventArgs e)
		{
		}
		
		private void OnEditSelection(object sender, SelectionEditEventArgs e)
		{
			switch(e.Index)
			{
				case 0:
					// edit A
					EditDouble(e.Index, tr("Please enter A"), OFORMAT);
					break;
				
				case 1:
					// edit B
					EditDouble(e.Index, tr("Please enter B"), OFORMAT);
					break;
				
				case 2:
					// edit C
					EditDouble(e.Index, tr("Please enter C"), OFORMAT);
					break;
			}
		}
		
		///////////////////////////////////////////////////////////////////////
		// support methods
		
		private void BeginEdit()
		{
			// Index 0, 1 and 2 of the menu hold A, B and C.
			this.selectionMenu.Items[0] = 		                this.conversion.RangeCoefficients[0][0].ToString(OFORMAT);
			this.selectionMenu.Items[1] = 		                this.conversion.RangeCoefficients[0][1].ToString(OFORMAT);
			this.selectionMenu.Items[2] = 		                this.conversion.RangeCoefficients[0][2].ToString(OFORMAT);
			
			this.selectionMenu.Refresh();
		}

		private void EndEdit()
		{
			// Parsing the displayed text stores values at OFORMAT precision, even untouched ones:
			// 0.00123456789 shows as 1.234568E-03 and is saved as 0.001234568.
			this.conversion.RangeCoefficients[0][0] = double.Parse(this.selectionMenu.Items[0]);
			this.conversion.RangeCoefficients[0][1] = double.Parse(this.selectionMenu.Items[1]);
			this.conversion.RangeCoefficients[0][2] = double.Parse(this.selectionMenu.Items[2]);
		}
		
		private void EditDouble(int field, string caption, string format)
		{
			// If the item text does not parse, the dialog opens at 0.0.
			double zFORMAT = 0.0;
			
			try
			{ 
				zFORMAT = double.Parse(this.selectionMenu.Items[field]); 
			}
			
			catch 
			{
			}
		
			using(NumberEntryDialog Dialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Double))
			{
				Dialog.Caption = caption;
				Dialog.Format = format;
				Dialog.Value = zFORMAT;
			
				Dialog.ShowDialog();
			
				if(Dialog.DialogResult == DialogResult.OK)
				{
					// Only an OK result changes the item; the value is kept as formatted text.
					this.selectionMenu.Items[field] = ((double)Dialog.Value).ToString(format);
				}
			}
		}
		
		private bool ValidateConversion()
		{
			double A = double.Parse(selectionMenu.Items[0]);
			double B = double.Parse(selectionMenu.Items[1]);
			double C = double.Parse(selectionMenu.Items[2]);

			// at least one coefficient must be non-nil
			if ((A == 0) && (B == 0) && (C == 0))
			{
				WarningDialog.Show(tr("At least one coefficient must be non-zero"),
				                   tr("Invalid Coefficients"),
				                   WarningDialogButtons.OK,
				                   WarningDialogIcon.Warning,
				                   Localisation.Instance.strings);
				
				return false;
			}
			
			return true;
		}
		
		private string tr(string key)
		{
			return Localisation.Instance[key];		
		}	
	}
}

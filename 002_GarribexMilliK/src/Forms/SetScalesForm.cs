/*
 * Dialog for the graph's X-axis span in minutes, its Y-axis minimum and maximum, and whether the Y
 * scale is automatic or manual. The constructor translates the designer text, maps the bottom
 * buttons to function keys and loads current values from the shared configuration through
 * BeginEdit. Button clicks and key presses meet in OnKeyDown: F1 closes without saving, while F4
 * runs Validate, then EndEdit, then closes. Y-axis numbers are kept as doubles in the labels' Tag
 * while their Text shows either a formatted value or the translated "Auto".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using Garribex.MilliKControls;
using static Garribex.MilliKControls.Graph;


namespace Garribex.MilliK.Forms
{
	public class SetScalesForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Whole-number format used both for the minutes label and for the integer entry dialog.
        /// </summary>
        private const string MINUTESFORMAT = "###0";

        /// <summary>
        /// Y-axis display format: at least two decimal places, up to six, with no leading padding
        /// zeros.
        /// </summary>
        private const string YAXISFORMAT = "####0.00####";

		private System.ComponentModel.IContainer components;
        private Garribex.MilliKControls.CommandButton button4;
        private Garribex.MilliKControls.CommandButton button3;
        private Garribex.MilliKControls.CommandButton button2;
		private System.Windows.Forms.Panel detailsPanel;
        private Garribex.MilliKControls.CommandButton button1;
        private System.Windows.Forms.Panel navigationPanel;
        private Garribex.MilliKControls.CommandButton minutesButton;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
        private Garribex.MilliKControls.CommandButton maximumButton;
        private Garribex.MilliKControls.CommandButton minimumButton;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label maximumLabel;
		private System.Windows.Forms.Label minimumLabel;
		private System.Windows.Forms.Label minutesLabel;
        private Garribex.MilliKControls.SelectionButton scaleTypeButton;

        /// <summary>
        /// Shared configuration instance; BeginEdit reads it, and only EndEdit (on OK) writes back
        /// to it.
        /// </summary>
        Garribex.MilliK.Instrument.Configuration config;
        /// <summary>
        /// Remembers the manual Y minimum across a switch to Automatic so Manual can show it again;
        /// it is seeded from configuration in BeginEdit.
        /// </summary>
        private double minimum;
        private double maximum;


		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
            this.detailsPanel = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.maximumLabel = new System.Windows.Forms.Label();
            this.minimumLabel = new System.Windows.Forms.Label();
            this.minutesLabel = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.scaleTypeButton = new Garribex.MilliKControls.SelectionButton();
            this.maximumButton = new Garribex.MilliKControls.CommandButton();
            this.minimumButton = new Garribex.MilliKControls.CommandButton();
            this.minutesButton = new Garribex.MilliKControls.CommandButton();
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
            this.detailsPanel.Controls.Add(this.scaleTypeButton);
            this.detailsPanel.Controls.Add(this.label9);
            this.detailsPanel.Controls.Add(this.maximumLabel);
            this.detailsPanel.Controls.Add(this.minimumLabel);
            this.detailsPanel.Controls.Add(this.minutesLabel);
            this.detailsPanel.Controls.Add(this.label5);
            this.detailsPanel.Controls.Add(this.label4);
            this.detailsPanel.Controls.Add(this.label3);
            this.detailsPanel.Controls.Add(this.label2);
            this.detailsPanel.Controls.Add(this.label1);
            this.detailsPanel.Controls.Add(this.maximumButton);
            this.detailsPanel.Controls.Add(this.minimumButton);
            this.detailsPanel.Controls.Add(this.minutesButton);
            this.detailsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.detailsPanel.Location = new System.Drawing.Point(0, 0);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new System.Drawing.Size(320, 193);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(11, 7);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(116, 20);
            this.label9.Text = "Set Graph Scales";
            // 
            // maximumLabel
            // 
            this.maximumLabel.Location = new System.Drawing.Point(161, 87);
            this.maximumLabel.Name = "maximumLabel";
            this.maximumLabel.Size = new System.Drawing.Size(78, 20);
            this.maximumLabel.Text = "10";
            this.maximumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // minimumLabel
            // 
            this.minimumLabel.Location = new System.Drawing.Point(79, 86);
            this.minimumLabel.Name = "minimumLabel";
            this.minimumLabel.Size = new System.Drawing.Size(78, 20);
            this.minimumLabel.Text = "10";
            this.minimumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // minutesLabel
            // 
            this.minutesLabel.Location = new System.Drawing.Point(10, 87);
            this.minutesLabel.Name = "minutesLabel";
            this.minutesLabel.Size = new System.Drawing.Size(67, 20);
            this.minutesLabel.Text = "10";
            this.minutesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(161, 58);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 20);
            this.label5.Text = "Maximum";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(79, 58);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(78, 20);
            this.label4.Text = "Minimum";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(10, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 20);
            this.label3.Text = "Minutes";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(79, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(160, 20);
            this.label2.Text = "Y-Axis";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 20);
            this.label1.Text = "X-Axis";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            // scaleTypeButton
            // 
            this.scaleTypeButton.BackColor = System.Drawing.Color.DimGray;
            this.scaleTypeButton.ForeColor = System.Drawing.Color.White;
            this.scaleTypeButton.Items.Add("Automatic");
            this.scaleTypeButton.Items.Add("Manual");
            this.scaleTypeButton.LineThickness = 1;
            this.scaleTypeButton.Location = new System.Drawing.Point(243, 111);
            this.scaleTypeButton.Name = "scaleTypeButton";
            this.scaleTypeButton.SelectedIndex = 0;
            this.scaleTypeButton.Size = new System.Drawing.Size(71, 31);
            this.scaleTypeButton.TabIndex = 3;
            this.scaleTypeButton.SelectionChanged += new System.EventHandler<Garribex.MilliKControls.SelectionChangedEventArgs>(this.OnScaleTypeChanged);
            // 
            // maximumButton
            // 
            this.maximumButton.BackColor = System.Drawing.Color.DimGray;
            this.maximumButton.ForeColor = System.Drawing.Color.White;
            this.maximumButton.LineThickness = 1;
            this.maximumButton.Location = new System.Drawing.Point(161, 111);
            this.maximumButton.Name = "maximumButton";
            this.maximumButton.ReverseOnFocus = true;
            this.maximumButton.Size = new System.Drawing.Size(78, 31);
            this.maximumButton.TabIndex = 2;
            this.maximumButton.Text = "Change";
            this.maximumButton.Click += new System.EventHandler(this.OnEditMaximum);
            // 
            // minimumButton
            // 
            this.minimumButton.BackColor = System.Drawing.Color.DimGray;
            this.minimumButton.ForeColor = System.Drawing.Color.White;
            this.minimumButton.LineThickness = 1;
            this.minimumButton.Location = new System.Drawing.Point(79, 111);
            this.minimumButton.Name = "minimumButton";
            this.minimumButton.ReverseOnFocus = true;
            this.minimumButton.Size = new System.Drawing.Size(78, 31);
            this.minimumButton.TabIndex = 1;
            this.minimumButton.Text = "Change";
            this.minimumButton.Click += new System.EventHandler(this.OnEditMinimum);
            // 
            // minutesButton
            // 
            this.minutesButton.BackColor = System.Drawing.Color.DimGray;
            this.minutesButton.ForeColor = System.Drawing.Color.White;
            this.minutesButton.LineThickness = 1;
            this.minutesButton.Location = new System.Drawing.Point(8, 111);
            this.minutesButton.Name = "minutesButton";
            this.minutesButton.ReverseOnFocus = true;
            this.minutesButton.Size = new System.Drawing.Size(67, 31);
            this.minutesButton.TabIndex = 0;
            this.minutesButton.Text = "Change";
            this.minutesButton.Click += new System.EventHandler(this.OnEditMinutes);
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
            this.button4.TabIndex = 3;
            this.button4.TabStop = false;
            this.button4.Text = "OK";
            this.button4.Click += new System.EventHandler(this.OnButtonClick);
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
            this.button3.TabIndex = 2;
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
            this.button2.ReverseOnFocus = false;
            this.button2.Size = new System.Drawing.Size(78, 20);
            this.button2.TabIndex = 1;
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
            this.button1.TabIndex = 0;
            this.button1.TabStop = false;
            this.button1.Text = "Cancel";
            this.button1.Click += new System.EventHandler(this.OnButtonClick);
            // 
            // SetScalesForm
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
            this.Name = "SetScalesForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.detailsPanel.ResumeLayout(false);
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#region Constructor

		/// <summary>
		/// InitializeComponent must run before the translations below, because they overwrite the
		/// text the designer set.
		/// </summary>
		public SetScalesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            label9.Text = tr("Set Graph Scales");
            label5.Text = tr("Maximum");
            label4.Text = tr("Minimum");
            label3.Text = tr("Minutes");
            label2.Text = tr("Y-Axis");
            label1.Text = tr("X-Axis");
            scaleTypeButton.Items[0] = tr("Automatic");
            scaleTypeButton.Items[1] = tr("Manual");
            maximumButton.Text = tr("Change");
            minimumButton.Text = tr("Change");
            minutesButton.Text = tr("Change");
            button4.Text = tr("OK");
            button1.Text = tr("Cancel");
            

            // Each navigation button's Tag holds the key it emulates; OnButtonClick casts the Tag
            // to Keys, so any button wired to that handler needs one. F2 and F3 fall through
            // OnKeyDown's switch and do nothing.
            button1.Tag = Keys.F1;
            button2.Tag = Keys.F2;
            button3.Tag = Keys.F3;
            button4.Tag = Keys.F4;


            config = Garribex.MilliK.Instrument.Configuration.Instance;

            // Needs config already assigned, since BeginEdit reads every value from it.
            BeginEdit();
            
		}

		#endregion

        /// <summary>
        /// Turns a navigation button click into a synthetic key press so mouse and keyboard go
        /// through the same switch.
        /// </summary>
        private void OnButtonClick(object sender, System.EventArgs e)
        {
            Control button = sender as Control;

            OnKeyDown(this, new KeyEventArgs((Keys)button.Tag));
        }
        
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Called before the switch for every key, so it can move focus to minutesButton even
            // when the key is F1 or F4.
            Control control = GetFocusedControl();

            switch (e.KeyCode)
            {
                case Keys.F1: { OnCancel(); break; }
                case Keys.F4: { OnOK(); break; }
                // Left and Right cycle through the tab stops with wrap-around; Handled stops the
                // key from reaching the focused control.
                case Keys.Left: { this.SelectNextControl(control, false, true, true, true); e.Handled = true; break; }
                case Keys.Right: { this.SelectNextControl(control, true, true, true, true); e.Handled = true; break; }
                
                // Enter opens the editor only for whichever Change button has focus; any other
                // focused control ignores it.
                case Keys.Enter:
                {
                    if (control == minutesButton)
                    {
                        OnEditMinutes(null, null);
                    }

                    if (control == minimumButton)
                    {
                        OnEditMinimum(null, null);
                    }

                    if (control == maximumButton)
                    {
                        OnEditMaximum(null, null);
                    }

                    break;
                }

                case Keys.Up:
                {
                    break;
                }
            }
        } // End of OnKeyDown

        private void OnEditMinutes(object sender, System.EventArgs e)
        {
            // EditInt hands back the unchanged text on Cancel, so the label keeps its old value.
            minutesLabel.Text = EditInt(minutesLabel.Text, tr("Please enter the X-Axis scale in minutes"), MINUTESFORMAT);
        }

        private void OnEditMinimum(object sender, System.EventArgs e)
        {
            // EditDouble updates both the label's Tag (the stored double) and its Text.
            EditDouble(minimumLabel, tr("Please enter the Y-Axis minimum value"));
        }

        private void OnEditMaximum(object sender, System.EventArgs e)
        {
            EditDouble(maximumLabel, tr("Please enter the Y-Axis maximum value"));
        }

        /// <summary>
        /// Casts the selected index straight to ScaleType, so the enum's values must match the item
        /// order Automatic = 0, Manual = 1.
        /// </summary>
        private void OnScaleTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set the scale type itself
            switch ((ScaleType)e.Index)
            {
                case ScaleType.Automatic:
                    {
                        // When the label already reads "Auto" or holds no number, parsing fails
                        // silently and the field keeps its previous value.
                        try
                        {
                            minimum = double.Parse(minimumLabel.Text);
                        }
                        catch
                        {
                        }
                        try
                        {
                            maximum = double.Parse(maximumLabel.Text);
                        }
                        catch
                        {
                        }
                        minimumLabel.Text = tr("Auto");
                        maximumLabel.Text = tr("Auto");
                        minimumButton.Enabled = false;
                        maximumButton.Enabled = false;
                        break;
                    }
                case ScaleType.Manual:
                    {
                        // Restores the remembered values as text; the Tags are not touched, so
                        // they still hold the last edited or configured doubles.
                        minimumLabel.Text = minimum.ToString(YAXISFORMAT);
                        maximumLabel.Text = maximum.ToString(YAXISFORMAT);
                        minimumButton.Enabled = true;
                        maximumButton.Enabled = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the first focused tab-stop control in the details panel; if there is none,
        /// focuses and returns minutesButton so SelectNextControl always gets a starting point.
        /// </summary>
        private Control GetFocusedControl()
        {
            foreach (Control control in detailsPanel.Controls)
            {
                if (control.Focused && control.TabStop)
                {
                    return control;
                }
            }

            // Kludge to handle the case where none of the controls in the details panel has the focus
            minutesButton.Focus();
            return minutesButton;
        } // End of GetFocusedControl

        /// <summary>
        /// Seeds the label Tags with doubles even in Automatic mode; EditDouble throws if a Tag is
        /// not a double, so this must run before any edit.
        /// </summary>
        private void BeginEdit()
        {
            minimum = config.GraphYScaleMinimum;
            maximum = config.GraphYScaleMaximum;

            minutesLabel.Text = config.GraphXScale.ToString(MINUTESFORMAT);
            minimumLabel.Tag = config.GraphYScaleMinimum;
            minimumLabel.Text = config.GraphScaleType == ScaleType.Automatic ? tr("Auto") : config.GraphYScaleMinimum.ToString(YAXISFORMAT);
            maximumLabel.Tag = config.GraphYScaleMaximum;
            maximumLabel.Text = config.GraphScaleType == ScaleType.Automatic ? tr("Auto") : config.GraphYScaleMaximum.ToString(YAXISFORMAT);
            scaleTypeButton.SelectedIndex = (int)config.GraphScaleType;
        }

        private void EndEdit()
        {
            // Unparsable minutes text becomes 0 through ToInt.
            config.GraphXScale = ToInt(minutesLabel.Text);
            // Y values come from the Tags, not the Text, so the "Auto" text is never parsed into
            // configuration.
            config.GraphYScaleMinimum = (double)minimumLabel.Tag;
            config.GraphYScaleMaximum = (double)maximumLabel.Tag;
            try
            {
                config.GraphScaleType = (ScaleType)scaleTypeButton.SelectedIndex;
            }
            catch
            {
            }
        }

        #region OK&Cancel

        private void OnOK()
        {
            // Nothing is written and the dialog stays open while validation fails.
            if (Validate())
            {
                EndEdit();
                DialogResult = DialogResult.OK;
                this.Close();
            }
        } // End of OnOK

        private void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        } // End of OnCancel

        #endregion

        /// <summary>
        /// Returns 0 for any text int.Parse rejects instead of throwing.
        /// </summary>
        private int ToInt(string text)
        {
            int value = 0;

            try
            {
                value = int.Parse(text);
            }
            catch
            {
            }

            return value;
        }

        private double ToDouble(string text)
        {
            double value = 0.0;

            try
            {
                value = double.Parse(text);
            }
            catch
            {
            }

            return value;
        }

        private bool Validate()
        {
            if (scaleTypeButton.SelectedIndex == 1)
            {
                double minimum = ToDouble(minimumLabel.Text);
                double maximum = ToDouble(maximumLabel.Text);

                if (minimum == maximum)
                {
                    WarningDialog.Show(tr("The minimum and maximum can not be the same"), tr("Input Error"), WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
                    return false;
                }

                if (minimum >= maximum)
                {
                    WarningDialog.Show(tr("The minimum can not be greater than the maximum"), tr("Input Error"), WarningDialogButtons.OK, WarningDialogIcon.Warning, Localisation.Instance.strings);
                    return false;
                }
            }

            return true;
        }

        #region     Edit methods

        /// <summary>
        /// Integer entry bounded to 1 through 1000; on OK the value is formatted with the given
        /// format (for example 30 gives "30"), and on Cancel the original text is returned.
        /// </summary>
        private string EditInt(string text, string caption, string format)
        {
            // Create the dialog
            using (NumberEntryDialog dialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Integer))
            {
                // Set the dialog's value
                dialog.Caption = caption;
                dialog.Format  = format;
                dialog.Value   = ToInt(text);
                dialog.Minimum = 1;
                dialog.Maximum = 1000;

                // Show the dialog
                dialog.ShowDialog();

                // Deal with OK&Cancel
                if (dialog.DialogResult == DialogResult.OK)
                {
                    return ((int)dialog.Value).ToString(format);
                }

                return text;
            }
        }

        /// <summary>
        /// Edits a double kept in the control's Tag; the Tag and Text change only when the dialog
        /// returns OK.
        /// </summary>
        private void EditDouble(Control control, string caption)
        {
            double value;

            // The control tag is used to store the value
            if (!(control.Tag is double))
            {
                // Flag a programming error
                throw new Exception(string.Format(tr("The tag of control '{0}' should contain a double"), control.Name));
            }

            // Create the dialog
            using (NumberEntryDialog dialog = new NumberEntryDialog(NumberEntryDialog.EntryType.Double))
            {
                value = (double)control.Tag;
                // Set the dialog's value
                dialog.Caption = caption;
                // The dialog gets the unrestricted format, which is plain "E" for very small or
                // very large magnitudes, while the label below gets the shorter restricted
                // pattern.
                dialog.Format = AutoFormat(value, false);
                dialog.Value = (double)control.Tag;
                
                // Show the dialog
                dialog.ShowDialog();

                // Deal with OK&Cancel
                if (dialog.DialogResult == DialogResult.OK)
                {
                    value = (double)dialog.Value;
                    control.Tag = value;
                    control.Text = value.ToString(AutoFormat(value, true));
                }
            }
        }

        /// <summary>
        /// Picks a format from the magnitude alone. Values of 1e-24 or less use fixed decimals,
        /// values under 0.001 use scientific notation (0.0005 with the restricted pattern shows
        /// "5.0E-04"), and values over 10000 also use it (25000 shows "2.5E04").
        /// </summary>
        private string AutoFormat(double value, bool restrictSize)
        {
            value = Math.Abs(value);
            if (Math.Abs(value) < 0.000000000000000000000001)
            {
                return "#####0.00####";
            }
            else if ((value * 1000.0) < 1.0)
            {
                if (!restrictSize)
                {
                    return "E";
                }
                return "0.0###E-00";
            }
            else if ((value > 10000.0) || (value < -10000.0))
            {
                if (!restrictSize)
                {
                    return "E";
                }
                return "0.0###E00";
            }

            return "#####0.00####";
        }

        #endregion
        /// <summary>
        /// Looks up the translated text for a key in the shared Localisation instance.
        /// </summary>
        private string tr(string key)
        {
            return Localisation.Instance[key];
        }
    } // End of class

} // End of namespace

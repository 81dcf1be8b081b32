/*
 * Gives a full-screen, password-protected form for creating, amending and removing thermometer
 * definitions held in the shared instrument configuration. After the password prompt, a command
 * menu picks a mode. Each mode loads the working thermometer into an eleven-row selection menu
 * through BeginEdit, which holds every field as display text. Rows are changed through entry
 * dialogs or step changes. A type change cascades into the conversion list, the conversion object
 * and the wires row. In Create and Amend, F4 or the fourth button runs ValidateThermometer, then
 * EndEdit to parse the rows back into the thermometer, then saves the configuration; F1 cancels or
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Garribex.MilliK.Conversion;
using Garribex.MilliK.Dialogs;
using Garribex.MilliK.Forms;
using Garribex.MilliK.Instrument;
using Garribex.MilliKControls;

namespace Garribex.MilliK
{
	public class ThermometerMaintenanceForm : Form
	{
		#region Delegates
		/// <summary>
		/// Callback given the newly chosen text after EditSelection or ChangeSelection alters a
		/// row, so dependent rows can follow the change.
		/// </summary>
		private delegate void SelectionChangedDelegate(string newSelection);
		#endregion

		#region Constants
		/// <summary>
		/// Row indices into selectionMenu.Items and Labels. Items has eleven entries; the last,
		/// index 10, is the Coefficients action row, which has no constant and is matched by the
		/// literal 10.
		/// </summary>
		private const int NAME				= 0;
		private const int TYPE				= 1;
		private const int MANUFACTURER		= 2;
		private const int MODEL				= 3;
		private const int SERIAL			= 4;
		private const int RECALIBRATION		= 5;
		private const int MINIMUMTEMP       = 6;
		private const int MAXIMUMTEMP       = 7;
		private const int WIRES             = 8;
		private const int CONVERSION        = 9;
		/// <summary>
		/// Two-decimal numeric format used both to show temperatures and to write edited values
		/// back, so 12.345 is shown as 12.35.
		/// </summary>
		private const string TEMPERATUREFORMAT = "N2";
		#endregion

		#region Enums

		/// <summary>
		/// Screen state. OnKeyDown dispatches function keys by this value, and OnEditSelection
		/// ignores edits while it is Remove.
		/// </summary>
		private enum MaintenanceMode
		{
			Menu,
			Create,
			Amend,
			Remove
		};
		#endregion

		#region Globals variables
		private MaintenanceMode mode;
		private Garribex.MilliK.Instrument.Configuration configuration;
		/// <summary>
		/// The working thermometer: a new instance in Create, or the stored instance from
		/// configuration.Thermometers in Amend and Remove, so EndEdit writes straight into the
		/// stored object.
		/// </summary>
		private Thermometer thermometer;
		/// <summary>
		/// Conversion being edited. It is attached to the thermometer only in EndEdit, and it is
		/// replaced whenever the conversion row changes. In Amend it starts as the thermometer's
		/// own conversion object, so coefficient editors act on that object directly.
		/// </summary>
		private TemperatureConversion conversion;
		/// <summary>
		/// Conversion names offered for the current type, from configuration.GetConversionTypes.
		/// They are refreshed in BeginEdit and whenever the type row changes.
		/// </summary>
		private string[] conversionTypes;
		#endregion

		#region Designer

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel menuPanel;
		private Garribex.MilliKControls.CommandMenu commandMenu;
		private System.Windows.Forms.Panel navigationPanel;
		private Garribex.MilliKControls.CommandButton button4;
		private Garribex.MilliKControls.CommandButton button3;
		private Garribex.MilliKControls.CommandButton button2;
		private Garribex.MilliKControls.CommandButton button1;
		private System.Windows.Forms.Panel detailsPanel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private Garribex.MilliKControls.SelectionMenu selectionMenu;
		private System.Windows.Forms.Label label3;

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

		private void InitializeComponent()
		{
			this.menuPanel = new System.Windows.Forms.Panel();
			this.commandMenu = new Garribex.MilliKControls.CommandMenu();
			this.label1 = new System.Windows.Forms.Label();
			this.navigationPanel = new System.Windows.Forms.Panel();
			this.button4 = new Garribex.MilliKControls.CommandButton();
			this.button3 = new Garribex.MilliKControls.CommandButton();
			this.button2 = new Garribex.MilliKControls.CommandButton();
			this.button1 = new Garribex.MilliKControls.CommandButton();
			this.detailsPanel = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.selectionMenu = new Garribex.MilliKControls.SelectionMenu();
			this.menuPanel.SuspendLayout();
			this.navigationPanel.SuspendLayout();
			this.detailsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuPanel
			// 
			this.menuPanel.BackColor = System.Drawing.SystemColors.Window;
			this.menuPanel.Controls.Add(this.commandMenu);
			this.menuPanel.Controls.Add(this.label1);
			this.menuPanel.Location = new System.Drawing.Point(0, 0);
			this.menuPanel.Name = "menuPanel";
			this.menuPanel.Size = new System.Drawing.Size(280, 174);
			// 
			// commandMenu
			// 
			this.commandMenu.BackColor = System.Drawing.Color.White;
			this.commandMenu.ForeColor = System.Drawing.Color.DimGray;
			this.commandMenu.Items.Add("Create New Thermometer");
			this.commandMenu.Items.Add("Edit Existing Thermometer");
			this.commandMenu.Items.Add("Remove Thermometer");
			this.commandMenu.LineThickness = 3;
			this.commandMenu.Location = new System.Drawing.Point(61, 59);
			this.commandMenu.Name = "commandMenu";
			this.commandMenu.SelectedIndex = 0;
			this.commandMenu.SelectedItem = "Create New Thermometer";
			this.commandMenu.Size = new System.Drawing.Size(200, 90);
			this.commandMenu.TabIndex = 0;
			this.commandMenu.Text = "commandMenu1";
			this.commandMenu.ExecuteCommand += new System.EventHandler<Garribex.MilliKControls.CommandEventArgs>(this.OnExecuteCommand);
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.Color.Blue;
			this.label1.Location = new System.Drawing.Point(115, 36);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 20);
			this.label1.Text = "Please Select";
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
			this.button4.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.button4.ForeColor = System.Drawing.Color.Red;
			this.button4.LineThickness = 1;
			this.button4.Location = new System.Drawing.Point(241, 1);
			this.button4.Name = "button4";
			this.button4.ReverseOnFocus = false;
			this.button4.Size = new System.Drawing.Size(78, 20);
			this.button4.TabIndex = 16;
			this.button4.TabStop = false;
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
			// detailsPanel
			// 
			this.detailsPanel.BackColor = System.Drawing.Color.White;
			this.detailsPanel.Controls.Add(this.label3);
			this.detailsPanel.Controls.Add(this.label2);
			this.detailsPanel.Controls.Add(this.selectionMenu);
			this.detailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.detailsPanel.Location = new System.Drawing.Point(0, 0);
			this.detailsPanel.Name = "detailsPanel";
			this.detailsPanel.Size = new System.Drawing.Size(320, 215);
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.Black;
			this.label3.Location = new System.Drawing.Point(286, 129);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(28, 18);
			this.label3.Text = "°C";
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.Black;
			this.label2.Location = new System.Drawing.Point(286, 110);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(28, 18);
			this.label2.Text = "°C";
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
			this.selectionMenu.Items.Add("");
			this.selectionMenu.Items.Add("");
			this.selectionMenu.Items.Add("");
			this.selectionMenu.Items.Add("");
			this.selectionMenu.Items.Add("");
			this.selectionMenu.Items.Add("");
			this.selectionMenu.Items.Add("Coefficients");
			this.selectionMenu.LabelAlignment = System.Drawing.ContentAlignment.TopLeft;
			this.selectionMenu.Labels.Add("Name");
			this.selectionMenu.Labels.Add("Type");
			this.selectionMenu.Labels.Add("Manufacturer");
			this.selectionMenu.Labels.Add("Model");
			this.selectionMenu.Labels.Add("Serial Number");
			this.selectionMenu.Labels.Add("Re-calibration Date");
			this.selectionMenu.Labels.Add("Min Temperature");
			this.selectionMenu.Labels.Add("Max Temperature");
			this.selectionMenu.Labels.Add("Wires");
			this.selectionMenu.Labels.Add("Conversion");
			this.selectionMenu.LineThickness = 1;
			this.selectionMenu.Location = new System.Drawing.Point(16, 7);
			this.selectionMenu.Name = "selectionMenu";
			this.selectionMenu.NextSelectionMenu = null;
			this.selectionMenu.PreviousSelectionMenu = null;
			this.selectionMenu.SelectedIndex = 0;
			this.selectionMenu.SelectedItem = "";
			this.selectionMenu.SelectedSide = 1;
			this.selectionMenu.Size = new System.Drawing.Size(264, 205);
			this.selectionMenu.TabIndex = 0;
			this.selectionMenu.Text = "selectionMenu1";
			this.selectionMenu.ChangeSelection += new System.EventHandler<Garribex.MilliKControls.SelectionChangeEventArgs>(this.OnChangeSelection);
			this.selectionMenu.EditSelection += new System.EventHandler<Garribex.MilliKControls.SelectionEditEventArgs>(this.OnEditSelection);
			// 
			// ThermometerMaintenanceForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(320, 215);
			this.ControlBox = false;
			this.Controls.Add(this.navigationPanel);
			this.Controls.Add(this.detailsPanel);
			this.Controls.Add(this.menuPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "ThermometerMaintenanceForm";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.menuPanel.ResumeLayout(false);
			this.navigationPanel.ResumeLayout(false);
			this.detailsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Lifecycle

		/// <summary>
		/// Create the instance.
		/// </summary>
		public ThermometerMaintenanceForm ()
		{
			// The designer text is replaced by localised text; the indices follow the order in
			// which InitializeComponent added the items and labels.
			InitializeComponent();

			// localise form
			commandMenu.Items[0]			= tr("Create New Thermometer");
			commandMenu.Items[1]			= tr("Edit Existing Thermometer");
			commandMenu.Items[2]			= tr("Remove Thermometer");
			label1.Text				= tr("Please Select");
			button1.Text				= tr("Cancel");

			#region Setup Details Panel

			selectionMenu.Items[10]		= tr("Coefficients");
			selectionMenu.Labels[0]		= tr("Name");
			selectionMenu.Labels[1]		= tr("Type");
			selectionMenu.Labels[2]		= tr("Manufacturer");
			selectionMenu.Labels[3]		= tr("Model");
			selectionMenu.Labels[4]		= tr("Serial Number");
			selectionMenu.Labels[5]		= tr("Re-calibration Date");
			selectionMenu.Labels[6]		= tr("Min Temperature");
			selectionMenu.Labels[7]		= tr("Max Temperature");
			selectionMenu.Labels[8]		= tr("Wires");
			selectionMenu.Labels[9]		= tr("Conversion");

			#endregion

			// Shared configuration instance; all lookups, additions, removals and saves on this
			// form act on it.
			configuration				= Instrument.Configuration.Instance;

			// Each button's Tag holds the function key it stands for, so OnButtonClick can replay
			// a click as a key press through OnKeyDown.
			button1.Tag					= Keys.F1;
			button2.Tag					= Keys.F2;
			button3.Tag					= Keys.F3;
			button4.Tag					= Keys.F4;
		}

		/// <summary>
		/// Display names for the type row, in the same order ThermometerTypeToString and
		/// StringToThermometerType map them. They are built from Localisation when the field
		/// initialises, before the constructor body runs.
		/// </summary>
		string[] typeNames = new string[]{Localisation.Instance["PRT"], Localisation.Instance["Thermocouple"], Localisation.Instance["Thermistor"], Localisation.Instance["4-20mA"]};
		/// <summary>
		/// Wire choices for the current type, rebuilt at the start of each edit or change event. A
		/// single entry means the wires row cannot be changed.
		/// </summary>
		string[] wireNames = new string[0];

		#endregion
		#region Form events

		/// <summary>
		/// Form has appeared.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The menu appears only after a successful password prompt; any other result closes
			// the form.
			if (PasswordDialog.PromptForUserPassword() == DialogResult.OK)
			{
				ShowMenuPanel();
			}
			else
			{
				Close();
			}
		}

		/// <summary>
		/// Keyboard activity.
		/// </summary>
		private void OnKeyDown (object sender, KeyEventArgs e)
		{
			// Only F1 and F4 are handled, and their meaning depends on the mode; other keys fall
			// through with no effect.
			switch (mode)
			{
				case MaintenanceMode.Menu:
				{
					switch (e.KeyCode)
					{
						#region Close button

						case Keys.F1:
						{
							Close();
							break;
						}

						#endregion
					}
					break;
				}
				#region Edit Mode

				case MaintenanceMode.Create:
				{
					switch (e.KeyCode)
					{
						#region Cancel button

						case Keys.F1:
						{
							ShowMenuPanel();
							break;
						}

						#endregion
						#region Save button
						case Keys.F4:
						{
							// EndEdit runs before the lookup, so thermometer.Name already holds
							// the edited name.
							if (ValidateThermometer())
							{
								EndEdit();

								// EndEdit's rename step already stores a new thermometer under its
								// edited name, because its old name is the placeholder. This guard
								// keeps Add from meeting that existing key.
								if (!(configuration.Thermometers.ContainsKey(thermometer.Name)))
								{
									configuration.Thermometers.Add(thermometer.Name, thermometer);
								}

								ShowMenuPanel();

								// Saving comes after the switch back to the menu and persists the
								// whole shared configuration.
								Garribex.MilliK.Instrument.Configuration.Instance.SaveConfiguration();
							}
							break;
						}
						#endregion
					}
					break;
				}

				#endregion
				#region Amend Mode

				case MaintenanceMode.Amend:
				{
					switch (e.KeyCode)
					{
						#region Cancel button

						case Keys.F1:
						{
							ShowMenuPanel();
							break;
						}

						#endregion
						#region Save button
						case Keys.F4:
						{
							// Amend edits the stored instance in place, so no Add is needed; a
							// rename is re-keyed inside EndEdit.
							if (ValidateThermometer())
							{
								EndEdit();
								ShowMenuPanel();
								Garribex.MilliK.Instrument.Configuration.Instance.SaveConfiguration();
							}
							break;
						}

						#endregion
					}
					break;
				}

				#endregion
				#region Remove Mode

				case MaintenanceMode.Remove:
				{
					switch (e.KeyCode)
					{
						#region Cancel button

						case Keys.F1:
						{
							ShowMenuPanel();
							break;
						}

						#endregion
						#region Remove button

						case Keys.F4:
						{
							// The thermometer is removed only on Yes. On either answer the menu
							// returns and the configuration is saved.
							if (WarningDialog.Show(tr("Are you sure you want to remove thermometer") + " " + thermometer.Name, tr("Please Confirm"),
								WarningDialogButtons.YesNo, WarningDialogIcon.Question, Localisation.Instance.strings) == DialogResult.Yes)
							{
								configuration.Thermometers.Remove(thermometer.Name);
							}

							ShowMenuPanel();
							Garribex.MilliK.Instrument.Configuration.Instance.SaveConfiguration();
							break;
						}

						#endregion
					}
					break;
				}

				#endregion
			}
		}

		/// <summary>
		/// User has clicked a command button
		/// </summary>
		void OnButtonClick (object sender, System.EventArgs e)
		{
			Control button = sender as Control;


			// The key stored in Tag by the constructor is replayed through OnKeyDown, so buttons
			// and keys share one path. A blank button still sends its key, which the current mode
			// may ignore.
			OnKeyDown(this, new KeyEventArgs((Keys)button.Tag));

		}
		#endregion
		#region Command menu events

		/// <summary>
		/// User has selected to execute a command.
		/// </summary>
		private void OnExecuteCommand (object sender, CommandEventArgs e)
		{
			// Indices follow the order of the commandMenu items: create, edit, remove.
			switch (e.Index)
			{
				#region Create thermometer

				case 0:
				{
					CreateThermometer();
					break;
				}

				#endregion
				#region Amend thermometer

				case 1:
				{
					EditThermometer();
					break;
				}

				#endregion
				#region Remove thermometer

				case 2:
				{
					RemoveThermometer();
					break;
				}

				#endregion
			}
		}

		#endregion
		#region Selection menu events

		/// <summary>
		/// An item in the detail menu is to be edited.
		/// </summary>
		private void OnEditSelection (object sender, SelectionEditEventArgs e)
		{
			// Remove mode shows the details read-only, so edit requests are ignored.
			if (mode == MaintenanceMode.Remove)
				return;

			// Before each edit, wireNames is rebuilt from the type row's current text: a PRT
			// offers three or four wires, and any other type gets one not-applicable entry.
			// StringToThermometerType throws if the row holds text it cannot map.
			ThermometerType type = StringToThermometerType(selectionMenu.Items[TYPE]);
			switch(type)
			{
				case ThermometerType.PRT:
				{ wireNames = new string[]{tr("Three"), tr("Four")}; break; }
				default:
				{ wireNames = new string[1]{tr("Not Applicable")}; break; }
			}

				switch (e.Index)
			{
				#region Name

				case NAME:
				{
					// The entry dialog limits text rows to 15 characters.
					EditText(NAME, 15, tr("Enter the thermometer's name"));
					break;
				}

				#endregion
				#region Type

				case TYPE:
				{
					// Choosing a new type runs OnThermometerTypeChanged, which resets the
					// conversion and wires rows.
					EditSelection(TYPE, typeNames, tr("Enter a thermometer type"), OnThermometerTypeChanged);

					break;
				}

				#endregion
				#region Manufacturer

				case MANUFACTURER:
				{
					EditText(MANUFACTURER, 15, tr("Enter the thermometer's manufacturer"));
					break;
				}

				#endregion
				#region Model

				case MODEL:
				{
					EditText(MODEL, 15, tr("Enter the thermometer's model"));
					break;
				}

				#endregion
				#region Serial No.

				case SERIAL:
				{
					EditText(SERIAL, 15, tr("Enter the thermometer's serial number"));
					break;
				}

				#endregion
				#region Next re-calibration date

				case RECALIBRATION:
				{
					// Dates are shown and written in configuration.DateFormat.
					EditDate(RECALIBRATION, tr("Enter the next calibration date"), configuration.DateFormat);
					break;
				}

				#endregion
				#region Min temperature

				case MINIMUMTEMP:
				{
					EditDouble(MINIMUMTEMP, TEMPERATUREFORMAT, tr("Enter the minimum temperature"));
					break;
				}

				#endregion
				#region Max temperature

				case MAXIMUMTEMP:
				{
					EditDouble(MAXIMUMTEMP, TEMPERATUREFORMAT, tr("Enter the maximum temperature"));
					break;
				}

				#endregion
				#region Wires

				case WIRES:
				{
					// With only one choice there is nothing to pick, so the wires row is left as
					// it is.
					if (wireNames.Length == 1)
						return;
					EditSelection(WIRES, wireNames, tr("Enter the no. of wires"), OnWiresChanged);
					break;
				}

				#endregion
				#region Conversion

				case CONVERSION:
				{
					EditSelection(CONVERSION, conversionTypes, tr("Enter a conversion type"), OnConversionChanged);
					break;
				}
				#endregion
				#region Conversion Coefficents

				// Row 10 is the Coefficients action row; it opens the editor for the current
				// conversion.
				case 10:
				{
					EditCoefficients();
					break;
				}
				#endregion
			}
		}

		/// <summary>
		/// An item in the detail menu has changed value.
		/// </summary>
		private void OnChangeSelection (object sender, SelectionChangeEventArgs e)
		{
			// Step changes apply only to rows with a fixed list or a date; text and number rows
			// ignore them.
			ThermometerType type = StringToThermometerType(selectionMenu.Items[TYPE]);
			switch(type)
			{
				case ThermometerType.PRT:
				{ wireNames = new string[]{tr("Three"), tr("Four")}; break; }
				default:
				{ wireNames = new string[1]{tr("Not Applicable")}; break; }
			}

				switch (e.Index)
			{
				#region Type

				case TYPE:
				{
					ChangeSelection(TYPE, typeNames, e.Change, OnThermometerTypeChanged);

					break;
				}

				#endregion
				#region Re-calibration date

				case RECALIBRATION:
				{
					// e.Change is added in days, so a step of +1 moves the due date to the next
					// day.
					ChangeDateSelection(RECALIBRATION, e.Change);
					break;
				}

				#endregion
				#region Wires

				case WIRES:
				{
					if (wireNames.Length == 1)
						return;
					ChangeSelection(WIRES, wireNames, e.Change, OnWiresChanged);
					break;
				}

				#endregion
				#region Conversion

				case CONVERSION:
				{
					ChangeSelection(CONVERSION, conversionTypes, e.Change, OnConversionChanged);
					break;
				}
				#endregion
			}
		}

		/// <summary>
		/// User has changed the thermometer type.
		/// </summary>
		/// <param name="thermometerType"></param>
		private void OnThermometerTypeChanged (string thermometerType)
		{
			ThermometerType type = StringToThermometerType(thermometerType);
			// The conversion list is fetched again for the new type and its first entry is
			// selected, so the old type's conversion never survives a type change. With no
			// conversions, the row is blanked and CreateConversion is called with an empty name.
			conversionTypes = configuration.GetConversionTypes(type, false).ToArray();

			if (conversionTypes.Length > 0)
			{
				selectionMenu.Items[CONVERSION] 	= conversionTypes[0];
				OnConversionChanged(conversionTypes[0]);
			}
			else
			{
				selectionMenu.Items[CONVERSION]	= "";
				OnConversionChanged("");
			}

				switch (type)
			{
				case ThermometerType.PRT:
				{
					// A PRT keeps an existing three- or four-wire choice but turns not-applicable
					// into four; every other type is forced to not-applicable.
					if (selectionMenu.Items[WIRES] == tr("Not Applicable"))
						selectionMenu.Items[WIRES] = tr("Four");

						break;
				}
				default:
				{
					selectionMenu.Items[WIRES] = tr("Not Applicable");
					break;
				}
			}
		}

		private void OnConversionChanged (string conversionName)
		{
			// A fresh conversion object replaces the working one, so coefficients edited under the
			// previous conversion are not carried over.
			conversion = configuration.CreateConversion(conversionName);
		}

		private void OnWiresChanged (string wires)
		{
		}


		#endregion
		#region Utility Methods

		/// <summary>
		/// Display the menu panel.
		/// </summary>
		private void ShowMenuPanel ()
		{
			// Cancel reaches here without EndEdit, so the row text is not written back to the
			// thermometer; the next BeginEdit overwrites the rows.
			mode 						= MaintenanceMode.Menu;

			// In menu mode only the first button is labelled; SetButtonText also turns off
			// ReverseOnFocus on the blank ones.
			SetButtonText(tr("Close"), "", "", "");

			menuPanel.Visible			= true;
			menuPanel.Dock				= DockStyle.Fill;
			menuPanel.BringToFront();
			commandMenu.Focus();

			detailsPanel.Visible		= false;
		}

		/// <summary>
		/// User wants to create a new thermometer.
		/// </summary>
		private void CreateThermometer ()
		{
			mode 						= MaintenanceMode.Create;

			SetButtonText(tr("Cancel"), "", "", tr("Save"));

			menuPanel.Visible			= false;

			detailsPanel.Visible		= true;
			detailsPanel.Dock			= DockStyle.Fill;
			detailsPanel.BringToFront();
			selectionMenu.Focus();

			// The new thermometer starts with the placeholder name, which ValidateThermometer
			// rejects, so a real name is needed before saving. It enters the configuration only
			// when a save passes validation.
			thermometer					= new Thermometer();
			thermometer.Name			= tr("<name>");
			thermometer.Type			= ThermometerType.PRT;
			thermometer.Wires			= Wires.Four;
			thermometer.MinimumTemperature 		= 0;
			thermometer.MaximumTemperature 		= 0;
			conversion					= null;

			BeginEdit();
		}

		/// <summary>
		/// User wants to amend an existing thermometer.
		/// </summary>
		private void EditThermometer ()
		{
			// Entries whose IsGeneric is true are left out of the choice.
			List<Thermometer> list = configuration.Thermometers.ToList().FindAll(o => !o.Value.IsGeneric).Select(o => o.Value).ToList();
			if (list.Count == 0)
			{
				WarningDialog.Show(tr("There are no thermometers available to edit"), tr("Could Not Continue"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
				return;
			}

			thermometer 					= null;
			using(ListSelectionDialog dlg	= new ListSelectionDialog())
			{
				dlg.Caption 				= tr("Please select a thermometer to edit");
				dlg.Items 					= list.Select(o => o.Name).ToArray();
				dlg.ShowDialog();

				if (dlg.DialogResult == DialogResult.OK)
				{
					// The dialog returns a name, which is used as the dictionary key; EndEdit
					// keeps keys and names in step.
					thermometer 			= configuration.Thermometers[dlg.SelectedItem];
				}
			}

			// A cancelled dialog leaves thermometer null, and the form stays on the menu.
			if (thermometer != null)
			{
				mode 						= MaintenanceMode.Amend;

				SetButtonText(tr("Cancel"), "", "", tr("Save"));

				menuPanel.Visible			= false;

				detailsPanel.Visible		= true;
				detailsPanel.Dock			= DockStyle.Fill;
				detailsPanel.BringToFront();
				selectionMenu.Focus();

				conversion					= thermometer.Conversion;

				BeginEdit();
			}
		}

		/// <summary>
		/// User wants to remove an existing thermometer.
		/// </summary>
		private void RemoveThermometer ()
		{
			List<Thermometer> list = configuration.Thermometers.ToList().FindAll(o => !o.Value.IsGeneric).Select(o => o.Value).ToList();
			if (list.Count == 0)
			{
				WarningDialog.Show(tr("There are no thermometers available to remove"), tr("Could Not Continue"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
				return;
			}

			thermometer 					= null;
			using(ListSelectionDialog dlg	= new ListSelectionDialog())
			{
				dlg.Caption 				= tr("Please select a thermometer to remove");
				dlg.Items 					= list.Select(o => o.Name).ToArray();
				dlg.ShowDialog();

				if (dlg.DialogResult == DialogResult.OK)
				{
					thermometer = configuration.Thermometers[dlg.SelectedItem];
				}
			}

			if (thermometer != null)
			{
				bool foundIt = false;
				// A thermometer referenced by any channel (by object reference) cannot be removed.
				// The first such channel is reported and the Remove view is not opened.
				foreach(Channel channel in configuration.Channels)
				{
					if (channel.Thermometer == thermometer)
					{
						WarningDialog.Show(string.Format(tr("Thermometer is currently being used on channel {0}"), channel.ChannelNumber),
							tr("Could not remove thermometer"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
						foundIt = true;
						break;
					}
				}

				if (!foundIt)
				{
					mode = MaintenanceMode.Remove;

					SetButtonText(tr("Cancel"), "", "", tr("Remove"));

					menuPanel.Visible 		= false;

					detailsPanel.Visible 	= true;
					detailsPanel.Dock 		= DockStyle.Fill;
					detailsPanel.BringToFront();
					selectionMenu.Focus();

					BeginEdit();
				}
			}
		}

		/// <summary>
		/// Set the text of the navigation panel buttons.
		/// </summary>
		private void SetButtonText (string button1Text, string button2Text, string button3Text, string button4Text)
		{
			button1.Text 				= button1Text;
			button1.Invalidate();
			button2.Text 				= button2Text;
			button2.Invalidate();
			button3.Text 				= button3Text;
			button3.Invalidate();
			button4.Text 				= button4Text;
			button4.Invalidate();


			// ReverseOnFocus is on only for buttons that have a label.
			button1.ReverseOnFocus		= button1.Text != "";
			button2.ReverseOnFocus		= button2.Text != "";
			button3.ReverseOnFocus		= button3.Text != "";
			button4.ReverseOnFocus		= button4.Text != "";


		}

		/// <summary>
		/// This method will populate the detail menu with the details
		/// of the current thermometer.
		/// </summary>
		private void BeginEdit ()
		{
			// Copies each field of the working thermometer into its row as display text. EndEdit
			// is the inverse and parses the same rows back.
			selectionMenu.Items[NAME]	=  thermometer.Name;
			selectionMenu.Items[TYPE]	=  ThermometerTypeToString(thermometer.Type);
			selectionMenu.Items[MANUFACTURER] =  thermometer.Manufacturer;
			selectionMenu.Items[MODEL]	=  thermometer.Model;
			selectionMenu.Items[SERIAL]	=  thermometer.SerialNumber;
			selectionMenu.Items[RECALIBRATION] = thermometer.CalibrationDue.ToString(configuration.DateFormat);
			selectionMenu.Items[MINIMUMTEMP] = thermometer.MinimumTemperature.ToString(TEMPERATUREFORMAT);
			selectionMenu.Items[MAXIMUMTEMP] = thermometer.MaximumTemperature.ToString(TEMPERATUREFORMAT);
			// The wires text goes through tr so it matches the localised strings that EndEdit
			// compares against.
			selectionMenu.Items[WIRES] = tr(thermometer.Wires.WiresText());

			// When the thermometer has no conversion, the first listed conversion for its type is
			// created and shown. This needs GetConversionTypes to return at least one name,
			// because conversionTypes[0] is read.
			conversionTypes				= configuration.GetConversionTypes(thermometer.Type, false).ToArray();

			conversion					= thermometer.Conversion;
			if (conversion == null)
			{
				conversion 				= configuration.CreateConversion(conversionTypes[0]);

				selectionMenu.Items[CONVERSION] = conversionTypes[0];
			}
			else
			{
				selectionMenu.Items[CONVERSION] = conversion.Name;
			}
		}

		/// <summary>
		/// This method will update the thermometer with
		/// the current details.
		/// </summary>
		private void EndEdit ()
		{
			#region Culture Setup
			// Date formats that start with dd are parsed day-first (en-GB) and all others
			// month-first (en-US). For example, with dd/MM/yyyy the text 03/04/… is read as day 3
			// of month 4.
			string cultureString 			= configuration.DateFormat.ToLower().StartsWith("dd") ? "en-GB" : "en-US";
			#endregion

			// The old name is kept so that a rename can re-key the dictionary and repoint channels
			// below.
			string oldName 					= thermometer.Name;
			thermometer.Name 				= selectionMenu.Items[NAME];
			thermometer.Type 				= StringToThermometerType(selectionMenu.Items[TYPE]);
			thermometer.Manufacturer 		= selectionMenu.Items[MANUFACTURER];
			thermometer.Model 				= selectionMenu.Items[MODEL];
			thermometer.SerialNumber 		= selectionMenu.Items[SERIAL];
			thermometer.CalibrationDue 		= DateTime.Parse(selectionMenu.Items[RECALIBRATION], new System.Globalization.CultureInfo(cultureString));
			// Temperatures are parsed in the current culture, the same culture the N2 formatting
			// used to produce the row text.
			thermometer.MinimumTemperature	= double.Parse(selectionMenu.Items[MINIMUMTEMP]);
			thermometer.MaximumTemperature	= double.Parse(selectionMenu.Items[MAXIMUMTEMP]);

				// Text that matches none of the three localised wire names leaves Wires unchanged.
				string wiresText = selectionMenu.Items[WIRES];
			if (wiresText == tr("Not Applicable"))
				thermometer.Wires 			= Wires.NA;
			else if (wiresText == tr("Three"))
				thermometer.Wires 			= Wires.Three;
			else if (wiresText == tr("Four"))
				thermometer.Wires 			= Wires.Four;

			#region Set the conversion range from the minimum and maximum temperature
			// The working conversion is attached here. Its first range's limits are then set from
			// the min and max (for CvD and the fallback branch) or left alone (for ITS90), before
			// UpdateMeasurementLimits is called. Only RangeCoefficients[0] is touched.
			thermometer.Conversion			= conversion;
			if (thermometer.Conversion != null)
			{
				if (thermometer.Conversion is CvDConversion)
				{	thermometer.Conversion.RangeCoefficients[0].MinimumTemperature = (double)thermometer.MinimumTemperature;
				thermometer.Conversion.RangeCoefficients[0].MaximumTemperature = (double)thermometer.MaximumTemperature; }
				else if (thermometer.Conversion is ITS90Conversion)
				{ }
				else
				{	thermometer.Conversion.RangeCoefficients[0].MinimumTemperature = double.Parse(selectionMenu.Items[MINIMUMTEMP]);
				thermometer.Conversion.RangeCoefficients[0].MaximumTemperature = double.Parse(selectionMenu.Items[MAXIMUMTEMP]); }


				thermometer.Conversion.UpdateMeasurementLimits();
			}
			#endregion

			// A rename removes the old key, adds the new one and repoints channels whose
			// ThermometerName matched the old name. For a new thermometer the old name is the
			// placeholder, so this is where it first enters the dictionary.
			if (thermometer.Name != oldName)
			{
				Garribex.MilliK.Instrument.Configuration.Instance.Thermometers.Remove(oldName);
				Garribex.MilliK.Instrument.Configuration.Instance.Thermometers.Add(thermometer.Name, thermometer);

				// Every channel that refers to the old name is repointed.
				foreach (Channel channel in Garribex.MilliK.Instrument.Configuration.Instance.Channels.Where(c => c.ThermometerName == oldName).ToList())
				{
					channel.ThermometerName = thermometer.Name;
				}
			}
		}

		/// <summary>
		/// Validate the current details.
		/// </summary>
		private bool ValidateThermometer ()
		{
			// Checks run in order: a non-blank name other than the placeholder, a name no other
			// thermometer uses, a max above the min, then a monotonic test for CvD, Steinhart-Hart
			// and Polynomial conversions. The first failure shows a warning and returns false. The
			// conversion's first range limits are written as a side effect.
			string name 					= selectionMenu.Items[NAME].Trim();

			if (name == tr("<name>") || name == "")
			{
				WarningDialog.Show(tr("Thermometer must have a name"), tr("Could not save"), WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
				return false;
			}

			// Thermometers are matched by their Name property, not by key. The working instance
			// itself is skipped, so amending without renaming passes.
			List<Thermometer> list 		= configuration.Thermometers.ToList().FindAll(o => o.Value.Name == name).Select(o => o.Value).ToList();

			bool foundIt 					= false;
			foreach(Thermometer thermometer in list)
			{
				if (thermometer != this.thermometer)
				{
					foundIt 				= true;
					break;
				}
			}

			if (foundIt)
			{
				WarningDialog.Show(tr("A thermometer with the same name already exists"), tr("Could not save"), WarningDialogButtons.OK, WarningDialogIcon.Information, Localisation.Instance.strings);
				return false;
			}

			// double.Parse throws on text that is not a number. Equal limits also fail, for
			// example min 0.00 and max 0.00 as set for a new thermometer.
			if(double.Parse(selectionMenu.Items[MAXIMUMTEMP])<=double.Parse(selectionMenu.Items[MINIMUMTEMP]))
			{
				string text = tr("The Max Temperature must be greater than the Min Temperature.") +
					"\n\n" +
					tr("The range should be less than both the operating and calibration ranges.  The milliK will then warn of range errors that affect indicated temperature.");
				WarningDialog.Show(text, tr("Min/Max Limits Error"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
				return false;
				
			}

			// The range is written into the conversion before IsMonotonic, so the test covers the
			// temperatures just entered.
			if (conversion is CvDConversion)
			{
				conversion.RangeCoefficients[0].MinimumTemperature = double.Parse(selectionMenu.Items[MINIMUMTEMP]);
				conversion.RangeCoefficients[0].MaximumTemperature = double.Parse(selectionMenu.Items[MAXIMUMTEMP]);

				CvDConversion cvdConversion = conversion as CvDConversion;

				if (!cvdConversion.IsMonotonic())
				{
					string text = tr("The Callendar-Van Dusen equation is not monotonic over the specified temperature range so temperature conversion does not give a unique solution.  Change the temperature range to ensure a monotonic conversion.");
					WarningDialog.Show(text, tr("Invalid Coefficients"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
					return false;
				}
				return true;
			}
			if (conversion is SteinhartHartConversion)
			{
				conversion.RangeCoefficients[0].MinimumTemperature = double.Parse(selectionMenu.Items[MINIMUMTEMP]);
				conversion.RangeCoefficients[0].MaximumTemperature = double.Parse(selectionMenu.Items[MAXIMUMTEMP]);

				SteinhartHartConversion ssConversion = conversion as SteinhartHartConversion;

				if (!ssConversion.IsMonotonic())
				{
					string text = tr("The Steinhart-Hart equation is not monotonic over the specified temperature range so temperature conversion does not give a unique solution.  Change the temperature range to ensure a monotonic conversion.");
					WarningDialog.Show(text, tr("Invalid Coefficients"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
					return false;
				}
				return true;
			}
			if (conversion is PolynomialConversion)
			{
				conversion.RangeCoefficients[0].MinimumTemperature = double.Parse(selectionMenu.Items[MINIMUMTEMP]);
				conversion.RangeCoefficients[0].MaximumTemperature = double.Parse(selectionMenu.Items[MAXIMUMTEMP]);

				PolynomialConversion pConversion = conversion as PolynomialConversion;

				if (!pConversion.IsMonotonic())
				{
					string text = tr("The Polynomial equation is not monotonic over the specified temperature range so temperature conversion does not give a unique solution.  Change the temperature range to ensure a monotonic conversion.");
					WarningDialog.Show(text, tr("Invalid Coefficients"), WarningDialogButtons.OK, WarningDialogIcon.Exclamation, Localisation.Instance.strings);
					return false;
				}
				return true;
			}
			// Linear conversions get the range but no monotonic test. Any other conversion,
			// including ITS90 or null, passes with no changes.
			if (conversion is LinearConversion)
			{
				conversion.RangeCoefficients[0].MinimumTemperature = double.Parse(selectionMenu.Items[MINIMUMTEMP]);
				conversion.RangeCoefficients[0].MaximumTemperature = double.Parse(selectionMenu.Items[MAXIMUMTEMP]);
				return true;
			}

			return true;
		}
		#endregion
		#region Edit Command Actions

		private void EditText (int field, int maxSize, string caption)
		{
			string text 					= selectionMenu.Items[field];
			if (text == null)
				text 						= "";

			using(TextEntryDialog dlg		= new TextEntryDialog())
			{
				dlg.Caption 				= caption;
				// Text starting with < opens the dialog empty; the placeholder name is one
				// example.
				dlg.Text 					= (text.StartsWith("<") ? "" : text);
				dlg.MaxSize					= maxSize;
				dlg.ShowDialog();

				if (dlg.DialogResult == DialogResult.OK)
				{
					// Cancel leaves the row as it was.
					selectionMenu.Items[field] = dlg.Text;
				}
			}
		}

		private void EditSelection (int field, string[] items, string caption, SelectionChangedDelegate onSelectionChanged)
		{
			// An empty list, such as no conversions for the type, makes the row uneditable.
			if (items.Length == 0)
				return;

			string currentValue 			= selectionMenu.Items[field];

			using(ListSelectionDialog dlg	= new ListSelectionDialog())
			{
				dlg.Caption 				= caption;
				dlg.Items 					= items;
				// The dialog starts on the current value, or on the first item when the row is
				// blank.
				dlg.SelectedItem 			= (currentValue != "" ? currentValue : items[0]);
				dlg.ShowDialog();

				if (dlg.DialogResult == DialogResult.OK)
				{
							
					// The callback fires only when the choice differs from the row's text, so
					// picking the same item again does not reset dependent rows.
					if (dlg.SelectedItem != selectionMenu.Items[field])
					{
						selectionMenu.Items[field] = dlg.SelectedItem;

						if (onSelectionChanged != null)
						{
							onSelectionChanged(dlg.SelectedItem);
						}
					}
					selectionMenu.Items[field] = dlg.SelectedItem;
				}
			}
			selectionMenu.Refresh();
		}

		private void EditDate(int field, string caption, string format)
		{
			// If the row cannot be parsed, the dialog starts at DateTime.MaxValue. A parsed value
			// on the specific year-end date tested below is replaced by today's date.
			DateTime currentValue 			= DateTime.MaxValue;
			try
			{
				string cultureString		= format.ToLower().StartsWith("dd") ? "en-GB" : "en-US";
				currentValue 				= DateTime.Parse(selectionMenu.Items[field], new CultureInfo(cultureString));
			}
			catch
			{}
			if(currentValue.Year == 2099 && currentValue.Month == 12 && currentValue.Day == 31)
			{
				currentValue				= DateTime.Now;
			}


			using (DateEntryDialog dlg = new DateEntryDialog())
			{
				dlg.Caption 				= caption;
				dlg.EnterTime 				= false;
				dlg.EnterFormat 			= false;
				dlg.Date 					= currentValue;
				dlg.ShowDialog();
						   
				if (dlg.DialogResult == DialogResult.OK)
				{
					// The chosen date is written back in the given format, which EndEdit later
					// parses again.
					selectionMenu.Items[field] = dlg.Date.ToString(format);
				}
			}

		}

		private void EditDouble (int field, string format, string caption)
		{
			// Row text that cannot be parsed opens the number dialog at 0.
			double currentValue 			= 0;
			try 
			{
				currentValue 				= double.Parse(selectionMenu.Items[field]);
			} 
			catch { }

			using(NumberEntryDialog dlg		= new NumberEntryDialog(NumberEntryDialog.EntryType.Double))
			{
				dlg.Caption 				= caption;
				dlg.Value 					= currentValue;
				dlg.Format 					= format;
				dlg.ShowDialog();

				if (dlg.DialogResult == DialogResult.OK)
				{
					// The value is formatted with the given format, so N2 rounds it to two
					// decimals before it is stored.
					selectionMenu.Items[field] = ((double)dlg.Value).ToString(format);
				}
			}
		}

		private void ChangeSelection (int field, string[] items, int change, SelectionChangedDelegate onSelectionChanged)
		{
			if (items.Length == 0)
				return;

			string currentValue 			= selectionMenu.Items[field];

			// Steps wrap around the list. With four type names, +1 from index 3 gives 4, which
			// wraps to 0, and -1 from index 0 wraps to 3. If the current text is not in the list,
			// IndexOf gives -1, so +1 lands on the first item and -1 wraps to the last.
			int index 						= Array.IndexOf(items, currentValue);

			index							+= change;

			if (index < items.GetLowerBound(0))
			{
				index 						= items.GetUpperBound(0);
			}

			if (index > items.GetUpperBound(0))
			{
				index 						= items.GetLowerBound(0);
			}

			if (selectionMenu.Items[field] != items[index])
			{
				selectionMenu.Items[field] 	= items[index];

				if (onSelectionChanged != null)
				{
					onSelectionChanged(items[index]);
				}
			}
			selectionMenu.Refresh();
		}

		private void ChangeDateSelection (int field, int change)
		{
			try
			{
				// A date that cannot be parsed, or an AddDays result outside DateTime's range, is
				// swallowed and the row stays unchanged.
				string cultureString		= configuration.DateFormat.ToLower().StartsWith("dd") ? "en-GB" : "en-US";
				DateTime dt					= DateTime.Parse(selectionMenu.Items[field], new CultureInfo(cultureString));
				dt							= dt.AddDays(change);

				selectionMenu.Items[field]	= dt.ToString(configuration.DateFormat);

				selectionMenu.Refresh();
			}
			catch
			{ }

		}

		/// <summary>
		/// The editor is picked by matching the conversion row's text against fixed names, not by
		/// the conversion's runtime type. The three CvD-style names share IEC60751Form, and the
		/// thermocouple names cast the conversion to ThermocoupleConversion.
		/// </summary>
		private void EditCoefficients()
		{
			// With no working conversion there is nothing to edit.
			if (conversion == null) return;

			Form form 						= null;

				string conversionName 		= selectionMenu.Items[CONVERSION];

			switch (conversionName)
			{
			#region IEC60751 and CVD to drive the PRT
			case "IEC60751 (2008)":
			{
				form 						= new IEC60751Form(conversion);
				break;
			}
			case "Callendar-Van Dusen":
			{
				form 						= new IEC60751Form(conversion);
				break;
			}
			case "Callendar van Dusen":
			{
				form 						= new IEC60751Form(conversion);
				break;
			}
			#endregion
			#region ITS90
			case "ITS90":
			{
				form 						= new ITS90Form(conversion as ITS90Conversion);
				break;
			}
			#endregion
			#region Steinhart-Hart
			case "Steinhart-Hart":
			{
				form 						= new SteinhartHartForm(conversion);

				break;
			}
			#endregion
			#region Polynomial
			case "Polynomial":
			{
				form 						= new PolynomialForm(conversion);

				break;
			}
			#endregion
			#region Linear
			case "Linear":
			{
				form 						= new LinearForm(conversion);

				break;
			}
			#endregion
			#region Generic Themocouple

			case "Type Au-Pt":
			case "Type Pt-Pd":
			case "Type B":
			case "Type E":
			case "Type J":
			case "Type K":
			case "Type L":
			case "Type N":
			case "Type R":
			case "Type S":
			case "Type T":
				form = new ThermocoupleForm((ThermocoupleConversion)conversion);
				break;
			#endregion

			// The localised None entry opens no editor; any other name that matches nothing
			// throws.
			default:
			{
				if (conversionName == tr("None"))
					break;
				throw new Exception("Unknown conversion type");
			}
			}

			if (form != null)
			{
				// Limits are updated only when the editor closes with OK; the form is disposed
				// either way.
				if (form.ShowDialog() == DialogResult.OK)
				{
					conversion.UpdateMeasurementLimits();
				}

				form.Dispose();
			}
		}

		#endregion
		#region Conversion Utils

		/// <summary>
		/// Inverse of ThermometerTypeToString. It matches localised names exactly and throws for
		/// any other text, including blank.
		/// </summary>
		private ThermometerType StringToThermometerType(string text)
		{
			if (text == tr("PRT"))
				return ThermometerType.PRT;
			else if (text == tr("Thermocouple"))
				return ThermometerType.Thermocouple;
			else if (text == tr("Thermistor"))
				return ThermometerType.Thermistor;
			else if (text == tr("4-20mA"))
				return ThermometerType.Transducer;

			throw new Exception(tr("Unknown thermometer type") + " " + text);
		}

		private string ThermometerTypeToString(ThermometerType type)
		{
			switch (type)
			{
			case ThermometerType.PRT:			return tr("PRT");
			case ThermometerType.Thermocouple:	return tr("Thermocouple");
			case ThermometerType.Thermistor:	return tr("Thermistor");
			case ThermometerType.Transducer:	return tr("4-20mA");
			default:
				throw new Exception(tr("Unknown thermometer type") + " " + type);
			}
		}
		#endregion

		/// <summary>
		/// Every displayed or compared string goes through this lookup, so the row text and the
		/// strings it is compared with come from the same localisation table.
		/// </summary>
		private string tr(string key)
		{
			return Localisation.Instance[key];
		}
	}
}

/*
 * Implements an on-screen keyboard form that builds a string one character at a time and closes
 * with an OK or Cancel result. Each key button carries a KeyTag naming the keys to focus for each
 * arrow, and keyMap turns a Keys value back into its button, so SetFocus can move a single
 * highlighted button, buttonWithFocus, around the grid. Everything runs through OnKeyDown. Arrows
 * move focus, Enter types the focused key, F1 to F4 run Cancel, Caps Lock, Backspace and OK, and
 * other keys are typed directly. Button clicks are replayed through that same handler, and
 * SubmitKey appends through the Text property, which redraws the readout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Garribex.MilliKControls;
using System.Runtime.InteropServices;

namespace Garribex.MilliK
{
	/// <summary>
	/// All four constructors run InitializeComponent, Translate, BuildKeyMap, the Caps Lock read,
	/// SetKeyCaptions and SetFocus(Keys.G) in that order, because each step uses the controls or
	/// map the step before it created. The entered string is read from Text once OnOK has set
	/// DialogResult.OK.
	/// </summary>
	public class TextEntryDialog:Form
	{
        /// <summary>
        /// Navigation record for one on-screen key. Key is the Keys value the button types, or for
        /// the command buttons the key OnKeyDown handles. Up, Down, Left and Right name the keyMap
        /// entry to focus for that arrow. Row is 0 for digits and minus, 1 to 3 for the letter rows
        /// (row 3 ending in underscore), 4 for the space bar and 5 for the command buttons.
        /// </summary>
        private class KeyTag
        {
            public int Row { get; private set; }
            public Keys Key { get; private set; }
            public Keys Up { get; private set; }
            public Keys Down { get; private set; }
            public Keys Left { get; private set; }
            public Keys Right { get; private set; }
            /// <summary>
            /// Second vertical target, read only when Up or Down is pressed on the space bar. For a
            /// row 0 key it names the row 3 key in the same column, and for a row 3 key it names
            /// the row 0 key above it.
            /// </summary>
            public Keys Other { get; private set; }

            /// <summary>
            /// Six-argument form used for rows 1, 2, 4 and 5, whose keys are never given a column
            /// partner.
            /// </summary>
            public KeyTag(int row,Keys key, Keys up, Keys down, Keys left, Keys right)
            {
                this.Row = row;
                this.Key = key;
                this.Up = up;
                this.Down = down;
                this.Left = left;
                this.Right = right;
                // Keys.A is the fallback, so Up from the space bar, when lastKeyTag holds one of
                // these tags, lands on A.
                this.Other = Keys.A;
            }

            /// <summary>
            /// Seven-argument form used for row 0 and row 3, which meet at the space bar and need
            /// to know each other's column.
            /// </summary>
            public KeyTag(int row,Keys key, Keys up, Keys down, Keys left, Keys right,Keys other)
            {
                this.Row = row;
                this.Key = key;
                this.Up = up;
                this.Down = down;
                this.Left = left;
                this.Right = right;
                this.Other = other;
            }
        }
		/// <summary>
		/// Win32 GetKeyState imported from coredll.dll, the Windows CE core library. In the result
		/// the high bit is set while the key is held down and the low bit while the key is toggled
		/// on.
		/// </summary>
		[DllImport("coredll.dll")]
		public extern static short GetKeyState(int keyCode); 
		/// <summary>
		/// Static, so one Caps Lock state is shared by every instance. Each constructor re-reads
		/// the system state, and F2 or the Caps Lock key flips it in between.
		/// </summary>
		private static bool capsLock;
		/// <summary>
		/// The on-screen key that arrows and Enter act on. It is assigned only in SetFocus and
		/// stays null until the constructor's SetFocus(Keys.G), so OnKeyDown ignores keys until
		/// then.
		/// </summary>
		private CommandButton buttonWithFocus;
		/// <summary>
		/// The tag the space bar's Up and Down branches consult to return to a column. Ordinary
		/// arrow presses store the tag of the key being left, and the space-bar branches store the
		/// tag of the key just reached.
		/// </summary>
		private KeyTag lastKeyTag;
		/// <summary>
		/// Largest allowed length of Text. Zero means no limit, and the value is checked only in
		/// SubmitKey before a character is appended.
		/// </summary>
		private int maxSize;
		/// <summary>
		/// Smallest length OnOK accepts. Zero, the default, lets any length through, including an
		/// empty string.
		/// </summary>
		private int minSize;
		/// <summary>
		/// When true the readout shows asterisks instead of the characters. Text itself still holds
		/// the real string.
		/// </summary>
		private bool passwordInput;
		private bool underscoreIsDot;
		/// <summary>
		/// Maps each typeable Keys value to its button. The capacity of 39 equals the number of
		/// entries BuildKeyMap adds: 11 in row 0, 10, 9 and 8 in the letter rows, and the space
		/// bar.
		/// </summary>
		private Dictionary <Keys,CommandButton> keyMap=new Dictionary<Keys, CommandButton> (39);
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Label captionLabel;
		private Garribex.MilliKControls.CommandButton commandButtonSpace;
		private Garribex.MilliKControls.CommandButton commandButtonUnderscore;
		private Garribex.MilliKControls.CommandButton commandButtonM;
		private Garribex.MilliKControls.CommandButton commandButtonN;
		private Garribex.MilliKControls.CommandButton commandButtonB;
		private Garribex.MilliKControls.CommandButton commandButtonV;
		private Garribex.MilliKControls.CommandButton commandButtonC;
		private Garribex.MilliKControls.CommandButton commandButtonX;
		private Garribex.MilliKControls.CommandButton commandButtonZ;
		private Garribex.MilliKControls.CommandButton commandButtonL;
		private Garribex.MilliKControls.CommandButton commandButtonK;
		private Garribex.MilliKControls.CommandButton commandButtonJ;
		private Garribex.MilliKControls.CommandButton commandButtonH;
		private Garribex.MilliKControls.CommandButton commandButtonG;
		private Garribex.MilliKControls.CommandButton commandButtonF;
		private Garribex.MilliKControls.CommandButton commandButtonD;
		private Garribex.MilliKControls.CommandButton commandButtonS;
		private Garribex.MilliKControls.CommandButton commandButtonA;
		private Garribex.MilliKControls.CommandButton commandButtonP;
		private Garribex.MilliKControls.CommandButton commandButtonO;
		private Garribex.MilliKControls.CommandButton commandButtonI;
		private Garribex.MilliKControls.CommandButton commandButtonU;
		private Garribex.MilliKControls.CommandButton commandButtonY;
		private Garribex.MilliKControls.CommandButton commandButtonT;
		private Garribex.MilliKControls.CommandButton commandButtonR;
		private Garribex.MilliKControls.CommandButton commandButtonE;
		private Garribex.MilliKControls.CommandButton commandButtonW;
		private Garribex.MilliKControls.CommandButton commandButtonQ;
		private System.Windows.Forms.Panel readoutPanel;
		private System.Windows.Forms.Label readoutLabel;
		private Garribex.MilliKControls.CommandButton commandButton0;
		private Garribex.MilliKControls.CommandButton commandButtonSubtract;
		private Garribex.MilliKControls.CommandButton commandButton9;
		private Garribex.MilliKControls.CommandButton commandButton8;
		private Garribex.MilliKControls.CommandButton commandButton7;
		private Garribex.MilliKControls.CommandButton commandButton6;
		private Garribex.MilliKControls.CommandButton commandButton5;
		private Garribex.MilliKControls.CommandButton commandButton4;
		private Garribex.MilliKControls.CommandButton commandButton3;
		private Garribex.MilliKControls.CommandButton commandButton2;
		private Garribex.MilliKControls.CommandButton commandButton1;
		private Garribex.MilliKControls.CommandButton button4;
		private Garribex.MilliKControls.CommandButton button3;
		private Garribex.MilliKControls.CommandButton button2;
		private System.Windows.Forms.Panel navigationPanel;
		private Garribex.MilliKControls.CommandButton button1;
        public bool UnderscoreIsDot
        {
            set { }
            get { return underscoreIsDot; }
        }
		/// <summary>
		/// Starts as an empty string, so Text.Length is valid before any constructor assigns Text.
		/// </summary>
		private string text="";
        /// <summary>
        /// Declared without override, so it hides the inherited Form.Text. Code holding the dialog
        /// as a Form or Control reaches the window text instead of the entered string.
        /// </summary>
        public string Text {
			get {
				return text;
			}
			// Every change to the entered string goes through this setter so the readout label
			// stays in step. SubmitKey's space, minus, underscore, letter and digit cases and the
			// Backspace case all assign here.
			set {
				text = value;
				if (passwordInput) {
					// Masked readout shows one asterisk per character, whatever the text length.
					readoutLabel.Text = new string ('*', text.Length);
				} else {
					readoutLabel.Text = value;
				}
			}
		}

		/// <summary>
		/// Changing the limit does not shorten text already entered; the new value only blocks
		/// further appends in SubmitKey.
		/// </summary>
		public int MaxSize {
			get {
				return maxSize;
			}
			set {
				maxSize = value;
			}
		}
		
		public int MinSize {
			get {
				return minSize;
			}
			set {
				minSize = value;
			}
		}
		
		/// <summary>
		/// Reads and writes the label above the readout directly, so it needs the controls that
		/// InitializeComponent creates.
		/// </summary>
		public string Caption {
			get {
				return captionLabel.Text;
			}
			set {
				captionLabel.Text = value;
			}
		}

		/// <summary>
		/// Turning masking on rewrites the label at once. Turning it off leaves the asterisks
		/// showing until the next Text assignment redraws the label.
		/// </summary>
		public bool PasswordInput {
			get {
				return passwordInput;
			}
			set {
				passwordInput = value;
				if (passwordInput) {
					readoutLabel.Text = new string ('*', Text.Length);
				}
			}
		}
		
		/// <summary>
		/// Starts with an empty string, no length limit and whatever caption InitializeComponent
		/// left on the caption label.
		/// </summary>
		public TextEntryDialog ()
		{
			InitializeComponent ();
			Translate ();
			BuildKeyMap ();
			// 20 is the value of Keys.Capital. The short result is widened to int and masked, so
			// Caps Lock counts as on when either the toggle bit or the held bit is set.
			capsLock = ((GetKeyState (20) & 0xffff) != 0);
            // Must follow the capsLock read so the letter captions match the case SubmitKey will
            // type.
            SetKeyCaptions();
			// G sits near the middle of row 2, so the highlight starts central. This also gives
			// buttonWithFocus its first value, without which OnKeyDown returns early.
			SetFocus (Keys.G);
			// Assigned after InitializeComponent because the Text setter writes readoutLabel,
			// which also replaces the placeholder label text.
			Text = "";
			maxSize = 0;
		}
		
		/// <summary>
		/// Preloads the entry with text, which later code reads through Text.Length, so text must
		/// not be null. The caption label is blanked and there is no length limit.
		/// </summary>
		public TextEntryDialog (string text)
		{
			InitializeComponent ();
			Translate ();
			BuildKeyMap ();
            capsLock = ((GetKeyState(20) & 0xffff) != 0);
			SetKeyCaptions();
			SetFocus (Keys.G);
			Text = text;
			maxSize = 0;
			captionLabel.Text = "";
			capsLock = ((GetKeyState (20) & 0xffff) != 0);
			if (!capsLock) {
				SetKeyCaptions ();
			}
		}

		/// <summary>
		/// Like the text-only form but also sets the length limit. A value of 0 or less disables
		/// the check in SubmitKey.
		/// </summary>
		public TextEntryDialog (string text, int maxSize)
		{
			InitializeComponent ();
			Translate ();
			BuildKeyMap ();
            capsLock = ((GetKeyState(20) & 0xffff) != 0);
			SetKeyCaptions();
			SetFocus (Keys.G);
			Text = text;
			// Writes the field directly. The MaxSize setter would do the same thing, since it has
			// no side effects.
			this.maxSize = maxSize;
			captionLabel.Text = "";
		}
		
		/// <summary>
		/// Full form: preloaded text, length limit and the caption shown above the readout.
		/// </summary>
		public TextEntryDialog (string text, int maxSize,string caption)
		{
			InitializeComponent ();
			Translate ();
			BuildKeyMap ();
            capsLock = ((GetKeyState(20) & 0xffff) != 0);
            SetKeyCaptions();
			SetFocus (Keys.G);
			Text = text;
			this.maxSize = maxSize;
			captionLabel.Text = caption;
		}

		/// <summary>
		/// Click handler shared by all 43 buttons, each of which gets a KeyTag in BuildKeyMap. The
		/// click is turned into a key press with the button's own key and no modifiers, so a click
		/// types lowercase unless Caps Lock is on.
		/// </summary>
		private void OnButtonClick(object sender, EventArgs e)
		{
			KeyTag tag;
			
			tag=((Control)sender).Tag as KeyTag;
			// OnKeyDown treats the key as if typed. For a letter, the letter is appended and the
			// highlight moves to that button. For F1 to F4, the matching command runs.
			OnKeyDown(sender,new KeyEventArgs(tag.Key));
			// After Caps Lock or Backspace, focus goes back to the highlighted keyboard button.
			// Moving focus there keeps the visible focus on the keyboard grid. Cancel and OK are
			// left out because they close the form.
			if(sender==button2 || sender==button3)
			{
				if(buttonWithFocus!=null)
				{
					buttonWithFocus.Focus();
					buttonWithFocus.BringToFront();
				}
			}
			return;
		}
		
		/// <summary>
		/// Runs for every key pressed while the form is active, because KeyPreview is set. The
		/// focused button's tag supplies the arrow targets, while the pressed key decides the
		/// action.
		/// </summary>
		private void OnKeyDown (object sender, KeyEventArgs e)
		{
			// Both guards keep the tag non-null below. buttonWithFocus is null before SetFocus
			// first runs, and every button in keyMap has a KeyTag.
			if (buttonWithFocus == null) {
				return;
			}
			if (!(((Control)buttonWithFocus).Tag is KeyTag)) {
				return;
			}
			KeyTag tag=((Control)buttonWithFocus).Tag as KeyTag;
			Keys k = e.KeyCode;
			// 189 is the value of Keys.OemMinus. With Shift it becomes Separator, which SubmitKey
			// turns into '_'; without Shift it becomes Subtract, which appends '-'. Either way the
			// highlight then moves to the matching button.
			if(e.KeyValue==189 && e.Shift == true)
			{
				k=Keys.Separator;
			}
			if(e.KeyValue==189 && e.Shift == false)
			{
				k=Keys.Subtract;
			}
			// Up and Down on the space bar are decided from lastKeyTag rather than the space bar's
			// own tag, so the highlight returns to the column the user came from.
			if(tag.Key == Keys.Space)
			{
				// Example: from the 4 key, Up reaches the space bar and stores 4's tag. Up again
				// has row 0 not equal to 3, so focus goes to Other, which is C. From C (row 3),
				// Down reaches the space bar, and Up then returns to C itself.
				if(k == Keys.Up)
				{
					// If lastKeyTag is null, for instance when the space bar was reached by typing
					// a space before any arrow, focus stays put. In that case the space bar's own
					// tag is stored as lastKeyTag.
					if(lastKeyTag!=null)
					{
						if(lastKeyTag.Row==3)
						{
							SetFocus(lastKeyTag.Key);
						}
						else
						{
							SetFocus(lastKeyTag.Other);
						}
					}
					// Stores the destination's tag, which is the space bar's own tag when nothing
					// moved. With that stored, a later Up from the space bar goes to A and a later
					// Down stays on the space bar.
					lastKeyTag=((Control)buttonWithFocus).Tag as KeyTag;
					return;
				}
				// Mirror of the Up case. Arriving from row 3, Down continues to that column's
				// digit through Other, for example C to 4. Arriving from row 0, Down goes back to
				// the digit in Key.
				if(k == Keys.Down)
				{
					if(lastKeyTag!=null)
					{
						if(lastKeyTag.Row==3)
						{
							SetFocus(lastKeyTag.Other);
						}
						else
						{
							SetFocus(lastKeyTag.Key);
						}
					}
					lastKeyTag=((Control)buttonWithFocus).Tag as KeyTag;
					return;
				}
			}
			switch (k) {
			// Each arrow first records the key being left, so that reaching the space bar
			// remembers the column. Then focus follows the matching field of the current tag.
			case Keys.Up:
				lastKeyTag = tag;
				SetFocus (tag.Up);
				return;
			case Keys.Down:
				lastKeyTag = tag;
				SetFocus (tag.Down);
				return;
			case Keys.Left:
				lastKeyTag = tag;
				SetFocus (tag.Left);
				return;
			case Keys.Right:
				lastKeyTag = tag;
				SetFocus (tag.Right);
				return;
			// Types the highlighted button's key, keeping the Shift state, and leaves the
			// highlight where it is. Shift+Enter on a letter therefore types the opposite case.
			case Keys.Enter:
				SubmitKey (tag.Key, e.Shift);
				return;
			// F1 to F4 are the keys carried by the Cancel, Caps Lock, Backspace and OK buttons, so
			// those buttons reach the same branches when clicked.
			case Keys.F1:
				OnCancel ();
				return;
			case Keys.F2:
			// The hardware Caps Lock key toggles the static flag too. capsLock is not re-read from
			// GetKeyState here; it is flipped, and the letter captions are redrawn.
			case Keys.Capital:
				capsLock = (capsLock ? false : true);
				SetKeyCaptions ();
				return;
			case Keys.F3:
			// Removes the last character. On an empty string nothing happens, so Substring is
			// never called with a length of -1.
			case Keys.Back:
				if (Text.Length > 0) {
					Text = Text.Substring (0, Text.Length - 1);
				}
				return;
			case Keys.F4:
				OnOK ();
				return;
			
			}

			// Any other key is offered to SubmitKey. The highlight follows the typed character
			// only when something was appended, so a rejected or unhandled key leaves focus alone.
			if (SubmitKey (k, e.Shift)) {
				SetFocus (k);
			}
		}

		/// <summary>
		/// Reached from F4 or the OK button. Example: with MinSize 4 and text "abc", the warning is
		/// shown and the form stays open; with "abcd" it closes with DialogResult.OK.
		/// </summary>
		private void OnOK()
		{
			if(text.Length<minSize)
			{
				// The translated message has the limit substituted for {0}. The return keeps the
				// dialog open so the user can keep typing.
				WarningDialog.Show(string.Format(tr("Minimum size of field is {0} characters"),minSize),tr("Error"),WarningDialogButtons.OK,WarningDialogIcon.Error,Localisation.Instance.strings);
				return;
			}
			DialogResult=DialogResult.OK;
			Close();
		}
		
		/// <summary>
		/// Closes with DialogResult.Cancel. Text is not cleared, so it still holds whatever was
		/// typed.
		/// </summary>
		private void OnCancel()
		{
			DialogResult=DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Replaces the English captions set in InitializeComponent with looked-up strings, so it
		/// must run after InitializeComponent.
		/// </summary>
		private void Translate()
		{
			button4.Text=tr("OK");
			button3.Text=tr("Backspace");
			button2.Text=tr("Caps Lock");
			button1.Text=tr("Cancel");
		}
		
		/// <summary>
		/// Builds the navigation grid. Each button's tag names its neighbours, and keyMap lets
		/// SetFocus find a button from any of those names. Every Up, Down, Left, Right and Other
		/// named in a key row's tag is also a keyMap key, so SetFocus never looks up a missing
		/// entry. BuildKeyMap runs once per instance, since Dictionary.Add throws on a key added
		/// twice.
		/// </summary>
		private void BuildKeyMap ()
		{
            // Row 0 holds the digits and minus. Up goes to the space bar, Down to the letter
            // below, and Left and Right wrap around the row, so Left from 1 reaches minus. Other
            // is the row 3 key in the same column, with 9, 0 and minus all sharing underscore.
            commandButton1.Tag = new KeyTag(0, Keys.D1, Keys.Space, Keys.Q, Keys.Subtract, Keys.D2,Keys.Z);
            commandButton2.Tag = new KeyTag(0, Keys.D2, Keys.Space, Keys.W, Keys.D1, Keys.D3,Keys.Z);
            commandButton3.Tag = new KeyTag(0, Keys.D3, Keys.Space, Keys.E, Keys.D2, Keys.D4,Keys.X);
            commandButton4.Tag = new KeyTag(0, Keys.D4, Keys.Space, Keys.R, Keys.D3, Keys.D5,Keys.C);
            commandButton5.Tag = new KeyTag(0, Keys.D5, Keys.Space, Keys.T, Keys.D4, Keys.D6,Keys.V);
            commandButton6.Tag = new KeyTag(0, Keys.D6, Keys.Space, Keys.Y, Keys.D5, Keys.D7,Keys.B);
            commandButton7.Tag = new KeyTag(0, Keys.D7, Keys.Space, Keys.U, Keys.D6, Keys.D8,Keys.N);
            commandButton8.Tag = new KeyTag(0, Keys.D8, Keys.Space, Keys.I, Keys.D7, Keys.D9,Keys.M);
            commandButton9.Tag = new KeyTag(0, Keys.D9, Keys.Space, Keys.O, Keys.D8, Keys.D0,Keys.Separator);
            commandButton0.Tag = new KeyTag(0, Keys.D0, Keys.Space, Keys.P, Keys.D9, Keys.Subtract,Keys.Separator);
            // Down from minus also lands on P, because row 1 has one key fewer than row 0. Right
            // wraps back to 1.
            commandButtonSubtract.Tag = new KeyTag(0, Keys.Subtract, Keys.Space, Keys.P, Keys.D0, Keys.D1,Keys.Separator);

			// Row 1, Q to P: Up goes to the digit above, Down to the row 2 key below, and Left and
			// Right wrap within the row.
			commandButtonQ.Tag = new KeyTag (1, Keys.Q, Keys.D1, Keys.A,Keys.P,Keys.W);
			commandButtonW.Tag = new KeyTag (1, Keys.W, Keys.D2, Keys.S,Keys.Q,Keys.E);
			commandButtonE.Tag = new KeyTag (1, Keys.E, Keys.D3, Keys.D,Keys.W,Keys.R);
			commandButtonR.Tag = new KeyTag (1, Keys.R, Keys.D4, Keys.F,Keys.E,Keys.T);
			commandButtonT.Tag = new KeyTag (1, Keys.T, Keys.D5, Keys.G,Keys.R,Keys.Y);
			commandButtonY.Tag = new KeyTag (1, Keys.Y, Keys.D6, Keys.H,Keys.T,Keys.U);
			commandButtonU.Tag = new KeyTag (1, Keys.U, Keys.D7, Keys.J,Keys.Y,Keys.I);
			commandButtonI.Tag = new KeyTag (1, Keys.I, Keys.D8, Keys.K,Keys.U,Keys.O);
			commandButtonO.Tag = new KeyTag (1, Keys.O, Keys.D9, Keys.L,Keys.I,Keys.P);
			// P has no row 2 key under it, so Down goes to L, the last key of row 2.
			commandButtonP.Tag = new KeyTag (1, Keys.P, Keys.D0, Keys.L,Keys.O,Keys.Q);
			
			// Row 2, A to L. Its Left and Right wrap the same way, from A to L and from L to A.
			commandButtonA.Tag = new KeyTag (2, Keys.A, Keys.Q, Keys.Z,Keys.L,Keys.S);
			commandButtonS.Tag = new KeyTag (2, Keys.S, Keys.W, Keys.X,Keys.A,Keys.D);
			commandButtonD.Tag = new KeyTag (2, Keys.D, Keys.E, Keys.C,Keys.S,Keys.F);
			commandButtonF.Tag = new KeyTag (2, Keys.F, Keys.R, Keys.V,Keys.D,Keys.G);
			commandButtonG.Tag = new KeyTag (2, Keys.G, Keys.T, Keys.B,Keys.F,Keys.H);
			commandButtonH.Tag = new KeyTag (2, Keys.H, Keys.Y, Keys.N,Keys.G,Keys.J);
			commandButtonJ.Tag = new KeyTag (2, Keys.J, Keys.U, Keys.M,Keys.H,Keys.K);
			// K and L have no letter beneath them in row 3, so Down goes to the underscore key at
			// the end of that row.
			commandButtonK.Tag = new KeyTag (2, Keys.K, Keys.I, Keys.Separator,Keys.J,Keys.L);
			commandButtonL.Tag = new KeyTag (2, Keys.L, Keys.O, Keys.Separator,Keys.K,Keys.A);

			// Row 3, Z to underscore: Down goes to the space bar, and Other is the digit above the
			// same column, which the space bar uses when Down is pressed after arriving from here.
			commandButtonZ.Tag = new KeyTag (3, Keys.Z, Keys.A, Keys.Space,Keys.Separator,Keys.X,Keys.D1);
			commandButtonX.Tag = new KeyTag (3, Keys.X, Keys.S, Keys.Space,Keys.Z,Keys.C,Keys.D3);
			commandButtonC.Tag = new KeyTag (3, Keys.C, Keys.D, Keys.Space,Keys.X,Keys.V,Keys.D4);
			commandButtonV.Tag = new KeyTag (3, Keys.V, Keys.F, Keys.Space,Keys.C,Keys.B,Keys.D5);
			commandButtonB.Tag = new KeyTag (3, Keys.B, Keys.G, Keys.Space,Keys.V,Keys.N,Keys.D6);
			commandButtonN.Tag = new KeyTag (3, Keys.N, Keys.H, Keys.Space,Keys.B,Keys.M,Keys.D7);
			commandButtonM.Tag = new KeyTag (3, Keys.M, Keys.J, Keys.Space,Keys.N,Keys.Separator,Keys.D8);
            // The underscore button is keyed as Separator, which SubmitKey turns into '_'. The
            // shifted minus key is mapped to Separator in OnKeyDown so it also lands here.
            commandButtonUnderscore.Tag = new KeyTag(3, Keys.Separator, Keys.K, Keys.Space, Keys.M, Keys.Z, Keys.D9);

            // Space bar: Left and Right point to itself, so sideways arrows keep focus. Up and
            // Down never read these fields, because OnKeyDown handles them through lastKeyTag.
            commandButtonSpace.Tag = new KeyTag(4, Keys.Space,Keys.Z, Keys.D1, Keys.Space, Keys.Space);

			// Command buttons point every direction at their own F key. They are not in keyMap, so
			// they never become buttonWithFocus; only Key is used, by OnButtonClick.
			button1.Tag = new KeyTag (5, Keys.F1, Keys.F1, Keys.F1, Keys.F1, Keys.F1);
			button2.Tag = new KeyTag (5, Keys.F2, Keys.F2, Keys.F2, Keys.F2, Keys.F2);
			button3.Tag = new KeyTag (5, Keys.F3, Keys.F3, Keys.F3, Keys.F3, Keys.F3);
			button4.Tag = new KeyTag (5, Keys.F4, Keys.F4, Keys.F4, Keys.F4, Keys.F4);
			
			// One entry per typeable key. The F keys are left out, so SetFocus can only ever
			// highlight keyboard buttons.
			keyMap.Add (Keys.D1, commandButton1);
			keyMap.Add (Keys.D2, commandButton2);
			keyMap.Add (Keys.D3, commandButton3);
			keyMap.Add (Keys.D4, commandButton4);
			keyMap.Add (Keys.D5, commandButton5);
			keyMap.Add (Keys.D6, commandButton6);
			keyMap.Add (Keys.D7, commandButton7);
			keyMap.Add (Keys.D8, commandButton8);
			keyMap.Add (Keys.D9, commandButton9);
            keyMap.Add(Keys.D0, commandButton0);
            keyMap.Add(Keys.Subtract, commandButtonSubtract);
            
			keyMap.Add (Keys.Q, commandButtonQ);
			keyMap.Add (Keys.W, commandButtonW);
			keyMap.Add (Keys.E, commandButtonE);
			keyMap.Add (Keys.R, commandButtonR);
			keyMap.Add (Keys.T, commandButtonT);
			keyMap.Add (Keys.Y, commandButtonY);
			keyMap.Add (Keys.U, commandButtonU);
			keyMap.Add (Keys.I, commandButtonI);
			keyMap.Add (Keys.O, commandButtonO);
			keyMap.Add (Keys.P, commandButtonP);
			
			keyMap.Add (Keys.A, commandButtonA);
			keyMap.Add (Keys.S, commandButtonS);
			keyMap.Add (Keys.D, commandButtonD);
			keyMap.Add (Keys.F, commandButtonF);
			keyMap.Add (Keys.G, commandButtonG);
			keyMap.Add (Keys.H, commandButtonH);
			keyMap.Add (Keys.J, commandButtonJ);
			keyMap.Add (Keys.K, commandButtonK);
			keyMap.Add (Keys.L, commandButtonL);
			
			keyMap.Add (Keys.Z, commandButtonZ);
			keyMap.Add (Keys.X, commandButtonX);
			keyMap.Add (Keys.C, commandButtonC);
			keyMap.Add (Keys.V, commandButtonV);
			keyMap.Add (Keys.B, commandButtonB);
			keyMap.Add (Keys.N, commandButtonN);
			keyMap.Add (Keys.M, commandButtonM);
            keyMap.Add(Keys.Separator, commandButtonUnderscore);
            // The space bar entry lets SetFocus reach it from the Up of row 0 and the Down of row
            // 3, and lets typing a space move the highlight there.
            keyMap.Add(Keys.Space, commandButtonSpace);

		}
		
		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a key with no entry, so key must
		/// be one of the 39 keys BuildKeyMap adds. The null test only skips an entry whose value is
		/// null.
		/// </summary>
		private void SetFocus (Keys key)
		{
			if (keyMap[key] != null) {
				buttonWithFocus = keyMap[key];
				buttonWithFocus.Focus ();
				// Buttons are 28 pixels wide and tall on a 27 and 25 pixel pitch, so neighbours
				// overlap by one pixel. BringToFront puts the focused button above both
				// neighbours.
				buttonWithFocus.BringToFront();
			}
		}
		
		/// <summary>
		/// Appends the character for keyCode through Text and returns true only when something was
		/// appended. The caller uses that result to decide whether to move the highlight.
		/// </summary>
		private bool SubmitKey (Keys keyCode, bool shift)
		{
			bool success = false;
			char c;

			// The limit is tested before the key is classified, so at a full field any key that
			// reaches here shows the warning and returns false, even one that would append
			// nothing. Example: with MaxSize 8 and eight characters typed, pressing a letter is
			// refused.
			if (maxSize > 0 && Text.Length >= maxSize) {
				WarningDialog.Show(string.Format(tr("Maximium size of field is {0} characters"),maxSize),tr("Error"),WarningDialogButtons.OK,WarningDialogIcon.Error,Localisation.Instance.strings);
				return false;
			}
			switch (keyCode) {
			case Keys.Space:
				Text += ' ';
				success = true;
				break;
			// Subtract comes from the on-screen minus button and from the plain minus key remapped
			// in OnKeyDown. OemMinus also appends '-' if it arrives here unmapped.
			case Keys.Subtract:
			case Keys.OemMinus:
				Text +='-' ;
				success = true;
				break;
			case Keys.Separator:
				Text +='_';
				success = true;
				break;
			case Keys.Decimal:
 				if (underscoreIsDot) {
					text += '.';
					success = true;
				}
				break;
			default:
				// Keys.A to Keys.Z have the values 65 to 90, the same as the ASCII capitals, so a
				// cast gives 'A' to 'Z'. Adding 32 gives the lowercase letter.
				if (keyCode >= Keys.A && keyCode <= Keys.Z) {
					c = (char)keyCode;
					// Shift reverses the Caps Lock state: lowercase when both are off or both are
					// on. Example: Keys.Q is 81 ('Q'); with Caps Lock off and no Shift it becomes
					// 113, 'q'.
					if ((!capsLock && !shift) || (capsLock && shift != false)) {
						c = (char)(c + 32);
					}
					Text += c;
					success = true;
				} else if (keyCode >= Keys.D0 && keyCode <= Keys.D9) {
					c = (char)keyCode;
					Text += c;
					success = true;
				}
				break;
			}
			// False for keys this method does not handle, such as Tab or Escape, so OnKeyDown
			// leaves the highlight where it is.
			return success;
		}
		
		/// <summary>
		/// Relabels only the 26 letter buttons to match capsLock. Digits, minus, underscore and
		/// space keep the captions set in InitializeComponent.
		/// </summary>
		private void SetKeyCaptions ()
		{
			if (capsLock) {
				commandButtonQ.Text = "Q";
				commandButtonW.Text = "W";
				commandButtonE.Text = "E";
				commandButtonR.Text = "R";
				commandButtonT.Text = "T";
				commandButtonY.Text = "Y";
				commandButtonU.Text = "U";
				commandButtonI.Text = "I";
				commandButtonO.Text = "O";
				commandButtonP.Text = "P";
				commandButtonA.Text = "A";
				commandButtonS.Text = "S";
				commandButtonD.Text = "D";
				commandButtonF.Text = "F";
				commandButtonG.Text = "G";
				commandButtonH.Text = "H";
				commandButtonJ.Text = "J";
				commandButtonK.Text = "K";
				commandButtonL.Text = "L";
				commandButtonZ.Text = "Z";
				commandButtonX.Text = "X";
				commandButtonC.Text = "C";
				commandButtonV.Text = "V";
				commandButtonB.Text = "B";
				commandButtonN.Text = "N";
				commandButtonM.Text = "M";
			} else {
				commandButtonQ.Text = "q";
				commandButtonW.Text = "w";
				commandButtonE.Text = "e";
				commandButtonR.Text = "r";
				commandButtonT.Text = "t";
				commandButtonY.Text = "y";
				commandButtonU.Text = "u";
				commandButtonI.Text = "i";
				commandButtonO.Text = "o";
				commandButtonP.Text = "p";
				commandButtonA.Text = "a";
				commandButtonS.Text = "s";
				commandButtonD.Text = "d";
				commandButtonF.Text = "f";
				commandButtonG.Text = "g";
				commandButtonH.Text = "h";
				commandButtonJ.Text = "j";
				commandButtonK.Text = "k";
				commandButtonL.Text = "l";
				commandButtonZ.Text = "z";
				commandButtonX.Text = "x";
				commandButtonC.Text = "c";
				commandButtonV.Text = "v";
				commandButtonB.Text = "b";
				commandButtonN.Text = "n";
				commandButtonM.Text = "m";
			}
			// Refresh redraws each button at once, so the new case shows straight away after a
			// toggle from a key press.
			commandButtonQ.Refresh ();
			commandButtonW.Refresh ();
			commandButtonE.Refresh ();
			commandButtonR.Refresh ();
			commandButtonT.Refresh ();
			commandButtonY.Refresh ();
			commandButtonU.Refresh ();
			commandButtonI.Refresh ();
			commandButtonO.Refresh ();
			commandButtonP.Refresh ();
			commandButtonA.Refresh ();
			commandButtonS.Refresh ();
			commandButtonD.Refresh ();
			commandButtonF.Refresh ();
			commandButtonG.Refresh ();
			commandButtonH.Refresh ();
			commandButtonJ.Refresh ();
			commandButtonK.Refresh ();
			commandButtonL.Refresh ();
			commandButtonZ.Refresh ();
			commandButtonX.Refresh ();
			commandButtonC.Refresh ();
			commandButtonV.Refresh ();
			commandButtonB.Refresh ();
			commandButtonN.Refresh ();
			commandButtonM.Refresh ();
		}

		/// <summary>
		/// Looks up a translated string by its English key in the shared Localisation instance,
		/// which backs the button captions and warning messages.
		/// </summary>
		private string tr(string key)
		{
			return Localisation.Instance[key];
		}

		/// <summary>
		/// When disposing is true, releases the designer components container if one exists, then
		/// lets the base form dispose its child controls.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Creates and lays out the 43 buttons, three panels and two labels, and wires every
		/// button's Click to OnButtonClick and the form's KeyDown to OnKeyDown. The captions set
		/// here are defaults: Translate replaces the command captions, SetKeyCaptions the letter
		/// captions, and the Text setter the readout.
		/// </summary>
		private void InitializeComponent ()
		{
			this.mainPanel = new System.Windows.Forms.Panel ();
			this.captionLabel = new System.Windows.Forms.Label ();
			this.commandButtonSpace = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonUnderscore = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonM = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonN = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonB = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonV = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonC = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonX = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonZ = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonL = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonK = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonJ = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonH = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonG = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonF = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonD = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonS = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonA = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonP = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonO = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonI = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonU = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonY = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonT = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonR = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonE = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonW = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonQ = new Garribex.MilliKControls.CommandButton ();
			this.readoutPanel = new System.Windows.Forms.Panel ();
			this.readoutLabel = new System.Windows.Forms.Label ();
			this.commandButton0 = new Garribex.MilliKControls.CommandButton ();
			this.commandButtonSubtract = new Garribex.MilliKControls.CommandButton ();
			this.commandButton9 = new Garribex.MilliKControls.CommandButton ();
			this.commandButton8 = new Garribex.MilliKControls.CommandButton ();
			this.commandButton7 = new Garribex.MilliKControls.CommandButton ();
			this.commandButton6 = new Garribex.MilliKControls.CommandButton ();
			this.commandButton5 = new Garribex.MilliKControls.CommandButton ();
			this.commandButton4 = new Garribex.MilliKControls.CommandButton ();
			this.commandButton3 = new Garribex.MilliKControls.CommandButton ();
			this.commandButton2 = new Garribex.MilliKControls.CommandButton ();
			this.commandButton1 = new Garribex.MilliKControls.CommandButton ();
			this.button4 = new Garribex.MilliKControls.CommandButton ();
			this.button3 = new Garribex.MilliKControls.CommandButton ();
			this.button2 = new Garribex.MilliKControls.CommandButton ();
			this.navigationPanel = new System.Windows.Forms.Panel ();
			this.button1 = new Garribex.MilliKControls.CommandButton ();
			// Layout is suspended while positions and sizes are set, so the panels are laid out
			// once when ResumeLayout runs at the end.
			this.mainPanel.SuspendLayout ();
			this.readoutPanel.SuspendLayout ();
			this.navigationPanel.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// mainPanel
			// 
			this.mainPanel.BackColor = System.Drawing.SystemColors.Window;
			// All keyboard buttons, the caption label and the readout panel live in mainPanel.
			// Only the four command buttons sit in navigationPanel.
			this.mainPanel.Controls.Add (this.captionLabel);
			this.mainPanel.Controls.Add (this.commandButtonSpace);
			this.mainPanel.Controls.Add (this.commandButtonUnderscore);
			this.mainPanel.Controls.Add (this.commandButtonM);
			this.mainPanel.Controls.Add (this.commandButtonN);
			this.mainPanel.Controls.Add (this.commandButtonB);
			this.mainPanel.Controls.Add (this.commandButtonV);
			this.mainPanel.Controls.Add (this.commandButtonC);
			this.mainPanel.Controls.Add (this.commandButtonX);
			this.mainPanel.Controls.Add (this.commandButtonZ);
			this.mainPanel.Controls.Add (this.commandButtonL);
			this.mainPanel.Controls.Add (this.commandButtonK);
			this.mainPanel.Controls.Add (this.commandButtonJ);
			this.mainPanel.Controls.Add (this.commandButtonH);
			this.mainPanel.Controls.Add (this.commandButtonG);
			this.mainPanel.Controls.Add (this.commandButtonF);
			this.mainPanel.Controls.Add (this.commandButtonD);
			this.mainPanel.Controls.Add (this.commandButtonS);
			this.mainPanel.Controls.Add (this.commandButtonA);
			this.mainPanel.Controls.Add (this.commandButtonP);
			this.mainPanel.Controls.Add (this.commandButtonO);
			this.mainPanel.Controls.Add (this.commandButtonI);
			this.mainPanel.Controls.Add (this.commandButtonU);
			this.mainPanel.Controls.Add (this.commandButtonY);
			this.mainPanel.Controls.Add (this.commandButtonT);
			this.mainPanel.Controls.Add (this.commandButtonR);
			this.mainPanel.Controls.Add (this.commandButtonE);
			this.mainPanel.Controls.Add (this.commandButtonW);
			this.mainPanel.Controls.Add (this.commandButtonQ);
			this.mainPanel.Controls.Add (this.readoutPanel);
			this.mainPanel.Controls.Add (this.commandButton0);
			this.mainPanel.Controls.Add (this.commandButtonSubtract);
			this.mainPanel.Controls.Add (this.commandButton9);
			this.mainPanel.Controls.Add (this.commandButton8);
			this.mainPanel.Controls.Add (this.commandButton7);
			this.mainPanel.Controls.Add (this.commandButton6);
			this.mainPanel.Controls.Add (this.commandButton5);
			this.mainPanel.Controls.Add (this.commandButton4);
			this.mainPanel.Controls.Add (this.commandButton3);
			this.mainPanel.Controls.Add (this.commandButton2);
			this.mainPanel.Controls.Add (this.commandButton1);
			// Fill docking takes the 320 by 193 area left above the 22 pixel navigationPanel
			// docked at the bottom of the 215 pixel client area.
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Location = new System.Drawing.Point (0, 0);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Size = new System.Drawing.Size (320, 193);
			// 
			// captionLabel
			// 
			this.captionLabel.ForeColor = System.Drawing.Color.Blue;
			// The caption label sits on a 297 pixel line above the readout panel, which starts 20
			// pixels lower.
			this.captionLabel.Location = new System.Drawing.Point (11, 4);
			this.captionLabel.Name = "captionLabel";
			this.captionLabel.Size = new System.Drawing.Size (297, 19);
			// 
			// commandButtonSpace
			// 
			this.commandButtonSpace.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonSpace.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonSpace.ForeColor = System.Drawing.Color.White;
			this.commandButtonSpace.LineThickness = 1;
			// The space bar spans 187 pixels below row 3, from x 64 to 251, on the same 25 pixel
			// vertical pitch as the rows above.
			this.commandButtonSpace.Location = new System.Drawing.Point (64, 158);
			this.commandButtonSpace.Name = "commandButtonSpace";
			this.commandButtonSpace.ReverseOnFocus = true;
			this.commandButtonSpace.Size = new System.Drawing.Size (187, 26);
			this.commandButtonSpace.TabIndex = 41;
			this.commandButtonSpace.Text = "space";
			// Every keyboard button uses this same handler, which finds its action through the
			// button's Tag rather than through which button was clicked.
			this.commandButtonSpace.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonUnderscore
			// 
			this.commandButtonUnderscore.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonUnderscore.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonUnderscore.ForeColor = System.Drawing.Color.White;
			this.commandButtonUnderscore.LineThickness = 1;
			// Underscore ends row 3 at x 235. Row 3 starts at 46, with each key 27 pixels to the
			// right of the last.
			this.commandButtonUnderscore.Location = new System.Drawing.Point (235, 133);
			this.commandButtonUnderscore.Name = "commandButtonUnderscore";
			this.commandButtonUnderscore.ReverseOnFocus = true;
			this.commandButtonUnderscore.Size = new System.Drawing.Size (28, 26);
			this.commandButtonUnderscore.TabIndex = 40;
			this.commandButtonUnderscore.Text = "_";
			this.commandButtonUnderscore.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonM
			// 
			this.commandButtonM.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonM.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonM.ForeColor = System.Drawing.Color.White;
			this.commandButtonM.LineThickness = 1;
			this.commandButtonM.Location = new System.Drawing.Point (208, 133);
			this.commandButtonM.Name = "commandButtonM";
			this.commandButtonM.ReverseOnFocus = true;
			this.commandButtonM.Size = new System.Drawing.Size (28, 26);
			this.commandButtonM.TabIndex = 39;
			this.commandButtonM.Text = "m";
			this.commandButtonM.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonN
			// 
			this.commandButtonN.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonN.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonN.ForeColor = System.Drawing.Color.White;
			this.commandButtonN.LineThickness = 1;
			this.commandButtonN.Location = new System.Drawing.Point (181, 133);
			this.commandButtonN.Name = "commandButtonN";
			this.commandButtonN.ReverseOnFocus = true;
			this.commandButtonN.Size = new System.Drawing.Size (28, 26);
			this.commandButtonN.TabIndex = 38;
			this.commandButtonN.Text = "n";
			this.commandButtonN.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonB
			// 
			this.commandButtonB.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonB.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonB.ForeColor = System.Drawing.Color.White;
			this.commandButtonB.LineThickness = 1;
			this.commandButtonB.Location = new System.Drawing.Point (154, 133);
			this.commandButtonB.Name = "commandButtonB";
			this.commandButtonB.ReverseOnFocus = true;
			this.commandButtonB.Size = new System.Drawing.Size (28, 26);
			this.commandButtonB.TabIndex = 37;
			this.commandButtonB.Text = "b";
			this.commandButtonB.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonV
			// 
			this.commandButtonV.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonV.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonV.ForeColor = System.Drawing.Color.White;
			this.commandButtonV.LineThickness = 1;
			this.commandButtonV.Location = new System.Drawing.Point (127, 133);
			this.commandButtonV.Name = "commandButtonV";
			this.commandButtonV.ReverseOnFocus = true;
			this.commandButtonV.Size = new System.Drawing.Size (28, 26);
			this.commandButtonV.TabIndex = 36;
			this.commandButtonV.Text = "v";
			this.commandButtonV.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonC
			// 
			this.commandButtonC.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonC.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonC.ForeColor = System.Drawing.Color.White;
			this.commandButtonC.LineThickness = 1;
			this.commandButtonC.Location = new System.Drawing.Point (100, 133);
			this.commandButtonC.Name = "commandButtonC";
			this.commandButtonC.ReverseOnFocus = true;
			this.commandButtonC.Size = new System.Drawing.Size (28, 26);
			this.commandButtonC.TabIndex = 35;
			this.commandButtonC.Text = "c";
			this.commandButtonC.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonX
			// 
			this.commandButtonX.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonX.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonX.ForeColor = System.Drawing.Color.White;
			this.commandButtonX.LineThickness = 1;
			this.commandButtonX.Location = new System.Drawing.Point (73, 133);
			this.commandButtonX.Name = "commandButtonX";
			this.commandButtonX.ReverseOnFocus = true;
			this.commandButtonX.Size = new System.Drawing.Size (28, 26);
			this.commandButtonX.TabIndex = 34;
			this.commandButtonX.Text = "x";
			this.commandButtonX.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonZ
			// 
			this.commandButtonZ.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonZ.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonZ.ForeColor = System.Drawing.Color.White;
			this.commandButtonZ.LineThickness = 1;
			// Z opens row 3 at x 46, twelve pixels right of A, which is in turn twelve right of Q.
			// That stagger offsets each row from the one above.
			this.commandButtonZ.Location = new System.Drawing.Point (46, 133);
			this.commandButtonZ.Name = "commandButtonZ";
			this.commandButtonZ.ReverseOnFocus = true;
			this.commandButtonZ.Size = new System.Drawing.Size (28, 26);
			this.commandButtonZ.TabIndex = 33;
			this.commandButtonZ.Text = "z";
			this.commandButtonZ.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonL
			// 
			this.commandButtonL.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonL.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonL.ForeColor = System.Drawing.Color.White;
			this.commandButtonL.LineThickness = 1;
			// L ends row 2 at x 250; A starts it at 34, giving nine keys on the 27 pixel pitch.
			this.commandButtonL.Location = new System.Drawing.Point (250, 108);
			this.commandButtonL.Name = "commandButtonL";
			this.commandButtonL.ReverseOnFocus = true;
			this.commandButtonL.Size = new System.Drawing.Size (28, 26);
			this.commandButtonL.TabIndex = 32;
			this.commandButtonL.Text = "l";
			this.commandButtonL.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonK
			// 
			this.commandButtonK.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonK.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonK.ForeColor = System.Drawing.Color.White;
			this.commandButtonK.LineThickness = 1;
			this.commandButtonK.Location = new System.Drawing.Point (223, 108);
			this.commandButtonK.Name = "commandButtonK";
			this.commandButtonK.ReverseOnFocus = true;
			this.commandButtonK.Size = new System.Drawing.Size (28, 26);
			this.commandButtonK.TabIndex = 31;
			this.commandButtonK.Text = "k";
			this.commandButtonK.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonJ
			// 
			this.commandButtonJ.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonJ.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonJ.ForeColor = System.Drawing.Color.White;
			this.commandButtonJ.LineThickness = 1;
			this.commandButtonJ.Location = new System.Drawing.Point (196, 108);
			this.commandButtonJ.Name = "commandButtonJ";
			this.commandButtonJ.ReverseOnFocus = true;
			this.commandButtonJ.Size = new System.Drawing.Size (28, 26);
			this.commandButtonJ.TabIndex = 30;
			this.commandButtonJ.Text = "j";
			this.commandButtonJ.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonH
			// 
			this.commandButtonH.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonH.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonH.ForeColor = System.Drawing.Color.White;
			this.commandButtonH.LineThickness = 1;
			this.commandButtonH.Location = new System.Drawing.Point (169, 108);
			this.commandButtonH.Name = "commandButtonH";
			this.commandButtonH.ReverseOnFocus = true;
			this.commandButtonH.Size = new System.Drawing.Size (28, 26);
			this.commandButtonH.TabIndex = 29;
			this.commandButtonH.Text = "h";
			this.commandButtonH.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonG
			// 
			this.commandButtonG.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonG.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonG.ForeColor = System.Drawing.Color.White;
			this.commandButtonG.LineThickness = 1;
			this.commandButtonG.Location = new System.Drawing.Point (142, 108);
			this.commandButtonG.Name = "commandButtonG";
			this.commandButtonG.ReverseOnFocus = true;
			this.commandButtonG.Size = new System.Drawing.Size (28, 26);
			this.commandButtonG.TabIndex = 28;
			this.commandButtonG.Text = "g";
			this.commandButtonG.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonF
			// 
			this.commandButtonF.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonF.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonF.ForeColor = System.Drawing.Color.White;
			this.commandButtonF.LineThickness = 1;
			this.commandButtonF.Location = new System.Drawing.Point (115, 108);
			this.commandButtonF.Name = "commandButtonF";
			this.commandButtonF.ReverseOnFocus = true;
			this.commandButtonF.Size = new System.Drawing.Size (28, 26);
			this.commandButtonF.TabIndex = 27;
			this.commandButtonF.Text = "f";
			this.commandButtonF.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonD
			// 
			this.commandButtonD.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonD.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonD.ForeColor = System.Drawing.Color.White;
			this.commandButtonD.LineThickness = 1;
			this.commandButtonD.Location = new System.Drawing.Point (88, 108);
			this.commandButtonD.Name = "commandButtonD";
			this.commandButtonD.ReverseOnFocus = true;
			this.commandButtonD.Size = new System.Drawing.Size (28, 26);
			this.commandButtonD.TabIndex = 26;
			this.commandButtonD.Text = "d";
			this.commandButtonD.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonS
			// 
			this.commandButtonS.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonS.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonS.ForeColor = System.Drawing.Color.White;
			this.commandButtonS.LineThickness = 1;
			this.commandButtonS.Location = new System.Drawing.Point (61, 108);
			this.commandButtonS.Name = "commandButtonS";
			this.commandButtonS.ReverseOnFocus = true;
			this.commandButtonS.Size = new System.Drawing.Size (28, 26);
			this.commandButtonS.TabIndex = 25;
			this.commandButtonS.Text = "s";
			this.commandButtonS.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonA
			// 
			this.commandButtonA.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonA.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonA.ForeColor = System.Drawing.Color.White;
			this.commandButtonA.LineThickness = 1;
			this.commandButtonA.Location = new System.Drawing.Point (34, 108);
			this.commandButtonA.Name = "commandButtonA";
			this.commandButtonA.ReverseOnFocus = true;
			this.commandButtonA.Size = new System.Drawing.Size (28, 26);
			this.commandButtonA.TabIndex = 24;
			this.commandButtonA.Text = "a";
			this.commandButtonA.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonP
			// 
			this.commandButtonP.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonP.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonP.ForeColor = System.Drawing.Color.White;
			this.commandButtonP.LineThickness = 1;
			// P ends row 1 at x 265, ten keys on from Q at 22.
			this.commandButtonP.Location = new System.Drawing.Point (265, 83);
			this.commandButtonP.Name = "commandButtonP";
			this.commandButtonP.ReverseOnFocus = true;
			this.commandButtonP.Size = new System.Drawing.Size (28, 26);
			this.commandButtonP.TabIndex = 23;
			this.commandButtonP.Text = "p";
			this.commandButtonP.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonO
			// 
			this.commandButtonO.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonO.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonO.ForeColor = System.Drawing.Color.White;
			this.commandButtonO.LineThickness = 1;
			this.commandButtonO.Location = new System.Drawing.Point (238, 83);
			this.commandButtonO.Name = "commandButtonO";
			this.commandButtonO.ReverseOnFocus = true;
			this.commandButtonO.Size = new System.Drawing.Size (28, 26);
			this.commandButtonO.TabIndex = 21;
			this.commandButtonO.Text = "o";
			this.commandButtonO.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonI
			// 
			this.commandButtonI.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonI.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonI.ForeColor = System.Drawing.Color.White;
			this.commandButtonI.LineThickness = 1;
			this.commandButtonI.Location = new System.Drawing.Point (211, 83);
			this.commandButtonI.Name = "commandButtonI";
			this.commandButtonI.ReverseOnFocus = true;
			this.commandButtonI.Size = new System.Drawing.Size (28, 26);
			this.commandButtonI.TabIndex = 20;
			this.commandButtonI.Text = "i";
			this.commandButtonI.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonU
			// 
			this.commandButtonU.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonU.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonU.ForeColor = System.Drawing.Color.White;
			this.commandButtonU.LineThickness = 1;
			this.commandButtonU.Location = new System.Drawing.Point (184, 83);
			this.commandButtonU.Name = "commandButtonU";
			this.commandButtonU.ReverseOnFocus = true;
			this.commandButtonU.Size = new System.Drawing.Size (28, 26);
			this.commandButtonU.TabIndex = 19;
			this.commandButtonU.Text = "u";
			this.commandButtonU.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonY
			// 
			this.commandButtonY.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonY.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonY.ForeColor = System.Drawing.Color.White;
			this.commandButtonY.LineThickness = 1;
			this.commandButtonY.Location = new System.Drawing.Point (157, 83);
			this.commandButtonY.Name = "commandButtonY";
			this.commandButtonY.ReverseOnFocus = true;
			this.commandButtonY.Size = new System.Drawing.Size (28, 26);
			this.commandButtonY.TabIndex = 18;
			this.commandButtonY.Text = "y";
			this.commandButtonY.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonT
			// 
			this.commandButtonT.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonT.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonT.ForeColor = System.Drawing.Color.White;
			this.commandButtonT.LineThickness = 1;
			this.commandButtonT.Location = new System.Drawing.Point (130, 83);
			this.commandButtonT.Name = "commandButtonT";
			this.commandButtonT.ReverseOnFocus = true;
			this.commandButtonT.Size = new System.Drawing.Size (28, 26);
			this.commandButtonT.TabIndex = 17;
			this.commandButtonT.Text = "t";
			this.commandButtonT.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonR
			// 
			this.commandButtonR.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonR.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonR.ForeColor = System.Drawing.Color.White;
			this.commandButtonR.LineThickness = 1;
			this.commandButtonR.Location = new System.Drawing.Point (103, 83);
			this.commandButtonR.Name = "commandButtonR";
			this.commandButtonR.ReverseOnFocus = true;
			this.commandButtonR.Size = new System.Drawing.Size (28, 26);
			this.commandButtonR.TabIndex = 16;
			this.commandButtonR.Text = "r";
			this.commandButtonR.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonE
			// 
			this.commandButtonE.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonE.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonE.ForeColor = System.Drawing.Color.White;
			this.commandButtonE.LineThickness = 1;
			this.commandButtonE.Location = new System.Drawing.Point (76, 83);
			this.commandButtonE.Name = "commandButtonE";
			this.commandButtonE.ReverseOnFocus = true;
			this.commandButtonE.Size = new System.Drawing.Size (28, 26);
			this.commandButtonE.TabIndex = 15;
			this.commandButtonE.Text = "e";
			this.commandButtonE.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonW
			// 
			this.commandButtonW.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonW.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonW.ForeColor = System.Drawing.Color.White;
			this.commandButtonW.LineThickness = 1;
			this.commandButtonW.Location = new System.Drawing.Point (49, 83);
			this.commandButtonW.Name = "commandButtonW";
			this.commandButtonW.ReverseOnFocus = true;
			this.commandButtonW.Size = new System.Drawing.Size (28, 26);
			this.commandButtonW.TabIndex = 14;
			this.commandButtonW.Text = "w";
			this.commandButtonW.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonQ
			// 
			this.commandButtonQ.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonQ.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonQ.ForeColor = System.Drawing.Color.White;
			this.commandButtonQ.LineThickness = 1;
			this.commandButtonQ.Location = new System.Drawing.Point (22, 83);
			this.commandButtonQ.Name = "commandButtonQ";
			this.commandButtonQ.ReverseOnFocus = true;
			this.commandButtonQ.Size = new System.Drawing.Size (28, 26);
			this.commandButtonQ.TabIndex = 13;
			this.commandButtonQ.Text = "q";
			this.commandButtonQ.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// readoutPanel
			// 
			this.readoutPanel.BackColor = System.Drawing.Color.Blue;
			this.readoutPanel.Controls.Add (this.readoutLabel);
			this.readoutPanel.Location = new System.Drawing.Point (10, 24);
			this.readoutPanel.Name = "readoutPanel";
			this.readoutPanel.Size = new System.Drawing.Size (298, 30);
			// 
			// readoutLabel
			// 
			this.readoutLabel.Font = new System.Drawing.Font ("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.readoutLabel.ForeColor = System.Drawing.Color.White;
			this.readoutLabel.Location = new System.Drawing.Point (3, 1);
			this.readoutLabel.Name = "readoutLabel";
			this.readoutLabel.Size = new System.Drawing.Size (288, 28);
			// A placeholder that is never seen, because every constructor assigns Text, which
			// overwrites the label.
			this.readoutLabel.Text = "Some Text";
			// 
			// commandButton0
			// 
			this.commandButton0.BackColor = System.Drawing.Color.DimGray;
			this.commandButton0.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton0.ForeColor = System.Drawing.Color.White;
			this.commandButton0.LineThickness = 1;
			// 0 and minus end row 0 at x 253 and 280, so the rightmost key finishes at 308,
			// matching the readout panel's right edge.
			this.commandButton0.Location = new System.Drawing.Point (253, 58);
			this.commandButton0.Name = "commandButton0";
			this.commandButton0.ReverseOnFocus = true;
			this.commandButton0.Size = new System.Drawing.Size (28, 26);
			this.commandButton0.TabIndex = 11;
			this.commandButton0.Text = "0";
			this.commandButton0.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButtonSubtract
			// 
			this.commandButtonSubtract.BackColor = System.Drawing.Color.DimGray;
			this.commandButtonSubtract.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButtonSubtract.ForeColor = System.Drawing.Color.White;
			this.commandButtonSubtract.LineThickness = 1;
			this.commandButtonSubtract.Location = new System.Drawing.Point (280, 58);
			this.commandButtonSubtract.Name = "commandButtonSubtract";
			this.commandButtonSubtract.ReverseOnFocus = true;
			this.commandButtonSubtract.Size = new System.Drawing.Size (28, 26);
			this.commandButtonSubtract.TabIndex = 10;
			this.commandButtonSubtract.Text = "-";
			this.commandButtonSubtract.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButton9
			// 
			this.commandButton9.BackColor = System.Drawing.Color.DimGray;
			this.commandButton9.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton9.ForeColor = System.Drawing.Color.White;
			this.commandButton9.LineThickness = 1;
			this.commandButton9.Location = new System.Drawing.Point (226, 58);
			this.commandButton9.Name = "commandButton9";
			this.commandButton9.ReverseOnFocus = true;
			this.commandButton9.Size = new System.Drawing.Size (28, 26);
			this.commandButton9.TabIndex = 9;
			this.commandButton9.Text = "9";
			this.commandButton9.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButton8
			// 
			this.commandButton8.BackColor = System.Drawing.Color.DimGray;
			this.commandButton8.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton8.ForeColor = System.Drawing.Color.White;
			this.commandButton8.LineThickness = 1;
			this.commandButton8.Location = new System.Drawing.Point (199, 58);
			this.commandButton8.Name = "commandButton8";
			this.commandButton8.ReverseOnFocus = true;
			this.commandButton8.Size = new System.Drawing.Size (28, 26);
			this.commandButton8.TabIndex = 8;
			this.commandButton8.Text = "8";
			this.commandButton8.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButton7
			// 
			this.commandButton7.BackColor = System.Drawing.Color.DimGray;
			this.commandButton7.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton7.ForeColor = System.Drawing.Color.White;
			this.commandButton7.LineThickness = 1;
			this.commandButton7.Location = new System.Drawing.Point (172, 58);
			this.commandButton7.Name = "commandButton7";
			this.commandButton7.ReverseOnFocus = true;
			this.commandButton7.Size = new System.Drawing.Size (28, 26);
			this.commandButton7.TabIndex = 7;
			this.commandButton7.Text = "7";
			this.commandButton7.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButton6
			// 
			this.commandButton6.BackColor = System.Drawing.Color.DimGray;
			this.commandButton6.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton6.ForeColor = System.Drawing.Color.White;
			this.commandButton6.LineThickness = 1;
			this.commandButton6.Location = new System.Drawing.Point (145, 58);
			this.commandButton6.Name = "commandButton6";
			this.commandButton6.ReverseOnFocus = true;
			this.commandButton6.Size = new System.Drawing.Size (28, 26);
			this.commandButton6.TabIndex = 6;
			this.commandButton6.Text = "6";
			this.commandButton6.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButton5
			// 
			this.commandButton5.BackColor = System.Drawing.Color.DimGray;
			this.commandButton5.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton5.ForeColor = System.Drawing.Color.White;
			this.commandButton5.LineThickness = 1;
			this.commandButton5.Location = new System.Drawing.Point (118, 58);
			this.commandButton5.Name = "commandButton5";
			this.commandButton5.ReverseOnFocus = true;
			this.commandButton5.Size = new System.Drawing.Size (28, 26);
			this.commandButton5.TabIndex = 5;
			this.commandButton5.Text = "5";
			this.commandButton5.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButton4
			// 
			this.commandButton4.BackColor = System.Drawing.Color.DimGray;
			this.commandButton4.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton4.ForeColor = System.Drawing.Color.White;
			this.commandButton4.LineThickness = 1;
			this.commandButton4.Location = new System.Drawing.Point (91, 58);
			this.commandButton4.Name = "commandButton4";
			this.commandButton4.ReverseOnFocus = true;
			this.commandButton4.Size = new System.Drawing.Size (28, 26);
			this.commandButton4.TabIndex = 4;
			this.commandButton4.Text = "4";
			this.commandButton4.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButton3
			// 
			this.commandButton3.BackColor = System.Drawing.Color.DimGray;
			this.commandButton3.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton3.ForeColor = System.Drawing.Color.White;
			this.commandButton3.LineThickness = 1;
			this.commandButton3.Location = new System.Drawing.Point (64, 58);
			this.commandButton3.Name = "commandButton3";
			this.commandButton3.ReverseOnFocus = true;
			this.commandButton3.Size = new System.Drawing.Size (28, 26);
			this.commandButton3.TabIndex = 3;
			this.commandButton3.Text = "3";
			this.commandButton3.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButton2
			// 
			this.commandButton2.BackColor = System.Drawing.Color.DimGray;
			this.commandButton2.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton2.ForeColor = System.Drawing.Color.White;
			this.commandButton2.LineThickness = 1;
			this.commandButton2.Location = new System.Drawing.Point (37, 58);
			this.commandButton2.Name = "commandButton2";
			this.commandButton2.ReverseOnFocus = true;
			this.commandButton2.Size = new System.Drawing.Size (28, 26);
			this.commandButton2.TabIndex = 2;
			this.commandButton2.Text = "2";
			this.commandButton2.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// commandButton1
			// 
			this.commandButton1.BackColor = System.Drawing.Color.DimGray;
			this.commandButton1.Font = new System.Drawing.Font ("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.commandButton1.ForeColor = System.Drawing.Color.White;
			this.commandButton1.LineThickness = 1;
			// 1 opens row 0 at x 10, directly under the left edge of the readout panel.
			this.commandButton1.Location = new System.Drawing.Point (10, 58);
			this.commandButton1.Name = "commandButton1";
			this.commandButton1.ReverseOnFocus = true;
			this.commandButton1.Size = new System.Drawing.Size (28, 26);
			this.commandButton1.TabIndex = 1;
			this.commandButton1.Text = "1";
			this.commandButton1.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// button4
			// 
			this.button4.BackColor = System.Drawing.Color.White;
			this.button4.Font = new System.Drawing.Font ("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.button4.ForeColor = System.Drawing.Color.Red;
			this.button4.LineThickness = 1;
			this.button4.Location = new System.Drawing.Point (241, 1);
			this.button4.Name = "button4";
			this.button4.ReverseOnFocus = true;
			this.button4.Size = new System.Drawing.Size (78, 20);
			this.button4.TabIndex = 16;
			// Tab navigation skips the command buttons. They are reached by click or by F1 to F4,
			// never by the arrow grid.
			this.button4.TabStop = false;
			this.button4.Text = "OK";
			// OK, like the other command buttons, is routed through OnButtonClick, so clicking it
			// takes the same OnOK path as pressing F4, including the minimum length check.
			this.button4.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// button3
			// 
			this.button3.BackColor = System.Drawing.Color.White;
			this.button3.Font = new System.Drawing.Font ("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.button3.ForeColor = System.Drawing.Color.Red;
			this.button3.LineThickness = 1;
			this.button3.Location = new System.Drawing.Point (161, 1);
			this.button3.Name = "button3";
			this.button3.ReverseOnFocus = true;
			this.button3.Size = new System.Drawing.Size (78, 20);
			this.button3.TabIndex = 15;
			this.button3.TabStop = false;
			this.button3.Text = "Backspace";
			this.button3.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// button2
			// 
			this.button2.BackColor = System.Drawing.Color.White;
			this.button2.Font = new System.Drawing.Font ("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.button2.ForeColor = System.Drawing.Color.Red;
			this.button2.LineThickness = 1;
			this.button2.Location = new System.Drawing.Point (81, 1);
			this.button2.Name = "button2";
			this.button2.ReverseOnFocus = true;
			this.button2.Size = new System.Drawing.Size (78, 20);
			this.button2.TabIndex = 14;
			this.button2.TabStop = false;
			this.button2.Text = "Caps Lock";
			this.button2.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// navigationPanel
			// 
			this.navigationPanel.BackColor = System.Drawing.SystemColors.Window;
			this.navigationPanel.Controls.Add (this.button4);
			this.navigationPanel.Controls.Add (this.button3);
			this.navigationPanel.Controls.Add (this.button2);
			this.navigationPanel.Controls.Add (this.button1);
			// Docked at the bottom, it keeps the command bar under the keyboard, with mainPanel
			// filling what remains above.
			this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.navigationPanel.Location = new System.Drawing.Point (0, 193);
			this.navigationPanel.Name = "navigationPanel";
			this.navigationPanel.Size = new System.Drawing.Size (320, 22);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.White;
			this.button1.Font = new System.Drawing.Font ("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.button1.ForeColor = System.Drawing.Color.Red;
			this.button1.LineThickness = 1;
			this.button1.Location = new System.Drawing.Point (1, 1);
			this.button1.Name = "button1";
			this.button1.ReverseOnFocus = true;
			this.button1.Size = new System.Drawing.Size (78, 20);
			this.button1.TabIndex = 13;
			this.button1.TabStop = false;
			this.button1.Text = "Cancel";
			this.button1.Click += new System.EventHandler (this.OnButtonClick);
			// 
			// TextEntryDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size (320, 215);
			// With no control box and no border the form has no title bar. It closes only through
			// OnOK or OnCancel.
			this.ControlBox = false;
			this.Controls.Add (this.mainPanel);
			this.Controls.Add (this.navigationPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			// KeyPreview delivers every key to the form's KeyDown before the focused button sees
			// it. That is how OnKeyDown drives navigation whichever button has focus.
			this.KeyPreview = true;
			this.Name = "TextEntryDialog";
			// This is the only keyboard entry point. OnButtonClick also calls OnKeyDown directly,
			// so clicks and key presses share one path.
			this.KeyDown += new System.Windows.Forms.KeyEventHandler (this.OnKeyDown);
			this.mainPanel.ResumeLayout (false);
			this.readoutPanel.ResumeLayout (false);
			this.navigationPanel.ResumeLayout (false);
			this.ResumeLayout (false);
		}
	}
}

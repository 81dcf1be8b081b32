/*
 * Builds a language picker from the Localisation singleton. The constructor lays out the designer
 * controls and then calls Translate, which fills the menu with capitalised language names and
 * places one flag image per row, skipping any language whose date is later than the device's build
 * date. The F1 key or the Cancel button closes the form unchanged. Enter, F4 or any other
 * navigation button calls ChangeLanguage before closing, and ChangeLanguage writes the chosen
 * language to a file only when it differs from the current one.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Garribex.MilliK.Forms
{
    public partial class SelectLanguageForm : Form
    {
        private System.Collections.Generic.List<Button> languageButtons = new System.Collections.Generic.List<Button>();
        private System.Collections.Generic.List<PictureBox> pictureBoxes = new System.Collections.Generic.List<PictureBox>();

        public SelectLanguageForm()
        {
            this.InitializeComponent();
            this.Translate();
        }

        /// <summary>
        /// Button captions are looked up through tr, so they follow the language that is active
        /// when the form opens.
        /// </summary>
        private void Translate()
        {
            this.button1.Text = this.tr("Cancel");
            this.button4.Text = this.tr("OK");

            var buildDate = this.GetCurrentBuildDate();

            // The flag loop below runs over LanguageCount rather than Names, so the menu and the
            // flags are filtered by the same date test but through separate loops.
            if (Localisation.Instance.Names != null &&
                Localisation.Instance.Names.Length > 0)
            {
                var index = 0;
                foreach (var name in Localisation.Instance.Names)
                {
                    // A language is shown only if its date is not greater than the build date.
                    // When the build date is 0, every language with a positive date is hidden.
                    if (Localisation.Instance.Dates[index] > buildDate)
                    {
                        index++;
                        continue;
                    }
                    else
                    {
                        this.commandMenu.Items.Add(char.ToUpper(name[0]) + name.Substring(1));
                        index++;
                    }
                }

                // SelectedItem is given the name capitalised as the items were added;
                // ChangeLanguage matches the selection against the capitalised names.
                var selectedName = Localisation.Instance.Names[Localisation.Instance.SelectedLanguage];
                this.commandMenu.SelectedItem = char.ToUpper(selectedName[0]) + selectedName.Substring(1);
            }

            // The handler is also attached to the menu, so F1, F4 and Enter still work while the
            // menu has keyboard focus.
            this.commandMenu.KeyDown += new KeyEventHandler(this.OnKeyDown);

            // The variable add counts the languages skipped so far, so the flags stack without
            // gaps. If language 1 is skipped, language 2 is drawn at y = 2 + 22 * 1 = 24, directly
            // under the first flag.
            var add = 0;
            // Add flag images
            for (var i = 0; i < Localisation.Instance.LanguageCount; i++)
            {
                if (Localisation.Instance.Dates[i] > buildDate)
                {
                    add++;
                    continue;
                }

                var picBox = new PictureBox
                {
                    SizeMode = PictureBoxSizeMode.StretchImage,
                    Image = this.GetImageFromFile(@"Flashdrive\Flags\" + Localisation.Instance.Flags[i]),
                    Size = new Size(20, 20),
                    Location = new Point(5, 2 + 22 * (i - add)),
                };
                this.Controls.Add(picBox);
                this.pictureBoxes.Add(picBox);
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                {
                    // Cancel language selection
                    Close();
                } break;

                case Keys.Enter:
                case Keys.F4:
                {
                    // Ok button pressed
                    ChangeLanguage();
                    Close();
                } break;
            }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            // Only the button tagged F1 cancels. Every other button, including the two that have
            // no text, confirms the selection.
            if (sender is Control && Keys.F1.Equals(((Control)sender).Tag))
            {
                this.Close();
                return;
            }

            this.ChangeLanguage();
            this.Close();
        }

        /// <summary>
        /// The selected menu text is matched against each capitalised name, and the first match
        /// wins. Empty names are skipped so that name[0] cannot throw. If nothing matches, the
        /// method returns and nothing changes.
        /// </summary>
        private void ChangeLanguage()
        {
            var selectedLanguageName = this.commandMenu.SelectedItem;
            var selectedLanguage = -1;
            for (var i = 0; i < Localisation.Instance.LanguageCount; i++)
            {
                var name = Localisation.Instance.Names[i];
                if (name.Length > 0 && char.ToUpper(name[0]) + name.Substring(1) == selectedLanguageName)
                {
                    selectedLanguage = i;
                    break;
                }
            }

            if (selectedLanguage < 0)
            {
                return;
            }

            var languageChanged = Localisation.Instance.SelectedLanguage != selectedLanguage;
            if (languageChanged)
            {
                // The second argument, false, overwrites the file, so it holds only the newly
                // chosen language entry. The file is written before SelectedLanguage is updated.
                using (StreamWriter streamWriter = new StreamWriter(@"Flashdrive\language.txt", false, Encoding.UTF8))
                {
                    streamWriter.Write(Localisation.Instance.Languages[selectedLanguage]);
                }

                Localisation.Instance.SelectedLanguage = selectedLanguage;
            }
        }

        private string tr(string key)
        {
            return Localisation.Instance[key];
        }

        /// <summary>
        /// Returns the last-write time of the file as year * 10000 + month * 100 + day, so a later
        /// day always compares greater as an integer. A missing file or any exception gives 0.
        /// </summary>
        private Int32 GetCurrentBuildDate()
        {
            Int32 date;
            Int32 month;
            Int32 year;
            try
            {
                // Look at DateTime of CE system configuration file
                var file = new FileInfo("Windows\\ceconfig.h");
                if (file.Exists)
                {
                    date = file.LastWriteTime.Year;
                    month = file.LastWriteTime.Month;
                    year = file.LastWriteTime.Day;
                    return date * 10000 + month * 100 + year;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads an icon file and copies it into a bitmap of the icon's size. Any failure returns a
        /// 64x64 solid red bitmap instead, which the 20x20 stretched picture box scales down.
        /// </summary>
        private Image GetImageFromFile(string flagFile)
        {
            try
            {
                FileStream stream = File.Open(flagFile, FileMode.Open, FileAccess.Read);
                Icon icon = new Icon(stream);
                stream.Close();

                Bitmap flagIcon = new Bitmap(icon.Width, icon.Height);
                Graphics g = Graphics.FromImage(flagIcon);
                g.DrawIcon(icon, 0, 0);
                g.Dispose();

                return flagIcon;
            }
            catch (Exception)
            {
            }

            Bitmap bitmap = new Bitmap(64, 64);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.FillRectangle(new SolidBrush(Color.Red), 0, 0, 64, 64);
            return bitmap;
        }
    }
}

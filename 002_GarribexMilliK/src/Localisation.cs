/*
 * Loads user interface strings for one language from a tab-separated table on the flash drive and
 * serves them by key through a singleton. The constructor reads the preferred language name from
 * language.txt, then SetLanguage parses five header rows in a fixed order (version, headings,
 * flags, dates, names) before filling the strings table from the remaining rows using the chosen
 * language's column. Setting SelectedLanguage clears the table and rereads the whole file. Lookups
 * through the indexer return the key itself when no translation is loaded, so a missing file still
 * yields readable text.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;

namespace Garribex.MilliK
{
    class Localisation
    {
        /// <summary>
        /// Built during type initialization, so the files are read before the first lookup through
        /// Instance; the public constructor lets other code create separate instances that reread
        /// the files.
        /// </summary>
        private static readonly Localisation instance = new Localisation();
        private const string _defaultLanguage = "English";
        /// <summary>
        /// Holds key to translated text for the selected language only; it is filled by SetLanguage
        /// and is also passed directly to WarningDialog.Show by callers in this document.
        /// </summary>
        public Hashtable strings = new Hashtable();
        /// <summary>
        /// Index into the language, flag, date and name arrays; in each data row the matching text
        /// sits at this index plus one, because column zero holds the key.
        /// </summary>
        private int _selectedLanguage = 0;
        private string _version;

        private int _languageCount;
        private string[] _languages = null;
        private string[] _flags = null;

        private string[] _names = null;

        private int[] _dates = null;

        private string _error = "";

        /// <summary>
        /// Singleton interface
        /// </summary>
        public static Localisation Instance
        {
            get
            {
                return Localisation.instance;
            }
        }

        public Localisation()
        {
            string language = GetLanguage();
            SetLanguage(language);
        }

        
        public int SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }
            set
            {
                // The value is not range-checked, so an index outside 0 to LanguageCount - 1
                // throws IndexOutOfRangeException when _languages is indexed. That happens after
                // the assignment, which sits on the line above this comment.
                _selectedLanguage = value;
                // Clearing is needed because SetLanguage only adds keys that are not already
                // present, so old translations would otherwise stay in the table.
                this.strings.Clear();
                SetLanguage(_languages[_selectedLanguage]);
            }
        }

        public int LanguageCount
        {
            get
            {
                return this._languageCount;
            }
        }

        public string[] Languages
        {
            get { return this._languages; }
        }

        public string[] Flags
        {
            get { return this._flags; }
        }

        public int[] Dates
        {
            get { return this._dates; }
        }

        public string[] Names
        {
            get { return this._names; }
        }

        public string Version
        {
            get { return _version; }
        }

        private string GetLanguage()
        {
            try
            {
                // The relative path resolves against the process working directory. Only the first
                // line is used, and an empty file (ReadLine returns null) or any read error falls
                // back to English.
                string fileName = "Flashdrive\\language.txt";

                using (StreamReader myFile = new StreamReader(fileName, Encoding.UTF8))
                {

                    string text = myFile.ReadLine();

                    return text ?? _defaultLanguage;
                }
            }
            catch (Exception)
            {
                return _defaultLanguage;
            }
        }

        /// <summary>
        /// Returns false if the file cannot be read or the headings row is rejected. The results of
        /// the version, flag, date and name parsers are not checked, so loading continues past a
        /// bad row in those sections.
        /// </summary>
        private bool SetLanguage(string language)
        {
            try
            {
                string fileName = "Flashdrive\\milliKStrings.txt";

                using (StreamReader myFile = new StreamReader(fileName, Encoding.UTF8))
                {
                    int line = 0;

                    #region Version

                    //Get version
                    string text = myFile.ReadLine();
                    ParseVersion(text);
                    ++line;
                    #endregion

                    #region Headings

                     
                    text = myFile.ReadLine();
                    // The headings set _languageCount and _languages, which the flag, date and
                    // name parsers size their arrays from, so this row has to be parsed before
                    // them.
                    if (!ParseHeadings(text))
                    {
                        return false;

                    }

                    ++line;
                    #endregion

                    #region Flags and selected language

                    // must have a flag specified for each language
             
                    text = myFile.ReadLine();
                    ParseFlags(text);

                    
                    ++line;

                    #endregion

                    #region Dates
                    // must have date specified for each language

                    text = myFile.ReadLine();
                    ParseDates(text);
                    
                    ++line;
                    #endregion

                    #region Names
                    // must have name specified for each language

                    text = myFile.ReadLine();
                    ParseNames(text);

                    ++line;

                    #endregion


                    /*Find the language*/
                    _selectedLanguage = -1;

                    int col = 0;

                    // The comparison is case-insensitive; _languages already holds lowercased
                    // names. For example, "Deutsch" in language.txt matches a heading "DEUTSCH".
                    for (col = 0; col < this._languageCount; col++)
                    {
                        if (this._languages[col].ToLower() == language.ToLower())
                        {
                            _selectedLanguage = col;
                            break;
                        }
                    }

                    
                    //if it was not found, take the default language - first column
                    if (_selectedLanguage == -1)
                    {
                        _selectedLanguage = 0;
                    }

                    while ((text = myFile.ReadLine()) != null)
                    {
                        line++;
                        string[] split = text.Split('\t');

                        // Rows with too few tab fields are skipped. For example, with 3 languages
                        // a row needs at least 4 fields; any fields past that are ignored.
                        if (split.Length >= _languageCount + 1)
                        {
                            string key = split[0];
                            string stringValue = split[_selectedLanguage + 1];
                            // When a key appears more than once, the first occurrence wins.
                            if (!strings.Contains(key))
                                strings.Add(key, stringValue);
                        }

                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private bool ParseVersion(string version)
        {
            try
            {
                string[] split = version.Split('=');
                // The line must contain exactly one '=', as in "version=x". A value containing a
                // second '=' splits into three parts and is rejected. A null line throws, and the
                // catch turns that into false.
                if (split.Length != 2 || split[0].ToLower() != "version")
                {
                    this._error = "version number is not specified in milliKStrings.txt";
                    return false;
                }

                this._version = split[1];

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool ParseHeadings(string headings)
        {
            try
            {
                string[] splitString = headings.Split(Convert.ToChar('\t'));

                if (splitString.Length < 2 || splitString[0].ToLower() != "key")
                {
                    this._error = "no headers founds in milliKStrings.txt";
                    return false;
                }

                /*Record the language mappings*/

                _languageCount = splitString.Length-1;
                // The language count is the number of heading fields minus the leading "key"
                // column. Names are lowercased here so that SetLanguage compares them in the same
                // form.
                this._languages = new string[_languageCount];

                int col = 0;

                for (col = 0; col < this._languageCount; col++)
                {
                    this._languages[col] = splitString[col+1].ToLower();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool ParseFlags(string flags)
        {
            try
            {
                string[] splitString = flags.Split(Convert.ToChar('\t'));

                if (splitString[0].ToLower() != "flag")
                {
                    this._error = "flags not specified in milliKStrings.txt";
                    return false;
                }

                // A row that passes this check but has fewer than _languageCount + 1 fields makes
                // the loop throw IndexOutOfRangeException. The catch returns false, leaving _flags
                // allocated but only partly filled.
                if (splitString.Length < _languageCount-1)
                {
                    this._error = "not enough flags specified in milliKStrings.txt";
                    return false;
                }

                _flags = new string[_languageCount];

                int col = 0;

                for (col = 0; col < this._languageCount; col++)
                {
                    this._flags[col] = splitString[col + 1];
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool ParseDates(string dates)
        {
            try
            {
                string[] splitString = dates.Split(Convert.ToChar('\t'));

                if (splitString[0].ToLower() != "minbuilddate")
                {
                    this._error = "MinBuildDate not specified in milliKStrings.txt";
                    return false;
                }

                if (splitString.Length < _languageCount-1)
                {
                    this._error = "not enough MinBuildDate entries specified in milliKStrings.txt";
                    return false;
                }
                _dates = new int[_languageCount];

                int col = 0;

                for (col = 0; col < this._languageCount; col++)
                {
                    // Int32.Parse throws on text that is not a number; the catch then returns
                    // false, leaving _dates partly filled.
                    this._dates[col] = Int32.Parse(splitString[col + 1]);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool ParseNames(string names)
        {
            try
            {
                string[] splitString = names.Split(Convert.ToChar('\t'));

                if (splitString[0].ToLower() != "name")
                {
                    this._error = "names not specified in milliKStrings.txt";
                    return false;
                }

                if (splitString.Length < _languageCount - 1)
                {
                    this._error = "not enough names specified in milliKStrings.txt";
                    return false;
                }

                _names = new string[_languageCount];

                int col = 0;

                for (col = 0; col < this._languageCount; col++)
                {
                    // Turns the two-character sequence backslash-n into a real newline, so a name
                    // can span more than one line.
                    this._names[col] = splitString[col + 1].Replace("\\n","\n");
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string this[string key]
        {
            get
            {
                // A missing key returns the key itself, which is what PasswordDialog's TR shows
                // when no translation is loaded. A null key makes Hashtable.ContainsKey throw
                // ArgumentNullException.
                if (strings.ContainsKey(key))
                {
                    return (string)strings[key];
                }
                else
                {
                    return key;

                }
            }
        }
    }
}

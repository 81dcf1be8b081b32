/*
 * Loads a tab-separated translation table for one language into a Hashtable and serves lookups
 * that fall back to the key itself. A single static instance is built on first use. Its
 * constructor reads the chosen language name from language.txt, then SetLanguage reads
 * milliKStrings.txt. The first five lines of that file are a version line, a heading row naming
 * the languages, and rows of flags, minimum build dates and display names, each parsed into arrays
 * indexed by language. The remaining rows hold a key followed by one translation per language, and
 * only the selected column is kept. Setting SelectedLanguage clears the table and reruns the whole
 * load.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

namespace Garribex.MilliKLoader
{
    class Localisation
    {
        /// <summary>
        /// Maps each key to its text in the selected language only. It is public so callers such as
        /// LanguageLoader can hand it to WarningDialog as its string table.
        /// </summary>
        public Hashtable strings = new Hashtable();
        const string _defaultLanguage = "English";

        /// <summary>
        /// Zero-based column of the selected language within _languages, _flags, _dates and _names.
        /// </summary>
        int _selectedLanguage;

        /// <summary>
        /// Text after the equals sign of the version line, kept as written.
        /// </summary>
        string _version;

        /// <summary>
        /// Set by ParseHeadings to the number of heading columns after the first. Every
        /// per-language array is sized to it.
        /// </summary>
        int _languageCount;
        string[] _languages;
        string[] _flags;
        string[] _names;
        int[] _dates;

        string _error;

        /// <summary>
        /// Created by the static initialiser, so the first use of Instance triggers both file
        /// reads. A failed load still leaves an instance whose table is empty or partly filled, and
        /// lookups of missing keys return the key.
        /// </summary>
        private static readonly Localisation instance = new Localisation();

        public Localisation()
        {
            string selectedLanguage = GetLanguage();
            SetLanguage(selectedLanguage);
        }

        public static Localisation Instance
        {
            get { return instance; }
        }

        public int SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }
            // A value outside 0 to LanguageCount - 1 throws at the _languages index after the
            // table has already been cleared. SetLanguage then finds the language again by name
            // and stores the index it matches in the heading row.
            set
            {
                _selectedLanguage = value;
                strings.Clear();
                SetLanguage(_languages[_selectedLanguage]);
            }
        }

        public int LanguageCount
        {
            get
            {
                return _languageCount;
            }
        }

        /// <summary>
        /// Returns an array of the supported languages.
        /// </summary>
        public string[] Languages
        {
            get
            {
                return _languages;
            }
        }

        public string[] Flags
        {
            get
            {
                return _flags;
            }
        }

        public int[] Dates
        {
            get
            {
                return _dates;
            }
        }

        public string[] Names
        {
            get
            {
                return _names;
            }
        }

        /// <summary>
        /// Reads the selected language from language.txt.
        /// </summary>
        /// <returns>The selected language, or the default language if it cannot be read.</returns>
        private string GetLanguage()
        {
            try
            {
                // A relative path, and the same folder name is used for milliKStrings.txt in
                // SetLanguage.
                string cFile = "Flashdrive\\language.txt";

                using (StreamReader sr = new StreamReader(cFile, System.Text.Encoding.UTF8))
                {
                    string s;
                    s = sr.ReadLine();
                    // An empty file gives a null first line, so the default language is used.
                    return s ?? _defaultLanguage;
                }
            }
            catch (Exception ex)
            {
                // A missing or unreadable file also selects the default language.
                return _defaultLanguage;
            }
        }

        /// <summary>
        /// Loads the selected language.
        /// </summary>
        /// <returns>True for string table loaded successfully.</returns>
        private bool SetLanguage(string language)
        {
            string sFile;
            try
            {
                sFile = "Flashdrive\\milliKStrings.txt";
                using (StreamReader sr = new StreamReader(sFile, System.Text.Encoding.UTF8))
                {
                    int line = 0;
                    string s;

                    s = sr.ReadLine();
                    ParseVersion(s);
                    line++;

                    s = sr.ReadLine();
                    // Only a bad heading row stops the load at this point, since _languageCount
                    // and _languages come from it.
                    if (!ParseHeadings(s))
                    {
                        return false;
                    }
                    line++;

                    s = sr.ReadLine();
                    ParseFlags(s);
                    line++;

                    s = sr.ReadLine();
                    ParseDates(s);
                    line++;

                    s = sr.ReadLine();
                    ParseNames(s);
                    line++;

                    // Find the selected language
                    _selectedLanguage = -1;
                    // The comparison ignores case, and _languages is already lowercase. For
                    // example, with headings Key, English and French and language.txt holding
                    // french, the index is 1.
                    for (int i = 0; i < _languageCount; i++)
                    {
                        if (_languages[i].ToLower() == language.ToLower())
                        {
                            _selectedLanguage = i;
                            break;
                        }
                    }
                    // Default to the first language if not found
                    if (_selectedLanguage == -1) _selectedLanguage = 0;

                    while ((s = sr.ReadLine()) != null)
                    {
                        line++;

                        //Split the lines into key value pairs
                        char[] delimiter = { '\t' };
                        string[] parts = s.Split(delimiter);
                        // Rows with fewer parts than the key plus one column per language are
                        // skipped, and so are blank lines. With two languages a row needs at least
                        // three tab-separated parts, and with French selected the value is
                        // parts[2].
                        if (parts.Length >= _languageCount + 1)
                        {
                            string key = parts[0];
                            string value = parts[_selectedLanguage + 1];

                            //put the key value pairs into the hashtable
                            if (!strings.Contains(key))
                            {
                                strings.Add(key, value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read or parse failure returns false. Rows added before the failure stay in
                // the table.
                return false;
            }

            return true;
        }

        private bool ParseVersion(string version)
        {
            try
            {
                string[] lines = version.Split('=');
                // Needs exactly one equals sign, with version on the left in any case, as in
                // version=1.2.3.4.
                if ((lines.Length != 2) || (lines[0].ToLower() != "version"))
                {
                    _error = "version number is not specified in milliKStrings.txt";
                    return false;
                }
                _version = lines[1];
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private bool ParseHeadings(string headings)
        {
            try
            {
                char[] delimiter = { Convert.ToChar('\t') };       // delim can be multiple chars
                string[] lines = headings.Split(delimiter);
                // Needs the key heading plus at least one language column. Language names are
                // stored lowercased so the lookup in SetLanguage can ignore case.
                if ((lines.Length < 2) || (lines[0].ToLower() != "key"))
                {
                    _error = "no headers found in milliKStrings.txt";
                    return false;
                }
                _languageCount = lines.Length - 1;
                _languages = new string[_languageCount];
                for (int i = 0; i < _languageCount; i++)
                {
                    _languages[i] = lines[i + 1].ToLower();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private bool ParseFlags(string flags)
        {
            try
            {
                char[] delimiter = { Convert.ToChar('\t') };       // delim can be multiple chars
                string[] lines = flags.Split(delimiter);
                if (lines[0].ToLower() != "flag")
                {
                    _error = "flags not specified in milliKStrings.txt";
                    return false;
                }
                if (lines.Length < _languageCount - 1)
                {
                    _error = "not enough flags specified in milliKStrings.txt";
                    return false;
                }
                _flags = new string[_languageCount];
                for (int i = 0; i < _languageCount; i++)
                {
                    _flags[i] = lines[i + 1];
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        private bool ParseDates(string dates)
        {
            try
            {
                char[] delimiter = { Convert.ToChar('\t') };       // delim can be multiple chars
                string[] lines = dates.Split(delimiter);
                if (lines[0].ToLower() != "minbuilddate")
                {
                    _error = "MinBuildDate not specified in milliKStrings.txt";
                    return false;
                }
                if (lines.Length < _languageCount - 1)
                {
                    _error = "not enough MinBuildDate entries specified in milliKStrings.txt";
                    return false;
                }
                _dates = new int[_languageCount];
                for (int i = 0; i < _languageCount; i++)
                {
                    // Any entry that does not parse as an integer throws, and the catch makes this
                    // method return false.
                    _dates[i] = int.Parse(lines[i + 1]);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private bool ParseNames(string names)
        {
            try
            {
                char[] delimiter = { Convert.ToChar('\t') };       // delim can be multiple chars
                string[] lines = names.Split(delimiter);
                if (lines[0].ToLower() != "name")
                {
                    _error = "names not specified in milliKStrings.txt";
                    return false;
                }
                if (lines.Length < _languageCount - 1)
                {
                    _error = "not enough names specified in milliKStrings.txt";
                    return false;
                }
                _names = new string[_languageCount];
                for (int i = 0; i < _languageCount; i++)
                {
                    // A literal backslash followed by n in the file becomes a real line break in
                    // the display name.
                    _names[i] = lines[i + 1].Replace("\\n", "\n");
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the translation of the key or returns the key if not found.
        /// </summary>
        public string this[string key]
        {
            get
            {
                if (strings.ContainsKey(key))
                {
                    return (string)strings[key];
                }
                return key;
            }
        }

    }
}

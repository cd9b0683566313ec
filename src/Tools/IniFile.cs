/*
 * Reads and writes string values in one INI file through the kernel32 private-profile functions,
 * with the file path fixed when the object is built. Indexing an IniFile by a section name yields
 * a Section that keeps the name and a reference back to the file. Indexing that Section by a
 * Unicode flag, a key and a default value calls the protected read or write helpers, which pass
 * the stored path to GetPrivateProfileString or WritePrivateProfileString. A write is skipped when
 * the new value equals what a read returns at that moment.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Tools
{
    public class IniFile
    {
        /// <summary>
        /// Set once by the constructor and passed as the file argument to every read and write.
        /// </summary>
        string path;

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        static extern long WritePrivateProfileStringA(string section, string key, string val, string filePath);
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        static extern int GetPrivateProfileStringA(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// Each access builds a new Section holding only the name and this file, so nothing is
        /// cached and every read goes to the file.
        /// </summary>
        public Section this[string Section]
        {
            get { return new Section(Section, this); }
        }

        #region default Ini region

        /// <summary>
        /// WritePrivateProfileString creates the section, the key or the file itself when it does
        /// not exist yet.
        /// </summary>
        protected void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        protected string IniReadValue(string Section, string Key, string Default)
        {
            // A 255-character buffer means GetPrivateProfileString copies at most 254 characters
            // plus the terminator, so longer values come back cut short, and a missing key yields
            // Default.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, Default, temp, 255, this.path);
            return temp.ToString();
        }
        #endregion

        #region Unicode Ini region

        protected void IniWriteUnicodeValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        protected string IniReadUnicodeValue(string Section, string Key, string Default)
        {
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, Default, temp, 255, this.path);
            return temp.ToString();
        }

        #endregion

        public class Section
        {
            string Name;
            IniFile File;

            public Section(string name, IniFile file)
            {
                this.Name = name;
                this.File = file;
            }

            /// <summary>
            /// The Unicode flag selects the helper pair, and Default serves both as the fallback
            /// for the read and as the value the setter compares against.
            /// </summary>
            public string this[bool Unicode, string Key, string Default]
            {
                get
                {
                    if (Unicode)
                    {
                        return File.IniReadUnicodeValue(Name, Key, Default);
                    }
                    else
                        return File.IniReadValue(Name, Key, Default);
                }
                set
                {
                    // A write happens only when the value differs from the current read. For
                    // example, with the key absent and the new value equal to Default, the read
                    // returns Default and nothing is written, so the key stays absent.
                    if (value != this[Unicode, Key, Default])
                    {
                        if (Unicode)
                        {
                            File.IniWriteUnicodeValue(Name, Key, value);
                        }
                        else
                            File.IniWriteValue(Name, Key, value);
                    }

                }
            }
        }
    }
}

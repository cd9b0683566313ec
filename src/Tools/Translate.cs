/*
 * Translates user-interface text through per-language INI files named "<language>.LLNG" in the
 * application folder. Init collects the available language names and calls ChangeLng, which opens
 * the file when the language changes. ChangeLng then translates Labels, TextBlocks and ComboBox
 * items in the window's visual tree, then the shared ButtonContents captions, and finally runs the
 * caller's callback. Every path ends in TranslateItem, where text starting with '~' (or having '~'
 * as its second character, with the first character naming a section) is a key. The static LngTmp
 * map leads from displayed text back to its key, so text that has already been translated can be
 * translated again after a language switch. In record mode with the language DEUTSCH,
 * TranslateItem writes keys to the file instead of looking them up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Tools

{
    public class Translate
    {
        /// <summary>
        /// Record mode; Init sets it, and it only takes effect while ActLanguage is DEUTSCH
        /// (compared case-insensitively).
        /// </summary>
        private static bool CreateLngFile = false;
        private static IniFile LngIni;
        /// <summary>
        /// This reverse map leads from displayed text to the key it came from. Entries are added
        /// and never replaced, so the first key recorded for a given text wins, and the map is kept
        /// across language changes.
        /// </summary>
        private static Dictionary<string, string> LngTmp = new Dictionary<string, string>();

        /// <summary>
        /// These are shared button captions that start out as '~' keys. TranslateButtonContents
        /// overwrites them in place, and on a later language switch each translated caption finds
        /// its key again through LngTmp.
        /// </summary>
        public static string[] ButtonContents = new string[]
                {
                    "~OK",
                    "~ABBRUCH",
                    "~JA",
                    "~NEIN"
                };

        /// <summary>
        /// Because the start value is empty, the first ChangeLng opens a file for any non-empty
        /// language name.
        /// </summary>
        public static string ActLanguage = "";
        public static string[] LngFiles;

        public static void Init(Window appWindow, string Language, bool Create, Action TranslateContents)
        {
            CreateLngFile = Create;
            // all verfügbaren Sprachen holen:
            LngFiles = System.IO.Directory.GetFiles(Cfg.AppPath, "*.LLNG");
            for (int i = 0; i < LngFiles.Length; i++)
            {
                LngFiles[i] = System.IO.Path.GetFileNameWithoutExtension(LngFiles[i]);
            }
            ChangeLng(appWindow, Language, TranslateContents);
        }

        public static void ChangeLng(Window appWindow, string Language, System.Action TranslateContents)
        {
            // The INI file is reopened only for a different language; with the same language, the
            // current contents are translated again.
            if (ActLanguage != Language)
            {
                string fn = Cfg.AppPath + "\\" + Language + ".LLNG";
                LngIni = new IniFile(fn);
                ActLanguage = Language;
            }
            // The order is the window tree first, then the shared button captions, then the
            // caller's callback for text outside the visual tree.
            TranslateChildControls(appWindow, 0);
            TranslateButtonContents();
            TranslateContents.Invoke();
        }

        public static void TranslateChildControls(System.Windows.Media.Visual p_vParent, int p_nLevel = 0)
        {
            // This is a depth-first walk of the visual tree; p_nLevel is only passed down and is
            // not otherwise used.
            int nChildNum = VisualTreeHelper.GetChildrenCount(p_vParent);
            string Text;
            bool done = false;
            for (int nChild = 0; nChild <= nChildNum - 1; nChild++)
            {
                Visual vChild = (Visual)VisualTreeHelper.GetChild(p_vParent, nChild);
                // Content is turned into a string with ToString, so after a translation the Label
                // holds a string even if its content was something else.
                if (vChild is Label)
                {
                    if ((vChild as Label).Content != null)
                    {
                        Text = (vChild as Label).Content.ToString();
                        done = Translate.TranslateItem(ref Text);
                        if (done) (vChild as Label).Content = Text;
                    }
                }
                else if (vChild is TextBlock)
                {
                    if ((vChild as TextBlock).Text != null)
                    {
                        Text = (vChild as TextBlock).Text;
                        done = Translate.TranslateItem(ref Text);
                        if (done) (vChild as TextBlock).Text = Text;
                    }
                }
                else if (vChild is ComboBox)
                {
                    // Items are replaced by index, and only the items whose text TranslateItem
                    // reports as done are changed.
                    for (int i = 0; i < (vChild as ComboBox).Items.Count; i++)
                    {
                        if ((vChild as ComboBox).Items[i] != null)
                        {
                            Text = (vChild as ComboBox).Items[i].ToString();
                            done = Translate.TranslateItem(ref Text);
                            if (done) (vChild as ComboBox).Items[i] = Text;
                        }
                    }
                }

                // The walk descends into every child with children, including Labels and
                // ComboBoxes that were already handled.
                if (VisualTreeHelper.GetChildrenCount(vChild) > 0)
                {
                    TranslateChildControls(vChild, p_nLevel + 1);
                }
            }
        }

        public static void TranslateButtonContents()
        {
            string Text;
            bool done = false;
            for (int i = 0; i < Translate.ButtonContents.Length; i++)
            {
                Text = Translate.ButtonContents[i];
                done = Translate.TranslateItem(ref Text);
                if (done) Translate.ButtonContents[i] = Text;
            }
        }

        /// <summary>
        /// The trimmed translation is returned when TranslateItem succeeds; otherwise the original,
        /// untrimmed text is returned.
        /// </summary>
        public static string TranslateString(string Text)
        {
            string Text2 = Text;
            bool done = false;
            done = Translate.TranslateItem(ref Text2);
            if (done) Text = Text2;
            return Text;
        }

        /// <summary>
        /// This works like the returning overload, but writes back into Text only when a
        /// translation was made.
        /// </summary>
        public static void TranslateString(ref string Text)
        {
            string Text2 = Text;
            bool done = false;
            done = Translate.TranslateItem(ref Text2);
            if (done) Text = Text2;
            return;
        }

        /// <summary>
        /// Returns true only when Item has been replaced by a looked-up or recorded text. The text
        /// is trimmed first, and known display text is switched back to its key; then a '~name' key
        /// is looked up in section "_", and an 'X~name' key in section "X".
        /// </summary>
        public static bool TranslateItem(ref string Item)
        {
            string s;
            string NewTranslate;
            bool done = false;
            // The trim is written back to the caller's variable even when false is returned, and a
            // null Item throws here.
            Item = Item.Trim();
            if (Item.Length > 0)
            {
                // If "Qty" was earlier shown for the key "~Qty", the reverse map turns it back
                // into "~Qty", so it can be looked up in the current language.
                if (Item[0] != '~')
                {
                    if (LngTmp.TryGetValue(Item, out s))
                    {
                        Item = s;
                    }
                }
                // The Length > 1 check guards Item[1]. For example, "R~Sum" takes this path with
                // the section "R" and the key "~Sum".
                if (Item.Length > 1) if ((Item[0] == '~') || (Item[1] == '~'))
                    {
                        // Record mode: the key is written with the text after the marker as its
                        // German value, and that bare text is shown. "~Qty #FIELD" writes the key
                        // "~Qty " that the lookup below uses, and shows "Qty FIELD".
                        if (CreateLngFile && (ActLanguage.ToUpper() == "DEUTSCH"))
                        {
                            if (Item[0] == '~')
                            {
                                int DBFieldPos = Item.IndexOf("#");
                                string ItemName = (DBFieldPos >= 0) ? Item.Substring(0, DBFieldPos) : Item;
                                NewTranslate = ItemName.Substring(1, ItemName.Length - 1);
                                LngIni["_"][true, ItemName, ""] = NewTranslate;
                                if (DBFieldPos >= 0) NewTranslate += Item.Substring(DBFieldPos + 1);
                            }
                            else
                            {
                                // With "R~Sum", the key "~Sum" in section "R" is given the value
                                // "Sum", and "Sum" is shown.
                                NewTranslate = Item.Substring(2, Item.Length - 2);
                                LngIni[Item.Substring(0, 1)][true, Item.Substring(1, Item.Length - 1), ""] = NewTranslate;
                            }
                            // the shown text finds its key again after a language change
                            if (!LngTmp.TryGetValue(NewTranslate, out s))
                            {
                                // For a text already in the map, the earlier key is kept.
                                LngTmp.Add(NewTranslate, Item);
                            }
                            Item = NewTranslate;
                            done = true;
                        }
                        else
                        {
                            // Add Strings which will not add to PDF-Documents from reports and which only be shown on the Display
                            if (Item[0] == '~')
                            {
                                // The text before the first '#' is the key, and the rest is a
                                // field name that is appended without translation; since Item[0]
                                // is '~', DBFieldPos is at least 1, so ItemName is never empty.
                                int DBFieldPos = Item.IndexOf("#");
                                if (DBFieldPos >= 0)
                                {
                                    string ItemDBName = Item.Substring(DBFieldPos + 1, Item.Length - DBFieldPos - 1);
                                    string ItemName;
                                    bool LastIsSpace = false;
                                    ItemName = Item.Substring(0, DBFieldPos);
                                    // A trailing space in the key is kept on the result: for "~Qty
                                    // #FIELD" with the stored value "Menge", the result is "Menge
                                    // FIELD".
                                    if (ItemName[ItemName.Length - 1] == ' ')
                                    {
                                        LastIsSpace = true;
                                    }
                                    // "?" is the default for a missing key; in that case Item
                                    // stays as the trimmed key and false is returned.
                                    string TranslatePart = LngIni["_"][true, ItemName, "?"];
                                    if (TranslatePart != "?")
                                    {
                                        if (LastIsSpace) TranslatePart += " ";
                                        NewTranslate = TranslatePart + ItemDBName;
                                        // add translate list for correct PDF-View
                                        if (!LngTmp.TryGetValue(NewTranslate, out s))
                                        {
                                            // The reverse entry holds the whole "key#field" text,
                                            // so a later language change splits it again in the
                                            // same way.
                                            LngTmp.Add(NewTranslate, ItemName + "#" + ItemDBName);
                                        }
                                        Item = NewTranslate;
                                        done = true;
                                    }
                                }
                                else
                                {
                                    NewTranslate = LngIni["_"][true, Item, "?"];
                                    // An empty value in the file counts as untranslated, so the
                                    // key text is left as it is and false is returned.
                                    if (NewTranslate == "")
                                    {
                                        // ignore
                                    }
                                    else if (NewTranslate != "?")
                                    {
                                        //set new translatecode in work list
                                        if (!LngTmp.TryGetValue(NewTranslate, out s))
                                        {
                                            LngTmp.Add(NewTranslate, Item);
                                        }
                                        Item = NewTranslate;
                                        done = true;
                                    }
                                }
                            }
                            else
                            {
                                // The first character names the section and the rest, starting
                                // with '~', is the key; "?" again means the key was not found.
                                NewTranslate = LngIni[Item.Substring(0, 1)][true, Item.Substring(1, Item.Length - 1), "?"];
                                if (NewTranslate != "?")
                                {
                                    // add translate list for correct PDF-View
                                    if (!LngTmp.TryGetValue(NewTranslate, out s))
                                    {
                                        LngTmp.Add(NewTranslate, Item);
                                    }
                                    Item = NewTranslate;
                                    done = true;
                                }
                            }
                        }
                    }
            }
            return done;
        }
    }
}

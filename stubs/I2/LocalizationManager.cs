// Stand-in for I2 Localization: terms are read from the game's language table, Resources/I2Languages.csv next to
// the running assembly (columns Term, English, ...). Only English ships.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public class TermData
    {
        public string Term;
        // One text per language, in the order of the table's language columns.
        public string[] Languages;
    }

    public static class LocalizationManager
    {
        static Dictionary<string, TermData> terms;
        static List<string> languages;

        /// <summary>
        /// Setting it here only stores the name, while in I2 the setter also re-localizes the
        /// loaded components into the new language.
        /// </summary>
        public static string CurrentLanguage { get; set; } = "English";

        public static TermData GetTermData(string term)
        {
            Load();
            TermData data;
            terms.TryGetValue(term, out data);
            return data;
        }

        // The text of the term in the current (or the given) language, else in English, else the part of the
        // term after its last '/'.
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            // The RTL, parameter and local-parameter arguments are ignored here, and only
            // overrideLanguage is used, while I2 uses them to fix right-to-left text and fill in
            // parameters.
            TermData data = GetTermData(Term);
            if (data != null)
            {
                int index = languages.IndexOf(overrideLanguage ?? CurrentLanguage);
                if (index < 0 || string.IsNullOrEmpty(data.Languages[index]))
                {
                    index = languages.IndexOf("English");
                }
                if (index >= 0 && !string.IsNullOrEmpty(data.Languages[index]))
                {
                    return data.Languages[index];
                }
            }
            // I2 gives null for an unknown term, while this stub falls back to the last path
            // segment. So "Menu/Play" gives "Play", and a term with no '/' comes back whole.
            return Term.Substring(Term.LastIndexOf('/') + 1);
        }

        internal static void Reset()
        {
            terms = null;
            languages = null;
            CurrentLanguage = "English";
        }

        static void Load()
        {
            if (terms != null)
            {
                return;
            }
            terms = new Dictionary<string, TermData>();
            languages = new List<string>();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv");
            if (!File.Exists(path))
            {
                return;
            }
            List<List<string>> rows = ParseCsv(File.ReadAllText(path));
            if (rows.Count == 0)
            {
                return;
            }
            int termColumn = rows[0].IndexOf("Term");
            List<int> languageColumns = new List<int>();
            for (int c = 0; c < rows[0].Count; c++)
            {
                if (c != termColumn)
                {
                    languageColumns.Add(c);
                    languages.Add(rows[0][c]);
                }
            }
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (termColumn >= row.Count || row[termColumn] == "")
                {
                    continue;
                }
                TermData data = new TermData();
                data.Term = row[termColumn];
                data.Languages = new string[languageColumns.Count];
                for (int i = 0; i < languageColumns.Count; i++)
                {
                    data.Languages[i] = languageColumns[i] < row.Count ? row[languageColumns[i]] : "";
                }
                terms[data.Term] = data;
            }
        }

        // RFC 4180: fields split by commas, rows by line breaks; a quoted field may hold commas, line breaks
        // and doubled quotes.
        static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            int i = 0;
            while (i < text.Length)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (ch == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(ch);
                    }
                }
                else if (ch == '"')
                {
                    quoted = true;
                }
                else if (ch == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else
                {
                    field.Append(ch);
                }
                i++;
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}

// Stand-in for the I2 Localization library (I2.Loc): written from this project's callers. The host gives the
// terms as CSV text: a header row (term column, then one column a language), then one row a term.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TermsPopupAttribute : PropertyAttribute { }

    public static class LocalizationManager
    {
        const string PrefsKey = "I2 Language";
        static readonly List<string> languages = new List<string>();
        static readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
        static string current;

        public static string CurrentLanguage
        {
            get => current ?? (languages.Count > 0 ? languages[0] : "");
            set { if (!HasLanguage(value)) return; current = value; PlayerPrefs.SetString(PrefsKey, value); }
        }
        public static bool HasLanguage(string language) => language != null && languages.Contains(language);

        public static string GetTermTranslation(string term)
        {
            if (term == null || !terms.TryGetValue(term, out var row)) return null;
            int i = languages.IndexOf(CurrentLanguage);
            return i >= 0 && i < row.Length ? row[i] : null;
        }

        public static void LoadCSV(string csv)
        {
            var rows = ParseCsv(csv);
            if (rows.Count == 0) return;
            for (int c = 1; c < rows[0].Count; c++) if (!languages.Contains(rows[0][c])) languages.Add(rows[0][c]);
            for (int r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                if (row.Count == 0 || row[0] == "") continue;
                if (!terms.TryGetValue(row[0], out var values)) values = new string[0];
                Array.Resize(ref values, languages.Count);
                for (int c = 1; c < row.Count && c < rows[0].Count; c++) values[languages.IndexOf(rows[0][c])] = row[c];
                terms[row[0]] = values;
            }
        }

        static List<List<string>> ParseCsv(string csv)
        {
            var rows = new List<List<string>>(); var row = new List<string>(); var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char ch = csv[i];
                if (quoted)
                {
                    if (ch != '"') cell.Append(ch);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"') { cell.Append('"'); i++; }
                    else quoted = false;
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') i++;
                    row.Add(cell.ToString()); cell.Clear(); rows.Add(row); row = new List<string>();
                }
                else cell.Append(ch);
            }
            if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
            return rows;
        }

        internal static void ResetStatics() { languages.Clear(); terms.Clear(); current = null; }
    }
}

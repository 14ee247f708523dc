/*
 * Translates between the program's own short language codes and culture names such as "pt-BR"
 * using one fixed table, looked up forward by key and backward by value. Codes missing from the
 * table pass through unchanged in both directions.
 */
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public class LanguageCodeMapper
    {
        /// <summary>
        /// Each key and each value appears once, so the reverse lookup is unambiguous.
        /// </summary>
        private Dictionary<string, string> _map { get; }

        public LanguageCodeMapper()
        {
            _map = new Dictionary<string, string>
            {
                {"bp", "pt-BR"},
                {"cz", "cs-CZ"},
                {"zh", "zh-CN"},
                {"tc", "zh-HK"},
                {"en", "en-US"},
                {"da", "da-DK"},
                {"de", "de-DE"},
                {"nl", "nl-NL"},
                {"fr", "fr-FR"},
                {"es", "es-ES"},
                {"ru", "ru-RU"},
                {"pl", "pl-PL"},
                {"it", "it-IT"},
                {"pt", "pt-PT"},
                {"ja", "ja-JP"},
                {"tr", "tr-TR"},
                {"no", "nn-NO"},
                {"fi", "fi-FI"},
                {"se", "sv-SE"},
                {"he", "he-IL"},
                {"th", "th-TH"},
                {"ro", "ro-RO"},
                {"hu", "hu-HU"},
                {"el", "el-GR"}
            };
        }

        /// <summary>
        /// Example: "cz" gives "cs-CZ" and "xx" gives "xx". A null code throws from ContainsKey.
        /// </summary>
        public string GetISOCultureCode(string proprietaryLanguageCode)
        {
            if (_map.ContainsKey(proprietaryLanguageCode))
            {
                return _map[proprietaryLanguageCode];
            }

            return proprietaryLanguageCode;
        }

        public string GetProprietaryLanguageCode(string isoCultureCode)
        {
            // Linear scan of the table. With no match, FirstOrDefault yields a default pair whose
            // Key is null, and the check below then passes the input back; for example, "sv-SE"
            // gives "se" and "sv-FI" gives "sv-FI".
            var key = _map.FirstOrDefault(p => p.Value == isoCultureCode).Key;
            if (string.IsNullOrEmpty(key))
            {
                return isoCultureCode;
            }

            return key;
        }

        public string UndeterminedToISOCultureCode(string languageCode)
        {
            // GetISOCultureCode returns either a mapped non-empty value or the input, so the
            // fallback below applies only when the input is null or empty, and it then returns
            // that same input.
            var code = GetISOCultureCode(languageCode);
            if (string.IsNullOrEmpty(code))
            {
                code = languageCode;
            }

            return code;
        }

        public string UndeterminedToProprietaryLanguageCode(string languageCode)
        {
            var code = GetProprietaryLanguageCode(languageCode);
            if (string.IsNullOrEmpty(code))
            {
                code = languageCode;
            }

            return code;
        }
    }
}

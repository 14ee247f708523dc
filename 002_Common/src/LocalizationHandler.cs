/*
 * Looks up display texts in a localization XML document. The constructor parses the document,
 * lists the available languages, and builds label-to-text maps for English and for the chosen
 * language. GetText prefers the chosen language, falls back to English and fills numbered
 * placeholders. Setting Language rebuilds only the chosen-language map from the already parsed
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Common
{
    public class LocalizationHandler
    {
        private Dictionary<string, string> _languageLabels;
        private Dictionary<string, string> _defaultLanguageLabels;
        private List<LanguageId> _languagesList;
        private string _language;
        private XElement _localizationData;

        public List<LanguageId> LanguageList => _languagesList;

        public string Language
        {
            get => _language;
            set
            {
                _language = value;
                _languageLabels = LoadLabels(_language);
            }
        }

        public LocalizationHandler(string language, string localizationData)
        {
            _language = language;
            _localizationData = ParseLocalizationXml(localizationData);
            LoadLanguagesAndLabels();
        }

        public string GetText(string label, string[] variables)
        {
            // Returns the label itself when the English map has not been built.
            if (_defaultLanguageLabels == null)
            {
                return label;
            }

            try
            {
                var retVal = "";
                // An entry that exists but is empty counts as missing, so the English text is used
                // instead.
                if (_languageLabels.ContainsKey(label) && !string.IsNullOrEmpty(_languageLabels[label]))
                {
                    retVal = _languageLabels[label];
                }
                else if (_defaultLanguageLabels.ContainsKey(label))
                {
                    retVal = _defaultLanguageLabels[label];
                }
                else
                {
                    retVal = "No language label: " + label;
                }

                if (variables != null)
                {
                    for (int i = 0; i < variables.Count(); i++)
                    {
                        // Placeholders are %0, %1 and so on: "Copied %0 of %1" with ["3", "5"]
                        // becomes "Copied 3 of 5".
                        retVal = retVal.Replace("%" + i, variables[i]);
                    }
                }

                return retVal.Trim();
            }
            catch (Exception)
            {
                // Any exception during lookup or substitution yields this fixed text.
                return "....";
            }
        }

        public void LoadLanguagesAndLabels()
        {
            _languagesList = LoadLanguages();
            _defaultLanguageLabels = LoadLabels("en");
            _languageLabels = LoadLabels(_language);
        }

        private Dictionary<string, string> LoadLabels(string language)
        {
            var retVal = new Dictionary<string, string>();
            // Every element named after the language code becomes an entry keyed by the text of
            // its parent's Label child, and the first entry for a label wins. A parent without a
            // Label child gives a null key, and ContainsKey then throws.
            foreach (var element in _localizationData.Descendants(language))
            {
                var label = element.Parent.Elements("Label")
                    .FirstOrDefault()?.Value;
                if (!retVal.ContainsKey(label))
                {
                    retVal.Add(label, element.Value);
                }
            }

            return retVal;
        }

        private XElement ParseLocalizationXml(string localizationData)
        {
            return XElement.Parse(localizationData);
        }

        private List<LanguageId> LoadLanguages()
        {
            var retVal = new List<LanguageId>();
            // Expects a parent element holding a Label with the text "languages" and one child per
            // language; for example, <en>English</en> gives Id "en" and Name "English". The Label
            // itself is skipped because of its text. If no such Label exists, .Parent is read on
            // null and the constructor throws.
            var labelParent = _localizationData
                .Descendants("Label")
                .FirstOrDefault(x => x.Value == "languages")
                .Parent;
            foreach (var element in labelParent.Descendants())
            {
                string langShort = element.Name.ToString();
                string langName = element.Value;

                if (langName != "languages")
                {
                    retVal.Add(new LanguageId {Id = langShort, Name = langName});
                }
            }

            return retVal;
        }
    }
}

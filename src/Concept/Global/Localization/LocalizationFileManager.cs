/*
 * Reads and writes per-language localization tables kept as text resources of 'key;text' lines.
 * InitLocalizationFiles must run first: it caches one TextAsset per language that has a resource.
 * Both the available-language list and FillLanguageDictionary work only from that cache.
 * RefreshLocalizationFiles works apart from the cache: it reloads each resource, merges in a key
 * list and writes the result back as a .csv file under the Resources folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Brarorix.Concept.Global.Localization
{
    public class LocalizationFileManager
    {
        private const string LocalizationFileSuffix = "LocalizationFile";
        private const string LocalizationFileExtension = ".csv";
        private const string LocalizationFilesSavePath = "Assets/Brarorix/Concept/Global/Localization/Resources/";

        /// <summary>
        /// Holds only languages whose resource was found, so AvaibleLanguages never includes
        /// LanguageType.None or a language without a file.
        /// </summary>
        private readonly Dictionary<LanguageType, TextAsset> files = new Dictionary<LanguageType, TextAsset>();

        public LanguageType[] AvaibleLanguages { get { return files.Keys.ToArray(); } }

        public LocalizationFileManager() { }

        public void InitLocalizationFiles()
        {
            foreach (LanguageType languageType in System.Enum.GetValues(typeof(LanguageType)))
            {
                // Languages already cached are skipped, so a repeated call adds only files that
                // were missing before.
                if (languageType == LanguageType.None || files.ContainsKey(languageType))
                {
                    continue;
                }

                TextAsset textAsset = LoadLocalizationFile(languageType);
                if (textAsset != null)
                {
                    files.Add(languageType, textAsset);
                }
            }
        }

        /// <summary>
        /// Parses the cached file on each call and adds its pairs to dictForFill. A key already
        /// present in dictForFill makes Add throw, so the caller must pass an emptied dictionary.
        /// </summary>
        public void FillLanguageDictionary(LanguageType languageType, Dictionary<string, string> dictForFill)
        {
            TextAsset localizationFile;
            if (!files.TryGetValue(languageType, out localizationFile))
            {
                throw new System.Exception("Localization file for '" + languageType + "' not find");
            }

            Dictionary<string, string> languageDict = ParseCSVToDict(localizationFile.text);
            foreach (KeyValuePair<string, string> pair in languageDict)
            {
                dictForFill.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// For each language except None, keys in allKeys that are missing from the file are added
        /// with empty text. Keys in the file but not in allKeys are dropped only when
        /// deleteUnusedKeys is true. For example, a file with a and b merged with allKeys b and c
        /// gives a, b and c, or b and c with deletion. A file is written for every language, even
        /// one that had no resource.
        /// </summary>
        public void RefreshLocalizationFiles(string[] allKeys, bool deleteUnusedKeys)
        {
            foreach (LanguageType languageType in System.Enum.GetValues(typeof(LanguageType)))
            {
                if(languageType == LanguageType.None)
                {
                    continue;
                }

                TextAsset textAsset = LoadLocalizationFile(languageType);
                string fileString = textAsset != null ? textAsset.text : string.Empty;

                Dictionary<string, string> languageDict = ParseCSVToDict(fileString);
                List<string> fileKeys = languageDict.Keys.ToList();

                for (int i = 0; i < allKeys.Length; i++)
                {
                    string key = allKeys[i];
                    if (!languageDict.ContainsKey(key))
                    {
                        languageDict.Add(key, string.Empty);
                    }

                    if (fileKeys.Contains(key))
                    {
                        fileKeys.Remove(key);
                    }
                }

                if (deleteUnusedKeys)
                {
                    for (int i = 0; i < fileKeys.Count; i++)
                    {
                        string key = fileKeys[i];
                        languageDict.Remove(key);
                    }
                }

                fileString = ParseDictToCSV(languageDict);

                SaveLocalizationFile(languageType, fileString);
            }
        }

        private Dictionary<string, string> ParseCSVToDict(string csvFile)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Only '\n' separates lines, so a '\r' from CRLF line endings stays at the end of the
            // text; Translate strips it later.
            string[] lines = csvFile.Split('\n');
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line) || LocalizationUtils.StringIsWhiteSpaces(line))
                {
                    continue;
                }

                string[] lineSplited = line.Split(';');
                string key = lineSplited[0];
                // Only the part between the first and second ';' becomes the text. Anything after
                // a second ';' is dropped, and a line without ';' gets empty text.
                string text = lineSplited.Length > 1 ? lineSplited[1] : string.Empty;

                if (dict.ContainsKey(key))
                {
                    throw new System.Exception(string.Format("Found duplicate key: '{0}.'", key));
                }

                dict.Add(key, text);
            }

            return dict;
        }

        private string ParseDictToCSV(Dictionary<string, string> dict)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (var pair in dict)
            {
                stringBuilder.Append(pair.Key).Append(";").Append(pair.Value).Append("\n");
            }

            return stringBuilder.ToString();
        }

        private TextAsset LoadLocalizationFile(LanguageType languageType)
        {
            // The resource name is the language name followed by the suffix, for example
            // "RuLocalizationFile".
            return Resources.Load<TextAsset>(languageType + LocalizationFileSuffix);
        }

        private void SaveLocalizationFile(LanguageType languageType, string localizationString)
        {
            // Builds the same name that LoadLocalizationFile looks up, plus the .csv extension;
            // StreamWriter replaces any existing file at that path.
            string filePath = LocalizationFilesSavePath + languageType + "LocalizationFile.csv";
            StreamWriter fileWriter = new StreamWriter(filePath);

            fileWriter.Write(localizationString);
            fileWriter.Flush();
            fileWriter.Close();
        }
    }
}

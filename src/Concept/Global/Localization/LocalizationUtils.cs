/*
 * Helpers for splitting text into '~'-delimited pieces and for detecting blank strings.
 */
using System.Collections.Generic;

namespace Brarorix.Concept.Global.Localization
{
    public static class LocalizationUtils
    {
        /// <summary>
        /// Empty pieces, from a leading, trailing or doubled '~', are always skipped. Pieces made
        /// only of spaces are skipped only when exceptWhiteSpaces is true.
        /// </summary>
        public static void SplitTextOnKeys(string text, List<string> listToFill, bool exceptWhiteSpaces)
        {
            string[] textStrings = text.Split('~');

            for (int i = 0; i < textStrings.Length; i++)
            {
                string textString = textStrings[i];
                if (string.IsNullOrEmpty(textString))
                {
                    continue;
                }

                if (exceptWhiteSpaces && StringIsWhiteSpaces(textString))
                {
                    continue;
                }
                
                listToFill.Add(textString);
            }
        }

        public static bool StringIsWhiteSpaces(string str)
        {
            // Only the space character counts as blank: tabs or line breaks make the string
            // non-blank, and an empty string counts as blank.
            if (str.Trim(' ').Length == 0)
            {
                return true;
            }

            return false;
        }
    }
}

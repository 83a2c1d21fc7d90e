/*
 * Maps a Parse "Notice" record that has a date, an integer status, and localized text stored under
 * per-language keys. getTitle and getContents look up a language's sub-dictionary and fall back to
 * "en" when that language is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Parse;

namespace Server
{
    [ParseClassName("Notice")]
    public class Notice : ParseObject
    {
        [ParseFieldName("date")]
        public DateTime date
        {
            get { return GetProperty<DateTime>("date"); }
            set { SetProperty<DateTime>(value, "date"); }
        }

        [ParseFieldName("status")]
        public int status
        {
            get { return GetProperty<int>("status"); }
            set { SetProperty<int>(value, "status"); }
        }

        public string getTitle(string lang)
        {
            // Reads the language key as a sub-dictionary holding title and contents; a missing key
            // gives null.
            IDictionary<string, object> languageDict = ContainsKey(lang) ? (IDictionary<string, object>)this[lang] : null;
            if (languageDict == null)
            {
                // Falls back to "en" once. If "en" is also missing, the recursion stops and
                // returns the literal "error"; for example, "fr" absent and then "en" absent gives
                // "error".
                if (lang.CompareTo("en") == 0)
                    return "error";
                else
                    return getTitle("en");
            }

            return languageDict["title"].ToString();
        }

        public string getContents(string lang)
        {
            IDictionary<string, object> languageDict = ContainsKey(lang) ? (IDictionary<string, object>)this[lang] : null;
            if (languageDict == null)
            {
                if (lang.CompareTo("en") == 0)
                    return "error";
                else
                    return getContents("en");
            }

            return languageDict["contents"].ToString();
        }
    }
}

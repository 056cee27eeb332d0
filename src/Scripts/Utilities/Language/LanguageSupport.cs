/*
 * Returns a language's resource folder name, falling back to the English folder when the language
 * has no entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Scripts.DataLayer;

namespace Scripts.Utilities.Language
{ 
    public class LanguageSupport
    {
        const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.English;

        static Dictionary<SystemLanguage, string> LanguageResourcesFoldersHash = new Dictionary<SystemLanguage, string>()
        {
            { DEFAULT_LANGUAGE, "eng" }
        };

        /// <summary>
        /// Only English is registered, so SystemLanguage.French, for example, also returns "eng".
        /// </summary>
        public static string GetResourcesLanguageFolderName(SystemLanguage systemLanguage)
        {
            if(LanguageResourcesFoldersHash.ContainsKey(systemLanguage))
            {
                return LanguageResourcesFoldersHash[systemLanguage];
            }
            return LanguageResourcesFoldersHash[DEFAULT_LANGUAGE];
        }
    }
}

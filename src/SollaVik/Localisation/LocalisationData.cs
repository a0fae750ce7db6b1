/*
 * Holds localisation settings as a Unity asset: each SystemLanguage entry has a display name, a
 * folder under Resources/Localisation/ and a flag for whether it is active in a build, and a
 * separate list names the localisation files. GetLanguageData remembers each search result by
 * language and falls back to defaultLanguage for languages that are unlisted or inactive.
 * GetAllLanguages returns only the active entries. An inspector button recomputes every entry's id
 * label.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using SollaVik;
using System;

namespace SollaVik.Localisation
{
    /// <summary>
    /// Pairs an id with a file name; the code here only exposes this list through filesData and
    /// never reads either field.
    /// </summary>
    [System.Serializable]
    public class LocalisationFileData
    {
        public string id;
        public string filename;
    }

    [System.Serializable]
    public class LanguageData
    {
        /// <summary>
        /// Odin calls OnLanguageValueChanged when this field is edited in the inspector, which
        /// keeps id in step and so keeps the "$id" foldout titled after the language.
        /// </summary>
        [OnValueChanged("OnLanguageValueChanged"), FoldoutGroup("$id", Expanded = true)] public SystemLanguage languageID;

        [FoldoutGroup("$id"), InfoBox("The name of the language which will be visible in the UI if need be.", InfoMessageType = InfoMessageType.Info)]
        public string displayName;

        [FoldoutGroup("$id"),
         InfoBox(
             "The name of the folder inside 'Resources/Localisation/' the language data resides.",
             InfoMessageType = InfoMessageType.Info)]
        public string folderName;

        [FoldoutGroup("$id"),
         InfoBox("This indicates if the language is active in a build.", InfoMessageType = InfoMessageType.Info)]
        public bool isActive;

        /// <summary>
        /// Holds the enum name of languageID as text, for example "English", and serves as the
        /// foldout title. It is refreshed only by OnLanguageValueChanged, so setting languageID any
        /// other way leaves it stale until UpdateLabels runs.
        /// </summary>
        [HideInInspector]
        public string id;

        public LanguageData(SystemLanguage languageID)
        {
            this.languageID = languageID;
            OnLanguageValueChanged();
        }

        /// <summary>
        /// Gives the settings asset's UpdateLabels button access to the private label refresh.
        /// </summary>
        public void DebugUpdateLabel()
        {
            OnLanguageValueChanged();
        }

        private void OnLanguageValueChanged()
        {
            id = languageID.ToString();
        }
    }

    [CreateAssetMenu(menuName = "Game Data/Client/Localisation Settings", fileName = "LocalisationSettings.asset")]
    public class LocalisationSettings : ScriptableObject
    {
        [InfoBox(
             "Default language if the system for some reason tries to use a language that has no data.",
             InfoMessageType = InfoMessageType.Info)]
        public SystemLanguage defaultLanguage;

        [InfoBox("Names of localisation files used by the system", InfoMessageType = InfoMessageType.Info),
         SerializeField]
        private List<LocalisationFileData> _filesData;

        public List<LocalisationFileData> filesData
        {
            get { return _filesData; }
        }

        [InfoBox("Individual language settings", InfoMessageType = InfoMessageType.Info), SerializeField]
        private List<LanguageData> _languageData;

        /// <summary>
        /// Caches Find results by the enum's integer value. This field is not serialized, so it
        /// starts empty on each load. A miss is stored as null, which means an unlisted language
        /// also skips the search next time. Once a key is cached, later edits to _languageData are
        /// not seen for that language.
        /// </summary>
        private Dictionary<int, LanguageData> _languageDataByID = new Dictionary<int, LanguageData>();

        public LanguageData GetLanguageData(SystemLanguage langID)
        {
            int key = (int) langID;
            LanguageData langData = null;
            if (_languageDataByID.ContainsKey(key))
            {
                langData = _languageDataByID[key];
            }
            else
            {
                langData = _languageData.Find((d) => d.languageID == langID);
                _languageDataByID.Add(key, langData);
            }

            // Unlisted or inactive languages both resolve to defaultLanguage, but only an unlisted
            // one logs a warning. The default itself is returned as found, so it never recurses.
            if ((langData == null || !langData.isActive) && langID != defaultLanguage)
            {
                if (langData == null)
                {
                    Debug.LogWarning("Can't find language settings for the given SystemLanguage: '" + langID + "'. Using default language!!!!");
                }
                // For example, with English as the active default, an unlisted French logs a
                // warning and returns English's entry, while a listed but inactive French returns
                // English's entry without a warning.
                return GetLanguageData(defaultLanguage);
            }

            return langData;
        }

        /// <summary>
        /// Builds a new list on each call with the active entries in asset order; it is empty when
        /// none are active.
        /// </summary>
        public List<LanguageData> GetAllLanguages()
        {
            List<LanguageData> langDataList = new List<LanguageData>();
            for (int i = 0, n = _languageData.Count; i < n; i++)
            {
                var data = _languageData[i];
                if (data.isActive)
                {
                    langDataList.Add(data);
                }
            }

            return langDataList;
        }


        /// <summary>
        /// Inspector button that rewrites every entry's id from its languageID.
        /// </summary>
        [Button]
        private void UpdateLabels()
        {
            for (int i = 0, n = _languageData.Count; i < n; i++)
            {
                _languageData[i].DebugUpdateLabel();
            }
        }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SollaVik.Localisation
{
    /// <summary>
    /// Static text lookup for the UI. Panels and cards ask it for text without setting it up, so it
    /// sets itself up on first use from the LocalisationSettings asset in Resources, in the
    /// device's language (or the settings' default when that one is unlisted or inactive).
    /// </summary>
    public static class LocalisationManager
    {
        #region Constants

        private const string SettingsPath = "LocalisationSettings";
        private const string LanguagesFolder = "Localisation/";
        private const string UIFileId = "UI";

        #endregion

        #region Fields

        private static LocalisationSettings _settings;

        /// <summary>
        /// The parsed files of the current language, keyed by their id in the settings.
        /// </summary>
        private static Dictionary<string, JObject> _filesById = new Dictionary<string, JObject>();

        private static System.Random _random = new System.Random();

        /// <summary>
        /// Shared message instance; it carries no data.
        /// </summary>
        private static NLocalisationChange _changeMsg = new NLocalisationChange();

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the text at the given node path in the UI file. Where the node is a list of
        /// variants, isRandom picks one of them, otherwise the first is used. A missing node
        /// returns the path itself, so the gap shows on screen instead of breaking the panel.
        /// </summary>
        public static string GetTextDataFromUI(List<string> nodeIds, bool isRandom = false)
        {
            if (_filesById.Count == 0)
            {
                LoadLanguage(Application.systemLanguage);
            }

            JToken node = _filesById[UIFileId];
            for (int i = 0, n = nodeIds.Count; i < n && node != null; i++)
            {
                node = (node is JObject) ? node[nodeIds[i]] : null;
            }

            if (node == null)
            {
                string path = string.Join("/", nodeIds);
                Debug.LogWarning("Can't find localisation node: '" + path + "'");
                return path;
            }

            if (node is JArray variants)
            {
                node = variants[isRandom ? _random.Next(variants.Count) : 0];
            }

            return node.ToString();
        }

        /// <summary>
        /// Switches to the given language (or the default when it is unlisted or inactive),
        /// reloads its files and tells every listener to fetch its text again.
        /// </summary>
        public static void SetLanguage(SystemLanguage languageID)
        {
            LoadLanguage(languageID);

            Messenger.Dispatch(_changeMsg);
        }

        #endregion

        #region Private Methods

        private static void LoadLanguage(SystemLanguage languageID)
        {
            if (_settings == null)
            {
                _settings = Resources.Load<LocalisationSettings>(SettingsPath);
            }

            LanguageData languageData = _settings.GetLanguageData(languageID);

            _filesById.Clear();
            List<LocalisationFileData> filesData = _settings.filesData;
            for (int i = 0, n = filesData.Count; i < n; i++)
            {
                LocalisationFileData fileData = filesData[i];
                TextAsset textAsset = Resources.Load<TextAsset>(LanguagesFolder + languageData.folderName + "/" + fileData.filename);
                _filesById[fileData.id] = JObject.Parse(textAsset.text);
            }
        }

        #endregion
    }
}

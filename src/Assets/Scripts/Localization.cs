/*
 * Chooses the startup language once in Awake and serves translated text by key from
 * LanguageManager. Localize components write Get's result into their Text only once, in Start, so
 * a later language change does not update them.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Framework;

namespace Assets.Scripts
{
    public class Localization : PersistentSingleton<Localization>
    {
        private LanguageManager _languageManager;
        private const string CurrentLanguage = "current_language";

        protected override void Awake()
        {
            base.Awake();

            _languageManager = LanguageManager.Instance;

            // A saved choice stored under current_language wins; an empty result means nothing was
            // stored.
            string currentLanguage = PlayerPrefs.GetString(CurrentLanguage, string.Empty);

            if (currentLanguage != string.Empty)
            {
                _languageManager.SetDefaultLanguage(currentLanguage);
            }
            else
            {
                // Otherwise the system language is used only if it is supported, and it is then
                // saved so later launches take the first branch; an unsupported one leaves
                // LanguageManager's default in place.
                string systemLanguage = _languageManager.GetSystemLanguage();

                if (_languageManager.IsLanguageSupported(systemLanguage))
                {
                    _languageManager.SetDefaultLanguage(systemLanguage);
                    PlayerPrefs.SetString(CurrentLanguage, systemLanguage);
                }
            }
        }

        /// <summary>
        /// Get text value from current set language.
        /// </summary>
        /// <param name="key">Resource key in option</param>
        /// <returns>Resource value</returns>
        public string Get(string key)
        {
            return _languageManager.GetTextValue(key);
        }
    }

    /// <summary>
    /// Add this script to all text fields.
    /// But this component would only affect Text-based 
    /// </summary>
    public class Localize : MonoBehaviour
    {
        public string Key;

        private void Start()
        {
            Text textComponent = GetComponent<Text>();

            // Objects without a Text component are left unchanged.
            if (textComponent != null)
            {
                textComponent.text = Singleton < Localization >.Instance.Get(Key);
            }
        }
    }
}

/*
 * Loads one language's JSON translation file from an embedded resource and looks up text in it by
 * JSON path. A missing or empty value falls back to the key itself. Initialize, or Update with a
 * Language, has to run before any lookup succeeds; until then Get returns keys unchanged.
 * TranslateExtension sends XAML markup text through the same lookup.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Localization
{
    public static class Manager
    {
        public static readonly Language[] Languages =
        {
            i18nEn, 
            i18nEs
        };

        static string LanguageCode { get; set; }
        static string NameSpaceResource => "VALSANEX.CheckIn.Language.";
        static object DataFileResources { get; set; }
        static JContainer JContainerData { get; set; }

        /// <summary>
        /// Array.Find returns default(Language), with null Name and Code, when no entry matches.
        /// That happens before Initialize, or after Initialize("fr"), because LanguageCode is set
        /// before the file read fails.
        /// </summary>
        public static Language CurrentLanguage => Array.Find(Languages, (item) => item.Code == LanguageCode);

        public static Language i18nEn => new Language
        {
            Name = "English",
            Code = "en"
        };

        public static Language i18nEs => new Language
        {
            Name = "Español",
            Code = "es"
        };

        public static void Initialize(string languageCode)
        {
            // A null code falls back to Spanish. The code also names the resource, so "en" reads
            // VALSANEX.CheckIn.Language.en.json.
            LanguageCode = languageCode ?? i18nEs.Code;

            DataFileResources = JsonConvert.DeserializeObject(ReadFromEmbeddedResource($"{LanguageCode}.json"));

            if (DataFileResources != null)
            {
                // Only a top-level JSON object or array casts to JContainer. If deserialization
                // gives null, the previously loaded language data stays in place.
                JContainerData = (JContainer)DataFileResources;
            }
        }

        public static string Get(string keyText) 
        {
            return GetDataFromKey(keyText);
        }

        public static string GetDataFromKey(string keyText)
        {
            try
            {
                if (JContainerData == null)
                {
                    return keyText;
                }

                // keyText is a JSONPath expression, so "Errors.DeviceNotLinked" walks into nested
                // objects. Only the first match is used.
                var data = JContainerData.SelectTokens(keyText).FirstOrDefault()?.ToString();

                return string.IsNullOrEmpty(data) ? keyText : data;
            }
            catch
            {
                // An invalid path makes SelectTokens throw, and that also returns the key.
                return keyText;
            }
        }

        public static void Update(Language language) 
        {
            Initialize(language.Code);
        }

        static string ReadFromEmbeddedResource(string file)
        {
            var assembly = typeof(Manager).GetTypeInfo().Assembly;

            var contents = string.Empty;

            using (var stream = assembly.GetManifestResourceStream($"{NameSpaceResource}{file}"))
            {
                if (stream == null)
                {
                    // A missing resource throws, so Initialize with an unknown code fails after
                    // LanguageCode has already been changed.
                    throw new ArgumentException($"EmbeddedResource not found, {file}");
                }

                using (var reader = new System.IO.StreamReader(stream))
                {
                    contents = reader.ReadToEnd();
                }
            }

            return contents;
        }
    }

    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        /// <summary>
        /// Empty markup text gives an empty string without a lookup.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Text)) 
            {
                return string.Empty;
            }

            return Manager.GetDataFromKey(Text);
        }
    }
}

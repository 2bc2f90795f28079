/*
 * Persistent singleton that loads English and Russian string tables from XML resources and returns
 * localized text by key. Awake keeps the first instance across scene loads, reads the saved
 * language from SPlayerPrefs, then fills both dictionaries, so GetString only works after Awake
 * has run. ChangeLanguage switches between the two languages and saves the choice under the same
 * key that Awake reads.
 */
using System.Collections.Generic;

using System.Xml;
using UnityEngine;

public class LanguageManager: MonoBehaviour
{
    private static LanguageManager instance = null;
    public static LanguageManager Instance { get { return instance; } }

    // language file
    TextAsset Xml_en;
    TextAsset Xml_ru;

    public enum Language
    {
        EN,
        RU
    }

    // dictioniaries
    Dictionary<string, string> dic_en;
    Dictionary<string, string> dic_ru;

    public Language CurrentLanguage;
    // Use this for initialization
    void Awake()
    {
        // singleton
        if (instance != null && instance != this)
        {
            // A duplicate from a reloaded scene destroys itself before loading anything, so only
            // the first instance's tables are ever used.
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        // A missing key returns EN, and any stored value other than EN or RU also falls back to
        // English.
        string lang_str = SPlayerPrefs.GetString("Language", "EN");
        switch (lang_str)
        {
            case "EN":
                CurrentLanguage = Language.EN;
                break;
            case "RU":
                CurrentLanguage = Language.RU;
                break;
            default:
                CurrentLanguage = Language.EN;
                break;
        }
        // load languages
        Xml_en = Resources.Load("Languages/en/strings") as TextAsset;
        Xml_ru = Resources.Load("Languages/ru/strings") as TextAsset;
        // init dictionaries
        dic_en = new Dictionary<string, string>();
        dic_ru = new Dictionary<string, string>();
        // Must follow the resource loads above, because filling parses the text of both
        // TextAssets.
        FillDictionariesVoid();
    }
    /// <summary>
    /// Заполняем словари
    /// </summary>
    private void FillDictionariesVoid()
    {
        // Each string element adds its name attribute as key and its inner text as value, e.g. an
        // element named play with text Play maps play to Play; Dictionary.Add throws if a name
        // repeats within one file.
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Xml_en.text);
        XmlNodeList nodeList = doc.GetElementsByTagName("string");
        // english dictionary
        foreach (XmlNode node in nodeList)
        {
            dic_en.Add(node.Attributes["name"].Value, node.InnerText);
        }
        // The same XmlDocument is reused; LoadXml replaces its contents with the Russian file.
        doc.LoadXml(Xml_ru.text);
        nodeList = doc.GetElementsByTagName("string");
        // russian dictionary
        foreach (XmlNode node in nodeList)
        {
            dic_ru.Add(node.Attributes["name"].Value, node.InnerText);
        }
    }
    
    /// <summary>
    ///  Получить строку по имени
    /// </summary>
    /// <param name="key">Имя строки</param>
    /// <returns>Строка</returns>
    public string GetString(string key)
    {
        // A missing key makes the indexer throw, which is caught below so the caller gets an empty
        // string and a logged warning.
        string result = string.Empty;
        switch (CurrentLanguage)
        {
            case Language.EN:
                try { result = dic_en[key]; }
                catch
                {
                    result = string.Empty;
                    Debug.LogWarning("Не найден ключ в словаре");
                }
                break;
            case Language.RU:
                try { result = dic_ru[key]; }
                catch
                {
                    result = string.Empty;
                    Debug.LogWarning("Не найден ключ в словаре");
                }
                break;

        }
        return result;
    }

    public void ChangeLanguage()
    {
        // Toggles rather than selects: EN becomes RU and RU becomes EN, with the new value saved
        // before the field changes.
        switch (Instance.CurrentLanguage)
        {
            case Language.EN:
                SPlayerPrefs.SetString("Language", "RU");
                CurrentLanguage = Language.RU;
                break;
            case Language.RU:
                SPlayerPrefs.SetString("Language", "EN");
                CurrentLanguage = Language.EN;
                break;
        }
    }
}

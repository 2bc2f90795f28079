using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct TextItem
{
    public Text GUI_Text;
    public string name;
}

/// <summary>
/// Writes localized strings into the listed Text components, using each name as the key in the
/// language XML.
/// </summary>
public class SetText : MonoBehaviour
{
    /// <summary>
    /// Объекты, которым нужно заменить текст
    /// </summary>
    public TextItem[] items = new TextItem[0];   // Объекты в сцене

    // Use this for initialization
    void Start()
    {
        setTextForItems();
    }

    /// <summary>
    /// Меняем наименование кнопок на разных языках
    /// </summary>
    public void setTextForItems()
    {
        // With no LanguageManager the Inspector text stays unchanged, and entries with no Text set
        // are skipped.
        if (LanguageManager.Instance)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].GUI_Text)
                {
                    items[i].GUI_Text.text = LanguageManager.Instance.GetString(items[i].name);
                }
            }
        }
    }
}

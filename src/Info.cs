/*
 * Debug overlay that writes the current screen width, height and DPI into two child labels,
 * re-reading them every frame so resolution or rotation changes show at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Info : MonoBehaviour
{
    RectTransform info;
    Text width_height;
    Text dpi;
    // Use this for initialization
    void Start()
    {
        info = GetComponent<RectTransform>();
        // Both children must exist under this transform and carry a Text component.
        width_height = info.transform.Find("Text_WidthHeight").GetComponent<Text>();
        dpi = info.transform.Find("Text_dpi").GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        width_height.text = "wdth: " + Screen.width + " height: " + Screen.height;
        dpi.text = "dpi: " + Screen.dpi;
    }
}

/*
 * Full-screen IMGUI fade overlay: alpha starts at 1 and moves by fadeDir times fadeSpeed per
 * second in each GUI pass, clamped to 0..1, so a scene fades in by default and beginFade(1) fades
 * it back to opaque.
 */
using UnityEngine;

public class ScenesFading : MonoBehaviour
{
	public Texture2D fadeOutTexture;
	public float fadeSpeed = 0.8f;

	private int drawDepth = -1000;
	private float alpha = 1.0f;
	private int fadeDir = -1;

    void Awake()
    {
        if (!fadeOutTexture)
        {
            fadeOutTexture = Resources.Load<Texture2D>("Sprites/FadeTexture");
        }
    }
    
    void OnGUI()
	{
		alpha += fadeDir * fadeSpeed * Time.deltaTime;
		alpha = Mathf.Clamp01 (alpha);

		GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		GUI.depth = drawDepth;
		GUI.DrawTexture(new Rect(0 , 0, Screen.width, Screen.height), fadeOutTexture);
	}

	public float beginFade (int direction)
	{
		fadeDir = direction;
		return(fadeSpeed);
	}

	void onLevelWasLoaded()
	{
		beginFade (-1);
	}
}

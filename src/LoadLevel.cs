/*
 * Level-select screen: it marks the furthest reached level, locks every later button, and loads a
 * chosen scene or the main menu after the shared fade. listOfButtons is indexed by level progress,
 * so its order must match the level order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour
{
	private int levelReached;
	private Sprite LockSprite;
	private Sprite QuestionMark;

	public List<Button> listOfButtons = new List<Button>();

	// Главное меню
	private IEnumerator loadMainMenu()
	{
		float fadeTime = GameObject.Find ("ScenesFadeController").GetComponent<ScenesFading>().beginFade (1);
		yield return new WaitForSeconds (fadeTime);
		SceneManager.LoadScene ("Main menu");
	}
	// Выбранный уровень
	private IEnumerator loadLevel(string levelName)
	{
		float fadeTime = GameObject.Find ("ScenesFadeController").GetComponent<ScenesFading>().beginFade (1);
		yield return new WaitForSeconds (fadeTime);
		SceneManager.LoadScene (levelName);
	}

	public void loadSelectedLevel(string levelName)
	{
		if(SoundsControll.Instance) { SoundsControll.Instance.PlayButton(); }
		StartCoroutine(loadLevel(levelName));
	}  
	void Update()
	{
		// Возвращение в главное меню по нажатию Escape 
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			// On these mobile players the Escape key corresponds to the device back button.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				if(SoundsControll.Instance) { SoundsControll.Instance.PlayButton(); }
				StartCoroutine (loadMainMenu ());
			}
		}
	}

	void Awake()
	{
        if (!LockSprite)
        {
            LockSprite = Resources.Load<Sprite>("Sprites/Lock");
        }
        if (!QuestionMark)
        {
            QuestionMark = Resources.Load<Sprite>("Sprites/QuestionMark");
        }

        // levelReached indexes listOfButtons directly and must be below its count; e.g. a value of
        // 3 puts the question mark on button 3 and locks buttons 4 onward.
        levelReached = Achievements.GetLevelReached();
		// Для того чтобы показать что этот уровень открыт
		listOfButtons[levelReached].image.sprite = QuestionMark;

		// Выставляем все остальные не открытые уровни недоступными
		for(int i = levelReached + 1; i < listOfButtons.Count; i++) {
			// Disabling the Button component blocks clicks while the lock sprite stays visible.
			listOfButtons[i].enabled = false;
			listOfButtons[i].image.sprite = LockSprite;
		}
	}
}

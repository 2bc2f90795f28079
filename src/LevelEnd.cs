/*
 * Runs the end-of-level screen: showing the menu, toggling the bones particle effect, and moving
 * to the next level or replaying the current one after a fade. Level scenes are named by number,
 * so navigation parses the active scene name as an integer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class LevelEnd : MonoBehaviour
{	
	public Animator LevelEndMenu;
	public Animator HelpEye;
	public GameObject BonesParticle;

	public void Awake()
	{
        BonesParticle.SetActive(false);

		// Any animators set in the Inspector are overwritten by these lookups of objects by name.
		LevelEndMenu = GameObject.Find("Level End Menu").GetComponent<Animator> ();
		HelpEye = GameObject.Find("Help Eye").GetComponent<Animator>();
	}
	public void ShowMenu()
	{
		LevelEndMenu.SetBool("isHidden", false);
		HelpEye.SetBool("isHidden", true);
        DisableBonesParticle();
    }
    public void EnableBonesParticle()
    {
        HelpEye.SetBool("isHidden", true);
        BonesParticle.SetActive(true);
    }
    public void DisableBonesParticle() { BonesParticle.SetActive(false); }
	public void NextLevel()
	{
		StartCoroutine(LoadNextLevel());
	}
	public void ReplayLevel()
	{
		if(SoundsControll.Instance) { SoundsControll.Instance.PlayButton(); }

		string nameOfEvent = "LevelReplay";
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add ("level", "Level_" + SceneManager.GetActiveScene().name);
		// Sends a LevelReplay event tagged with the scene name, e.g. scene 5 sends level Level_5.
		Analytics.CustomEvent(nameOfEvent, param);

		StartCoroutine(ReplayThisLevel());
	}

	private IEnumerator LoadNextLevel()
	{
		if(SoundsControll.Instance) { SoundsControll.Instance.PlayButton(); }

		float fadeTime = GameObject.Find ("ScenesFadeController").GetComponent<ScenesFading>().beginFade (1);
		yield return new WaitForSeconds (fadeTime);

		// Scene 38 goes back to level select; any other scene loads the next number, e.g. scene 7
		// loads 7 + 1 = 8. A scene name that is not numeric makes Convert.ToInt32 throw.
		if(System.Convert.ToInt32 (SceneManager.GetActiveScene ().name) == 38) {
			SceneManager.LoadScene ("Select level");
		} else {
			SceneManager.LoadScene ((System.Convert.ToInt32 (SceneManager.GetActiveScene ().name) + 1).ToString ());
		}
	}

	private IEnumerator ReplayThisLevel()
	{
		float fadeTime = GameObject.Find ("ScenesFadeController").GetComponent<ScenesFading>().beginFade (1);
		yield return new WaitForSeconds (fadeTime);
		SceneManager.LoadScene ( (System.Convert.ToInt32 (SceneManager.GetActiveScene ().name)).ToString ());
	}
}

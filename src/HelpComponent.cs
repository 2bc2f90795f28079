/*
 * Shows a paid help screen: with at least 40 bones it opens the help images and passes -40 to the
 * shared Bones controller, otherwise it shows a need-more-bones prompt. Either way a "ShowHelp"
 * analytics event records the level and which case happened. Awake finds the animators by scene
 * object name, and Start collects the help image animators and the Bones controller, so the button
 * handlers need both to have run. Each screen change sets an animator's "isHidden" flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class HelpComponent : MonoBehaviour
{
    public Animator showHelpAnimator;
    public Animator resumeBtnAnimator;
    public Animator needMoreBonesAnimator;

    public RectTransform helpImagesParent;
    /// <summary>
    /// Every Animator on helpImagesParent or below it, collected in Start; showing and hiding the
    /// help toggles each one.
    /// </summary>
    private Animator[] helpImagesAnimator;
    // The cost of showing the help
    int writeOffBonesCost = -40;
    // The controller of the bones
    Bones bonesScript;

    void Awake()
    {
        // Replaces any Inspector assignments with objects found by exact name; GameObject.Find
        // skips inactive objects, so these must be active when the scene loads.
        needMoreBonesAnimator = GameObject.Find("Need More Bones").GetComponent<Animator>();
        showHelpAnimator = GameObject.Find("Help Eye").GetComponent<Animator>();
        resumeBtnAnimator = GameObject.Find("Button Resume").GetComponent<Animator>();

        this.helpImagesParent = GameObject.Find("Help Images").GetComponent<RectTransform>();
    }
    void Start()
    {
        this.helpImagesAnimator = this.helpImagesParent.GetComponentsInChildren<Animator>();
        bonesScript = FindObjectOfType<Bones>();
    }

    public void ShowHelpImage()
    {
        if (SoundsControll.Instance)
        {
            SoundsControll.Instance.PlayButton();
        }
        // Taps do nothing while the Bones controller reports it is running, the same flag
        // writeOffBones waits on.
        if (bonesScript.IsRun())
            return;
        // The cost is stored negative, so it is negated for the check: with 40 bones the help
        // opens, with 39 the prompt shows.
        if (bonesScript.GetBones() >= -writeOffBonesCost)
        {
            // Analytics
            string nameOfEvent = "ShowHelp";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("level", "Level_" + SceneManager.GetActiveScene().name);
            param.Add("needMoreBones", false);
            Analytics.CustomEvent(nameOfEvent, param);

            // The help screen opens at once; the coroutine only waits until the Bones controller
            // stops running.
            StartCoroutine(this.writeOffBones(writeOffBonesCost));

            showHelpAnimator.SetBool("isHidden", true);
            for (int i = 0; i < this.helpImagesAnimator.Length; i++)
            {
                this.helpImagesAnimator[i].SetBool("isHidden", false);
            }

            resumeBtnAnimator.SetBool("isHidden", false);
        }
        else
        {
            // Analytics
            string nameOfEvent = "ShowHelp";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("level", "Level_" + SceneManager.GetActiveScene().name);
            param.Add("needMoreBones", true);
            Analytics.CustomEvent(nameOfEvent, param);

            showHelpAnimator.SetBool("isHidden", true);
            needMoreBonesAnimator.SetBool("isHidden", false);
        }
    }

    /// <summary>
    /// Reverses the success path of ShowHelpImage without changing the bones count.
    /// </summary>
    public void HideHelpImage()
    {
        if (SoundsControll.Instance)
        {
            SoundsControll.Instance.PlayButton();
        }
        showHelpAnimator.SetBool("isHidden", false);

        for (int i = 0; i < this.helpImagesAnimator.Length; i++)
        {
            this.helpImagesAnimator[i].SetBool("isHidden", true);
        }

        resumeBtnAnimator.SetBool("isHidden", true);
    }

    public void SkipNeedMoreBonesMenu()
    {
        if (SoundsControll.Instance)
        {
            SoundsControll.Instance.PlayButton();
        }
        showHelpAnimator.SetBool("isHidden", false);
        needMoreBonesAnimator.SetBool("isHidden", true);
    }

    System.Collections.IEnumerator writeOffBones(int bones)
    {
        bonesScript.SetNewBones(bones);
        while (bonesScript.IsRun())
        {
            yield return null;
        }
    }
}

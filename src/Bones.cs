/*
 * Shows the saved bone count and animates it toward a new total: SetNewBones sets the target, then
 * Update moves the shown number at growthRate per second while growing the font by up to 10 points
 * and playing a sound, then shrinks the font back and saves the total once it settles.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bones : MonoBehaviour
{
    private Text    bonesTxt;
    private int     currentBones;
    private float   displayBones;
    private bool    isRun;

    private int     fontSize   = 90;
    private float   growthRate = 20;

    void Start()
    {
        bonesTxt = GetComponentInChildren<Text>();
        fontSize = bonesTxt.fontSize;

        displayBones = currentBones = GetBones();
        bonesTxt.text = currentBones.ToString();

        isRun = false;
    }

    public int GetBones()
    {
        return Achievements.GetBones();
    }

	public bool IsRun()
	{
		return isRun;
	}

	void Update()
    {
        // The shown value is truncated, so from 10 toward 15 it stops at 15.x, and from 15 toward
        // 10 it stops once below 11.
        if ((int)displayBones != currentBones)
        {
            if (bonesTxt.fontSize != fontSize + 10)
                bonesTxt.fontSize++;

            if (displayBones < currentBones)
                displayBones += growthRate * Time.deltaTime;
            else
                displayBones -= growthRate * Time.deltaTime;

            if (SoundsControll.Instance)
            {
                SoundsControll.Instance.PlayBones();
            }
        }
        else
        {
            if (bonesTxt.fontSize != fontSize)
                bonesTxt.fontSize--;
            else
            {
                // Saving waits until the font is back to size and happens once per SetNewBones
                // call.
                if (isRun)
                {
                    Achievements.SetBones(currentBones);
                    isRun = false;
                }
            }
        }

        bonesTxt.text = ((int)displayBones).ToString();

    }

    public void SetNewBones(int value)
    {
        isRun = true;
        // Adds value to the saved count, not to a pending target.
        currentBones = GetBones() + value;
    }
}

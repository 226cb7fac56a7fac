/*
 * On Start, runs a coroutine that shows "3!", "2!", "1!" and then the localized Go text, each for
 * one second. It then deactivates its own object, about four seconds in all.
 */
using UnityEngine;
using System.Collections;

public class Component_NGUI_ModalChallengeCountdown : MonoBehaviour
{
    public UILabel CountdownText;

    void Start()
    {
        StartCoroutine(StartCountdown());
    }

    IEnumerator StartCountdown()
    {
        var count = 3;
        while (count > -1)
        {
			if (count == 0)
			{
				CountdownText.text = I2.Loc.ScriptLocalization.Script.Challenge_Start_Go;
			}
            else
            {
                CountdownText.text = string.Format("{0}!", count);
            }

            yield return new WaitForSeconds(1.0f);
            count--;
        }

        gameObject.SetActive(false);
    }
}

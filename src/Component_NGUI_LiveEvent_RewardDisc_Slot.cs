/*
 * Adds a slot-machine wheel to a reward disc. Two textures, one sharp and one blurred, scroll
 * together through their UV rects. SpinTheWheel tweens that scroll with LeanTween, shows the
 * blurred texture during the fast part and lights the frame glow when the result is 0.
 */
using System;
using UnityEngine;

public class Component_NGUI_LiveEvent_RewardDisc_Slot : Component_NGUI_LiveEvent_RewardDisc
{
	public GameObject FrameGlow;
    public UITexture BlurredNumbers;
    public UITexture UnblurredImage;
	
	void Start()
	{
		FrameGlow.gameObject.SetActive(false);

		SetWheel(0.5f);
		UnblurredImage.gameObject.SetActive(true);
		BlurredNumbers.gameObject.SetActive(false);
	}

    /// <summary>
    /// Both textures get the same vertical UV offset and show half the texture height, so switching
    /// between them causes no jump.
    /// </summary>
    void SetWheel(float value)
    {
		UnblurredImage.uvRect = new Rect(0.0f, value, 1.0f, 0.5f);
        BlurredNumbers.uvRect = new Rect(0.0f, value, 1.0f, 0.5f);
    }

	public void SpinTheWheel(int targetNumber, Action onSpinComplete = null, int slotIndex = 0)
	{	
		FrameGlow.gameObject.SetActive(false);

		// A target of 0 scrolls to offset 5.0 and any other target scrolls to 5.5.
		float target_y = (targetNumber == 0) ? 5.0f : 5.5f;
        // The duration is 1.2 s plus 0.2 s per slot index plus up to 0.1 s of random time, so slot
        // 2 takes 1.6 to 1.7 s and later slots stop later.
        LeanTween.value(gameObject, 0, 1.0f, 1.2f + (slotIndex * 0.2f) + UnityEngine.Random.Range(0,0.1f))
            .setOnUpdate((float value) =>
            {
                SetWheel(value * target_y);

                if (value < 0.8f)
                {
					UnblurredImage.gameObject.SetActive(false);
					BlurredNumbers.gameObject.SetActive(true);
                }
				else
                {
					UnblurredImage.gameObject.SetActive(true);
					BlurredNumbers.gameObject.SetActive(false);
                }
            })
            .setEase(LeanTweenType.easeOutBack)
            .setOnComplete(() =>
           	{
				FrameGlow.gameObject.SetActive((targetNumber == 0));
				
				if (onSpinComplete != null)
				{
					onSpinComplete();
				}
            });
	}
}

/*
 * Slides, scales, fades or toggles a UI object in and out with DOTween, and animationDirection
 * picks the effect. Animate chooses the entry or exit path, ShowInAnimation delays the entry by
 * startDelay, and StoreAnimationBoundries sets how far the slide cases travel. Entry and exit
 * mirror each other: the entry places the object at an offset and tweens it home, and the exit
 * tweens it out to that same offset. The SCALE entry runs in two steps that ResetScale finishes,
 * using the initialScale both paths share.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TeenPatti;

public class AnimatableObject : MonoBehaviour
{
	public AnimationDirection animationDirection;
	/// <summary>
	/// Slide offset in local units. It stays 1000 until StoreAnimationBoundries replaces it;
	/// boundaries of (1920, 1080), for example, give 1920.
	/// </summary>
	private float ANIMATION_DISTANCE = 1000;

    public bool isText;
    public float animationTime = .4f;
    public float startDelay;
    private Vector3 initialScale;
    private Image image;
    private Text text;

	public void Animate(bool isShowStartAnimation)
	{
		if (isShowStartAnimation)
		{
			ShowComeAnimation();
		}
		else
		{
			ShowOutAnimation();
		}
	}

	// A screen's opening: the come animation after startDelay.
	public void ShowInAnimation()
	{
		// Invoke finds the method by its name string, so renaming ShowComeAnimation breaks this
		// call without a compile error.
		Invoke("ShowComeAnimation", startDelay);
	}

	// The screen loader's off-screen boundary: slides go at least that far.
	public void StoreAnimationBoundries(Vector2 boundries)
	{
		ANIMATION_DISTANCE = Mathf.Max(boundries.x, boundries.y);
	}

	public void ShowComeAnimation()
	{
		// HIDE has no tween at all: the entry only switches the object on, and ShowOutAnimation
		// switches it off.
		if (animationDirection == AnimationDirection.HIDE)
		{
			gameObject.SetActive(true);
		}
		else
		{
			Vector3 tempPosition;
			Vector3 rightPos;
			// rightPos holds the resting position the object returns to, and tempPosition becomes
			// the off-screen starting point.
			rightPos = tempPosition = transform.localPosition;
            // Read before the SCALE case below zeroes the scale; a zero scale left by
            // ShowOutAnimation is skipped, so it keeps the last visible scale.
            if (transform.localScale != Vector3.zero)
                initialScale = transform.localScale;

			switch (animationDirection)
			{
				case AnimationDirection.LEFT:
                    // For LEFT with a distance of 1000, an object resting at x = 50 starts from x
                    // = -950.
                    tempPosition.x += (-ANIMATION_DISTANCE);
					break;
				case AnimationDirection.RIGHT:
                    tempPosition.x += (+ANIMATION_DISTANCE);
					break;
				case AnimationDirection.TOP:
                    tempPosition.y += (+ANIMATION_DISTANCE);
					break;
				case AnimationDirection.BOTTOM:
                    tempPosition.y += (-ANIMATION_DISTANCE);
					break;
				case AnimationDirection.SCALE:
					tempPosition = transform.localScale;
                    if (transform.localScale != Vector3.zero)
                        initialScale = transform.localScale;
					transform.localScale = Vector3.zero;
					break;
                case AnimationDirection.FADE:
                    if (isText)
                    {
                        Color color = GetText().color;
                        color.a = 0;
                        GetText().color = color;
                        // Alpha is set to 0 and then faded to 1 by a zero-length tween, so the
                        // element appears at once. The return below skips the move and scale tail.
                        GetText().DOFade(1 , 0f);
                    }
                    else
                    {
                        Color color = GetImage().color;
                        color.a = 0;
                        GetImage().color = color;
                        GetImage().DOFade(1, 0f);
                    }
                    
                    return;

			}
            if (animationDirection == AnimationDirection.SCALE)
            {
                
                // Grows from zero to 0.7 of unit scale with overshoot over 0.3 s. ResetScale is
                // invoked when this tween ends and takes the object the rest of the way.
                transform.DOScale(Vector3.one * 0.7f,.3f).SetEase(Ease.OutBack);
                 
                Invoke("ResetScale", .3f);
            }
            else
            { 
                // The object jumps to the offset first, so the tween below starts from there and
                // returns it to rightPos.
                transform.localPosition = tempPosition;
                transform.DOLocalMove(rightPos, 0).SetEase(Ease.OutBack, .8f);
            }
        }
	}
    /// <summary>
    /// Second step of the SCALE entry: tweens from 0.7 to the scale that was saved before it was
    /// zeroed, over 0.2 s.
    /// </summary>
    private void ResetScale()
    {
        transform.DOScale(initialScale, .2f).SetEase(Ease.OutBack);
    }
	public void ShowOutAnimation()
	{
		if (animationDirection == AnimationDirection.HIDE)
		{
			gameObject.SetActive(false);
		}
		else
		{
			Vector3 tempPosition;
			tempPosition = transform.localPosition;
			switch (animationDirection)
			{
				case AnimationDirection.LEFT:
					tempPosition.x += (-ANIMATION_DISTANCE);
					break;
				case AnimationDirection.RIGHT:
					tempPosition.x += (+ANIMATION_DISTANCE);
					break;
				case AnimationDirection.TOP:
					tempPosition.y += (+ANIMATION_DISTANCE);
					break;
				case AnimationDirection.BOTTOM:
					tempPosition.y += (-ANIMATION_DISTANCE);
					break;
				case AnimationDirection.SCALE:
					// For SCALE this is the target scale, not a position.
					tempPosition = Vector3.zero;
					break;
                case AnimationDirection.FADE:
                    if (isText)
                    {
                        GetText().DOFade(0, .4f);
                    }
                    else
                    {
                        GetImage().DOFade(0, .4f);
                    }
                    return;

			}
            if (animationDirection == AnimationDirection.SCALE)
            {
                transform.DOScale(Vector3.zero, .4f).SetEase(Ease.InBack);
            }
            else
            {
                // Moves to the same offset the entry starts from over 0.4 s; InBack pulls back
                // slightly before leaving.
                transform.DOLocalMove(tempPosition, .4f).SetEase(Ease.InBack, .8f);
            }
        }
	}

    /// <summary>
    /// Fetches the Image on first use and caches it. FADE on a non-text object needs an Image on
    /// this GameObject.
    /// </summary>
    private Image GetImage()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }

        return image;
    }

    private Text GetText()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }

        return text;
    }
 }

/*
 * Counts consecutive perfect placements and drives the combo visuals from that streak. The
 * multiplier sprite appears from the second perfect and the arrow effects from the sixth. From the
 * eighth, it tries to resize the active block and plays particles and sound when that succeeds.
 */
using UnityEngine;

public class ComboManager : MonoBehaviour 
{
	private int perfectStreak = 0;
	public Animator comboAnim;
	public SpriteRenderer ComboMul;
	public Sprite[] comboNumbs;
	public ArrowEffect _arrowEffect;

	public Animator dieFXAnimator;

	public static ComboManager instance;

	void Awake()
	{
		instance = this;
	}

	public void OnPerfect()
	{
		perfectStreak++;	
		if(perfectStreak>1)
		{
			if(perfectStreak<21)
			{
				// Streaks 2 to 20 index comboNumbs 0 to 18, and longer streaks keep the last
				// sprite shown.
				ComboMul.sprite = comboNumbs[perfectStreak-2];
			}

			comboAnim.SetTrigger("Combo");
		}
		BlockPoints points = GameManager.instance.blockManager.GetActualBlockPoints();
		if(perfectStreak>5 && perfectStreak < 8)
		{

			_arrowEffect.PositionArrows(points.Point5,points.Point6,points.Point7,points.Point8);
			if(perfectStreak == 6)
			{
				_arrowEffect.SetTexture(1);
			}
			else if(perfectStreak == 7)
			{
				_arrowEffect.SetTexture(2);
			}
		}
		if(perfectStreak >=8)
		{
			_arrowEffect.PositionArrows(points.Point5,points.Point6,points.Point7,points.Point8);
			_arrowEffect.SetTexture(3);
			bool resized = GameManager.instance.blockManager.ResizeActualBlock();
			if(resized)
			{
				_arrowEffect.ShootParticles(points.BottomCenter);
				AudioManager.instance.OnBlockResize();
			}
		}
	}

	public void DieFlash()
	{
		dieFXAnimator.SetTrigger("DieFXFlash");
	}

	public void OnNotPerfect()
	{
		// The Drop trigger fires only when a combo of 2 or more is broken.
		if(perfectStreak>1)
		{
			comboAnim.SetTrigger("Drop");
		}
		perfectStreak = 0;
	}
}

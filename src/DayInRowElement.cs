/*
 * Shows one day of a daily streak. Awake starts it dimmed at half alpha with the inactive arrow
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayInRowElement : MonoBehaviour 
{
	private Animation _animation;

	[SerializeField]
	private Image _chip;
	[SerializeField]
	private GameObject 	_activeArrow;
	[SerializeField]
	private GameObject _inActiveArrow;

	void Awake()
	{
		_animation = GetComponent<Animation>();
		// Changes only alpha and keeps the chip's tint.
		_chip.color = new Color (_chip.color.r, _chip.color.g, _chip.color.b, 0.5f);
		// Arrows are swapped only when both are assigned; either may be left empty.
		if (_activeArrow != null && _inActiveArrow != null) 
		{
			_inActiveArrow.SetActive (true);
			_activeArrow.SetActive (false);
		}
	}

	/// <summary>
	/// Brings the chip to full alpha, plays "ChipShow" and shows the active arrow. Needs an
	/// Animation component that holds that clip.
	/// </summary>
	public void ShowDay ()
	{
		_chip.color = new Color (_chip.color.r, _chip.color.g, _chip.color.b, 1f);
		_animation.Play ("ChipShow");
		if (_activeArrow != null && _inActiveArrow != null) 
		{
			_inActiveArrow.SetActive (false);
			_activeArrow.SetActive (true);
		}
	}

	/// <summary>
	/// Same as ShowDay but plays the "ChipShowAndHide" clip.
	/// </summary>
	public void ShowAndHideDay ()
	{
		_chip.color = new Color (_chip.color.r, _chip.color.g, _chip.color.b, 1f);
		_animation.Play ("ChipShowAndHide");
		if (_activeArrow != null && _inActiveArrow != null) 
		{
			_inActiveArrow.SetActive (false);
			_activeArrow.SetActive (true);
		}
	}

}

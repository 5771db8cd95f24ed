/*
 * Fills one daily tile with day label, count and sprite; the final assignment sets the sprite even
 * when _img is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyItemView : BaseView {

	public GameObject selectedBorder;
	public Text dayText;
	public Text itemCount;
	public Image dailyImage;

	public void SetItem(string _text, string _count, Sprite _img)
	{
		if(_img != null)
			dailyImage.sprite = _img;

		itemCount.text = _count;
		dayText.text = _text;
		dailyImage.sprite = _img;
	}

	public void LoadView()
	{
	}
}

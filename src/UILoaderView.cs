/*
 * Fills the loading screen from a level model. Campaign levels get a localized mission line and a
 * chapter picture, other levels get a fixed PVP text, and a null model gets empty text and no
 * picture.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoaderView : BaseView
{
    public Text loadingText;
    public Image image;
    public Text pvpTimer;

	public UILoaderView ()
	{
        
    }



	public void Init(LevelLoadModel model)
	{
		// Keeps this object alive through scene loads, even when Init returns early for a null
		// model.
		DontDestroyOnLoad(gameObject);
		if (model == null)
		{
			loadingText.text = "";
			image.gameObject.SetActive(false);
			return;
		}

		if (model.ChapterNum > 0 && model.LevelNum > 0)
		{
			// For example, chapter 2 mission 3 reads ui.loadingscreen.Chapter2.Mission3 and loads
			// Textures/UI/loading/2. An empty result hides the text.
			string str = texts.GetLocalizationText("ui.loadingscreen.Chapter" + model.ChapterNum + ".Mission" + model.LevelNum);
			if (!string.IsNullOrEmpty(str))
			{
				if (!loadingText.enabled) loadingText.enabled = true;
				loadingText.text = str;
			}
			else loadingText.enabled = false;
			image.gameObject.SetActive(true);
			image.sprite = Resources.Load<Sprite>("Textures/UI/loading/" + model.ChapterNum);
            

		}
        else
        {
            loadingText.text = "PVP Loading Level";
            image.gameObject.SetActive(false);

        }

    }

	public void LoadView ()
	{
	}

	public void RemoveView ()
	{
	}
}

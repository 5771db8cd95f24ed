/*
 * Describes which scene to load and whether to skip loading the helper and the player.
 */
using UnityEngine;

public class LevelLoadModel
{

	public int ChapterNum = -1;
	public int LevelNum = -1;
    public bool dontLoadHelper = false;
    public bool dontLoadPlayer = false;
	public string ResultLevelName = "main";

	public LevelLoadModel(string LevelName, bool dontLoadHelper = true, bool dontLoadPlayer = false)
	{
		ChapterNum = -1;
		LevelNum = -1;
        this.dontLoadHelper = dontLoadHelper;
        this.dontLoadPlayer = dontLoadPlayer;
		ResultLevelName = LevelName;
	}

	public LevelLoadModel(int ChapterNum, int LevelNum, bool dontLoadHelper = false, bool dontLoadPlayer = false)
	{
		this.ChapterNum = ChapterNum;
		this.LevelNum = LevelNum;
        this.dontLoadHelper = dontLoadHelper;
        this.dontLoadPlayer = dontLoadPlayer;
		// Numbered levels map to a scene name, so (2, 5) gives "Chapter2Level5"; the name-based
		// constructor keeps chapter and level at -1 and skips the helper by default.
		this.ResultLevelName = "Chapter" + this.ChapterNum + "Level" + this.LevelNum;
	}
}

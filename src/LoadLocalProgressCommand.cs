/*
 * Loads the user's local save and pushes the last played character into CharacterBuildModel; it
 * expects lastPlayedCharacterId to be a valid index into characters.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class LoadLocalProgressCommand : BaseCommand
{

    [Inject]
    public CharacterBuildModel charModelSingleton { get; private set; }

    public override void Execute()
    {
        SaveLoadDelete.Load(SaveLoadDelete._user.name);
        charModelSingleton.UpdateField(SaveLoadDelete._user.characters[SaveLoadDelete._user.lastPlayedCharacterId]);
    }
}

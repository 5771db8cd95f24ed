using UnityEngine;
using System.IO;

public class SaveLocalizationCommand : BaseCommand
{
    public override void Execute()
    {
        Log.Write("SaveLocalizationStart");
        Retain();
        Savelocalization();
    }

    private void Savelocalization()
    {
        string fullPath = Application.dataPath + "/" + "Resources/XML/Localization.csv";

        Log.Write(fullPath);

        // Overwrites the CSV under the project's Assets folder, whose path is writable only in the
        // editor; Release runs only if the write succeeds. Nothing is written when
        // UpdateLocalizatiobData had no address to fetch from.
        if (texts.wwwlocalization != null)
            File.WriteAllBytes(fullPath, texts.wwwlocalization.bytes);

        Log.Write("SaveLocalizationEnd");
        
        Release();
    }

}

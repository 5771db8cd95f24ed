/*
 * Packet 05 sends a new character's name, looks and class choices in a fixed field order, then
 * reads back one result string.
 */
using UnityEngine;

public class CreateCharPacketPacket_05 : Packet
{
    public string name;
    public string gender;
    public string race;
    public string corporation;
    public string skillClass;

    public int faceID;
    public int hairID;
    public string faceColor;
    public string hairColor;

    public string result = string.Empty;

    public CreateCharPacketPacket_05()
    {
        packetID = "05";
    }

    public override void RecivePacket()   // Прием пакета
    {
        base.RecivePacket();
        result = getString();
    }

    public override void SendPacket()     // Функция Отправки пакета на сервер
    {
        // The server reads fields by position, so this order of five strings, two ints and two
        // strings must match its parser. Every string must be non-null, because append reads its
        // Length.
        append(name);
        append(gender);
        append(race);
        append(corporation);
        append(skillClass);

        append(faceID);
        append(hairID);
        append(faceColor);
        append(hairColor);

        base.SendPacket();              // Отправить пакет (Отправить буфер) на сервер!
    }
}

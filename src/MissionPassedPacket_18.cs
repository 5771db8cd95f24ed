using UnityEngine;

/// <summary>
/// Message 18: sends the mission ID; the reply carries a level name, stored privately.
/// </summary>
public class MissionPassedPacket_18 : Packet
{
    public int missionId;
    private string levelName;

    public MissionPassedPacket_18()
    {
        packetID = "18";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();            // Обработать Пакет на стороне клиента
        levelName = getString();
        
    }
    public override void SendPacket()
    {
        append(missionId);
        base.SendPacket();              //Отправить пакет (Отправить буфер) на сервер!
    }
}

/// <summary>
/// Message 17: carries only the ID, both ways.
/// </summary>
public class LogOutPacket_17 : Packet
{
    public LogOutPacket_17()
    {
        packetID = "17";
    }

    public override void RecivePacket()
    {
        base.RecivePacket();            // Обработать Пакет на стороне клиента
    }
    
    public override void SendPacket()
    {
        base.SendPacket();              //Отправить пакет (Отправить буфер) на сервер!
    }
}

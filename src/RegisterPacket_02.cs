/// <summary>
/// Message 02: email, then password; the reply is one result string.
/// </summary>
public class RegisterPacket_02 : Packet
{
    public string email;
    public string password;

    public string result = string.Empty;

    public RegisterPacket_02()
    {
        packetID = "02";
    }

    public override void RecivePacket()   // Прием пакета
    {
        base.RecivePacket();
        result = getString();
    }
    public override void SendPacket()     // Функция Отправки пакета на сервер
    {
        append(email);
        append(password);
        base.SendPacket();              // Отправить пакет (Отправить буфер) на сервер!
    }
}

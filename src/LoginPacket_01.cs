/// <summary>
/// Message 01: email, then password, each length-prefixed; the reply is one result string.
/// </summary>
public class LoginPacket_01 : Packet    // Пакет отправляет данные о том, что человек хочет зайти в игру, и принимают данные, пошел ли он в игру или нет.
{
    public string email;
    public string password;

    public string result = string.Empty;

    public LoginPacket_01()
    {
        packetID = "01";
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

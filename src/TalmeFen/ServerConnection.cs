/*
 * Keeps one client connection to a game server over Unity's NetworkTransport and routes replies to
 * UI screens. The Server coroutine runs once per frame: while connected it sends every queued byte
 * array on the reliable channel, then it polls one network event. Incoming data is decoded as
 * UTF-8, and its first two characters choose which static buffer of another class receives the
 * whole message. When our connection drops, a new Connect starts and reconnecting is set; the next
 * connect then sends a reconnect packet and waits for the reply in reconBuffer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;

namespace TalmeFen
{
    public class ServerConnection : MonoBehaviour
    {
        ReconnectPacket_11 recon_packet;

        /// <summary>
        /// Static, so they are shared by every instance; Server and OnApplicationExit use them for
        /// each send, receive and disconnect.
        /// </summary>
        public static int hostId;
        public static int myConnectionId;
        public static int myReiliableChannelId;
        public static int myUnreliableChannelId;

        public string serverIp;
        public int serverPort;

        private bool initialized = false;
        public bool connected = false;

        /// <summary>
        /// Флаг, показывающий что клиент пытается поддерживить соединение
        /// </summary>
        public static bool reconnecting = false;

        /// <summary>
        /// Filled by the Server loop when a message with header 11 arrives; WaitForReconnect polls
        /// it until it is no longer empty.
        /// </summary>
        public static string reconBuffer = string.Empty;

        /// <summary>
        /// Очередь отправки данных
        /// </summary>
        public static List<byte[]> sendQuery = new List<byte[]>();

        /// <summary>
        /// The count includes this instance, so a result above one means a connection object
        /// already exists, and this whole game object is then destroyed at once.
        /// </summary>
        void Awake()
        {
            if (FindObjectsOfType<ServerConnection>().Length > 1) DestroyImmediate(gameObject);
        }

        void KeepAlive()
        {
            KeepAlivePacket_16 p = new KeepAlivePacket_16();
            p.SendPacket();
        }

        IEnumerator Server()
        {
            int recHostId;
            int recConnectionId;
            int recChannelId;

            byte[] recBuffer = new byte[1024];
            int bufferSize = 1024;
            int dataSize;
            byte error;
            while (true)
            {
                // A fresh buffer on each pass keeps bytes of a longer earlier message from
                // trailing after a shorter one.
                recBuffer = new byte[1024];
                // Queued packets wait while there is no connection and go out in order once one
                // exists.
                if (sendQuery.Count > 0 && connected)
                {
                    foreach (byte[] packet in sendQuery)
                    {
                        Log.Write("Sending data");
                        NetworkTransport.Send(hostId, myConnectionId, myReiliableChannelId, packet, packet.Length, out error);
                    }
                    // The list is replaced after sending, so the next pass starts with an empty
                    // queue.
                    sendQuery = new List<byte[]>();
                }

                // Receive returns one event per pass, so each frame handles at most one incoming
                // message. Event types without a case do nothing.
                NetworkEventType recData = NetworkTransport.Receive(out recHostId, out recConnectionId, out recChannelId, recBuffer, bufferSize, out dataSize, out error);
                switch (recData)
                {
                    case NetworkEventType.DataEvent:
                        // The whole 1024-byte buffer is decoded, not just dataSize bytes, so the
                        // string holds NUL characters after the payload. Example: a message
                        // starting with 06 goes to Shop.weaponBuffer.
                        string msg = Encoding.UTF8.GetString(recBuffer);
                        Log.Write("Got: " + msg);
                        string header = msg.Substring(0, 2);
                        if (header == "01")
                        {
                            LoginMenuUIManager.login_buffer = msg;
                        }
                        else if (header == "02")
                        {
                            LoginMenuUIManager.register_buffer = msg;
                        }
                        else if (header == "03")
                        {
                            MainMenuUIManager.resumeGame_buffer = msg;
                        }
                        else if (header == "04")
                        {
                            CharSelect.charSelect_buffer = msg;
                        }
                        else if (header == "05")
                        {
                            ClassScreenUIManager.createPlayerInfo_buffer = msg;
                        }
                        else if (header == "06")
                        {
                            Shop.weaponBuffer = msg;
                        }
                        else if (header == "07")
                        {
                            Shop.shopActionResult = msg;
                        }
                        else if (header == "09")
                        {
                            Shop.armorBuffer = msg;
                        }
                        else if (header == "10")
                        {
                            // Header 10 makes the client close its own connection.
                            NetworkTransport.Disconnect(hostId, myConnectionId, out error);
                        }
                        else if (header == "11")
                        {
                            reconBuffer = msg;
                        }
                        else if (header == "12")
                        {
                            MainMenuUIManager.charcount_buffer = msg;
                        }
                        else if (header == "13")
                        {
                            NameUIManager.buffer = msg;
                        }
                        else if (header == "14")
                        {
                            Shop.miscWarBuffer = msg;
                        }
                        else if (header == "18")
                        {

                        }
                        else if (header == "19")
                        {
                            CharSelect.charDelResult = msg;
                            Log.Write("Deleteed char msg accepted in global!", msg);
                        }
                        break;
                    case NetworkEventType.ConnectEvent:
                        Log.Write("Connect event");
                        // Only an event for our own connection id counts; any other id is just
                        // logged.
                        if (myConnectionId == recConnectionId)
                        {
                            Log.Write("We connected to server");
                            connected = true;
                            if (reconnecting)
                            {
                                
                                // A reconnect packet is sent only when a user name or a player
                                // name is set. The player name goes in only when the current
                                // screen is none of userName, ChoseGenderAndRace, Corporation,
                                // Appearance or mainMenu; on those screens it is sent empty.
                                if (GlobalData.userName != string.Empty || GlobalData.playerName != string.Empty)
                                {
                                    recon_packet = new ReconnectPacket_11();
                                    recon_packet.userName = GlobalData.userName;
                                    if (UIManager.instance.currScreen != UIManager.instance.userName 
                                        && UIManager.instance.currScreen != UIManager.instance.ChoseGenderAndRace 
                                        && UIManager.instance.currScreen != UIManager.instance.Corporation 
                                        && UIManager.instance.currScreen != UIManager.instance.Appearance 
                                        && UIManager.instance.currScreen != UIManager.instance.mainMenu)
                                    {
                                        recon_packet.playerName = GlobalData.playerName;
                                    }
                                    else recon_packet.playerName = string.Empty;
                                    recon_packet.SendPacket();
                                    // reconnecting stays true until WaitForReconnect receives an
                                    // OK reply.
                                    StartCoroutine(WaitForReconnect());
                                }
                                
                            }
                        }
                        else
                        {
                            Log.Write("Someone has connected to us! O_o");
                        }
                        break;
                    case NetworkEventType.DisconnectEvent:
                        Log.Write("Disconnect event. error: " + ((NetworkError)error).ToString());
                        Log.Write("Connect event");
                        if (myConnectionId == recConnectionId)
                        {
                            Log.Write("We can't connect to server! :(");
                            connected = false;
                            // Setting reconnecting makes the next ConnectEvent send the reconnect
                            // packet. Connect returns a new connection id, which replaces the old
                            // one so that later events match it.
                            reconnecting = true;
                            myConnectionId = NetworkTransport.Connect(hostId, serverIp, serverPort, 0, out error);
                        }
                        else
                        {
                            Log.Write("Someone has disconnected from us! O_o");
                        }
                        break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        void OnApplicationExit()
        {
            byte error;
            // Closes the connection using the stored host and connection ids.
            NetworkTransport.Disconnect(hostId, myConnectionId, out error);
        }

        IEnumerator WaitForReconnect()
        {
            // Checks every 0.1 seconds and keeps waiting for as long as no reply has arrived.
            while (ServerConnection.reconBuffer == string.Empty)
                yield return new WaitForSeconds(0.1f);
            recon_packet.reciveBuffer = ServerConnection.reconBuffer;
            recon_packet.RecivePacket();
            // Only an exact "OK" result clears reconnecting; any other result leaves it set.
            if (recon_packet.result.Equals("OK")) { ServerConnection.reconnecting = false; }
        }
    }


}

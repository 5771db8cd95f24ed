/*
 * Holds one push notification's time, message, data string and sound settings; every constructor
 * argument except the time has a default.
 */
using System;

public class PushNotificationData 
{
	public  DateTime time;
	public  string message;
	public  string data;
    public  string setSoundName; 
    public  bool useSound;

	public PushNotificationData(DateTime _time, string _message = "Your Notification Text", string _data = "some_test_data"
        , string _setSoundName = "purchase_ok.wav", bool _useSound = true  )
	{
        time = _time;
        message = _message;
        data = _data;
        setSoundName = _setSoundName;
        useSound = _useSound;
	}

}

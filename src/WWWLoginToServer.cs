using UnityEngine;
using SimpleJSON;

/// <summary>
/// Logs the player in, registering a new user first when no user id is stored.
/// </summary>
public class WWWLoginToServer : BaseCommand 
{
  public override void Execute()
  {
    // Retained across the chain of async requests; the success path and every error path
    // call Release.
    Retain();
    
    // если игрок уже залогинен, то не посылаем команду еще раз
    if(networkCache.isLoginToServer)
    {
      Log.Write("alredy logined", "");
      Release();
      return;
    }
	
	  // сбрасываем комнату, если она была
    if(networkCache.ActivePVProom > 0)
    {
		  networkCache.isNetworking = false;
		  networkCache.ActivePVProom = -1;
    }
	
    JSONClass json = new JSONClass ();
  
		// "hi" is sent first, and login or registration starts only if it returns no errors.
		dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("hi", json, result =>
		{
			if(result.jsonNode["errors"] != null){
				Log.Error("Server ERROR:" + result.jsonNode["errors"].ToString());
				Release();
			}
			else{
				// A positive stored id means an existing account; otherwise a new one is
				// registered.
				if (networkCache.user_id > 0) {
					JSONClass json2 = new JSONClass();
					
					json2.Add("user_id", new JSONData(networkCache.user_id));
					
					dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("auth/login", json2, resultlogin => {
						if(resultlogin.errorResult){
							Log.Error("Server ERROR:" + WWWResult.lastServerError);
							
							// сбрасываем ид пользователя, так как с ним войти не удалось
							networkCache.user_id = -1;
							networkCache.isLoginToServer = false;
							
							Log.Write("cant logined", "");
							
							Release();
						}
						else{
							Login ();
						}
					}));
				}
				else{
					JSONClass json3 = new JSONClass();
					
					dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("auth/register", json3, resultregister => 
					{
						if(resultregister.errorResult){
							Log.Error("Server ERROR:" + WWWResult.lastServerError);
							Release();
						}
						else{
							try
							{
								// If the id cannot be parsed, the login is abandoned.
								networkCache.PlayerServerID = int.Parse(resultregister.jsonNode["user_id"].Value);
							}
							catch(System.Exception e)
							{
								Log.Write(e.ToString(), "");
								Release();
								return;
							}
							networkCache.user_id = networkCache.PlayerServerID;
							
							JSONClass json2 = new JSONClass();
							
							json2.Add("user_id", new JSONData(networkCache.user_id));
							
							dispatcher.Dispatch (EventGlobal.E_Www, new WWWModel ("auth/login", json2, resultlogin => {
								if(resultlogin.errorResult){
									Log.Error("Server ERROR:" + WWWResult.lastServerError);
									Release();
								}
								else{
									Login ();
								}
							}));
						}
					}));
				}
			}
			
		}));
  }
  
  /// <summary>
  /// Marks the session as logged in and ends the command.
  /// </summary>
  private void Login()
  {
    networkCache.isLoginToServer = true;
    
    Log.Write("login", "");
    
    Release();
  }
}

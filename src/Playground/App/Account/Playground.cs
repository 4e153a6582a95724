/*
 * Authenticates a username-and-password account against the game server over HTTPS and keeps the
 * credentials in PlayerPrefs between runs. Start posts them as JSON to the creation or validation
 * endpoint, and SaveLocalData runs only after HandleLoginResponse accepts the reply. linkToken and
 * genCode send the same JSON and read the text reply as comma-separated fields, where a first
 * field of "failed" means rejection. Saving, loading and deleting all work on the same four
 * PlayerPrefs keys and then defer to the base class.
 */
using UnityEngine;
using Playground.Transport;
using Playground.Utils;

namespace Playground.App.Account
{
  public class Playground : Account
  {
    /// <summary>
    /// Restores any stored credentials at construction, so an account built this way can call Start
    /// without setting Name and Pass.
    /// </summary>
    public Playground() : base()
    {
      LoadLocalData();
    }

    /// <summary>
    /// Takes credentials directly without reading PlayerPrefs; nothing is stored until a login is
    /// accepted.
    /// </summary>
    public Playground(string name, string pass)
    {
      Name = name;
      Pass = pass;
    }

    public string Name { get; set; }

    public string Pass { get; set; }

    /// <summary>
    /// Accepts only text shaped like "0::::A;;;;B" with A and B non-empty: the outer split must
    /// give exactly two parts with "0" first, and the second part must split into exactly two.
    /// Empty entries are dropped, so "0::::::::A;;;;B" also passes, while "1::::A;;;;B", "0::::A"
    /// and null return false.
    /// </summary>
    public static bool ValidateKeyChainData(string data)
        {
		bool validated = false;

		if(data != null){
			string[] seperators = {"::::"};
			string[] components = data.Split(seperators, System.StringSplitOptions.RemoveEmptyEntries);

			if(components.Length == 2 && components[0] == "0"){
				string[] seperators2 = {";;;;"};
				string[] components2 = components[1].Split(seperators2, System.StringSplitOptions.RemoveEmptyEntries);

				validated = components2.Length == 2 && components2[0] != string.Empty && components2[1] != string.Empty;
			}
		}
		return validated;
	}

    public override void Start(ReqDel d = null)
    {
      Debug.Log("[Quavator SDE Account Playground] Authorization Started.");

      var self = this;
      // Load from local storage if necessary
      if (Name == null) LoadLocalData();

      // Checked after the reload because stored credentials may be absent; the callback then gets
      // INVALID_STATE and no request is sent.
      if (Name == null || Pass == null)
      {
        Debug.LogError("[Quavator SDE Account Playground] Authorization Failed:  Null username and/or password");
        if (d != null)
          d.Invoke(Error.INVALID_STATE);
        return;
      }

      // Send post request for account creation or login
      string req = "";
		// Values pass through JsonSerializer so quotes or backslashes in the name or password are
		// escaped instead of breaking the JSON.
		string body = "{\"type\":" + (int)AccountType.PLAYGROUND + ",\"name\":" + System.Text.Json.JsonSerializer.Serialize(Name) + ",\"pass\":" + System.Text.Json.JsonSerializer.Serialize(Pass) + "}";

      if (Create)
      req = CreateEndpoint;
      else
      req = ValidateEndpoint;

		string url = "https://";
		url = url + Manager.ServerIP;

		int port = 443;

		Http.Post (url, port, req, System.Text.Encoding.UTF8.GetBytes (body), 
			(data, err) => 
			{	
				// A transport error skips response handling, so nothing is saved and the callback
				// receives that transport error.
				if(err == Error.NONE)
				{
					Debug.Log("[Quavator SDE Account Playground] Authorization Success");

					// Handle different responses from the server + update / store data locally
					err = HandleLoginResponse(data);

					// Only an accepted login persists the credentials sent.
					if (err == Error.NONE)
						self.SaveLocalData();
				}
				else
					Debug.LogError("[Quavator SDE Account SDE] Authorization Failed:  Error " + err);
					

				if (d != null)
					d(err);
			}
		);
    }

	public override AccountType GetAccountType()
	{
		return AccountType.PLAYGROUND;
	}

	public override string GetAccountKey()
	{
		return Name;
	}

	public override string GetLinkInfo()
	{
		return "{\"type\":" + (int)GetAccountType() + ",\"name\":" + System.Text.Json.JsonSerializer.Serialize(Name) + ",\"pass\":" + System.Text.Json.JsonSerializer.Serialize(Pass) + "}";
	}

	/// <summary>
	/// Sends the credentials plus the given code; a reply whose first comma-separated field is
	/// "failed" becomes PLAYER_LOGIN_FAILED, and any other reply counts as success.
	/// </summary>
	public  void linkToken(string code, ReqDel d = null)
	{
		Debug.LogError ("[Quavator SDE Account SDE] LinkToken Started");
		string req = LinkTokenEndpoint;
		string body = "{\"type\":" + (int)GetAccountType() + ",\"name\":" + System.Text.Json.JsonSerializer.Serialize(Name) + ",\"pass\":" + System.Text.Json.JsonSerializer.Serialize(Pass) + ", \"code\":" + System.Text.Json.JsonSerializer.Serialize(code) + "}";

		string url = "https://";
		url = url + Manager.ServerIP;

		int port = 443;

		Http.Post (url, port, req, System.Text.Encoding.UTF8.GetBytes (body), 
			(data, err) => 
			{
				if(err == Error.NONE)
				{
					string res = System.Text.Encoding.Default.GetString(data);
					var split = res.Split(',');

					if(string.Equals("failed", split[0])){
						Debug.LogError ("[Quavator SDE Account SDE] LinkToken Failed By Server");
						err = Error.PLAYER_LOGIN_FAILED;
					}else{
						Debug.LogError ("[Quavator SDE Account SDE] LinkToken Success");
					}
				}
				else
					Debug.LogError ("[Quavator SDE Account SDE] LinkToken Failed With Error: "+ err );


				if (d != null)
					d(err);
			}
		);
	}

	/// <summary>
	/// On success the second comma-separated field of the reply becomes the token, e.g. "x,ab12"
	/// yields "ab12". The token stays null whenever the error is not NONE, and a "failed" reply is
	/// reported as INVALID_ACCOUNT.
	/// </summary>
	public  void genCode(ReqStringDel  d = null)
	{
		Debug.LogError ("[Quavator SDE Account SDE] GenCode started");
		string req = GenTokenEndpoint;
		string body = "{\"type\":" + (int)AccountType.PLAYGROUND + ",\"name\":" + System.Text.Json.JsonSerializer.Serialize(Name) + ",\"pass\":" + System.Text.Json.JsonSerializer.Serialize(Pass) + "}";

		string url = "https://";
		url = url + Manager.ServerIP;

		int port = 443;

		Http.Post (url, port, req, System.Text.Encoding.UTF8.GetBytes (body), 
			(data, err) => 
			{
				string token = null;
				if(err == Error.NONE)
				{
					string res = System.Text.Encoding.Default.GetString(data);
					var split = res.Split(',');

					if(string.Equals("failed", split[0])){
						Debug.LogError ("[Quavator SDE Account SDE] GenCode Failed");
						err = Error.INVALID_ACCOUNT;
					}else{
						Debug.LogError ("[Quavator SDE Account SDE] GenCode Success");	
						token = split[1];
					}		

				}

				if (d != null)
					d(token, err);
			}
		);
	}

  public override void DeleteLocalData()
  {
    PlayerPrefs.DeleteKey("playground_M1");
    PlayerPrefs.DeleteKey("playground_M2");
    PlayerPrefs.DeleteKey("playground_M3");
    PlayerPrefs.DeleteKey("playground_M4");
    base.DeleteLocalData();
  }

  public override void SaveLocalData()
  {
    // Get salt used for encryption
    string saltHex = Crypto.SaltGen(64);
    // A fresh salt and nonce are made on every save and shared by both values; they are stored
    // next to the ciphertexts because LoadLocalData needs the same pair to decrypt.
    string nonce = Crypto.SaltGen(64);

    string encName = Crypto.Encrypt(Name, nonce, saltHex);
    string encPass = Crypto.Encrypt(Pass, nonce, saltHex);
    PlayerPrefs.SetString("playground_M1", saltHex);
    PlayerPrefs.SetString("playground_M2", nonce);
    PlayerPrefs.SetString("playground_M3", encName);
    PlayerPrefs.SetString("playground_M4", encPass);
    base.SaveLocalData();
  }

  public override void LoadLocalData()
  {
    // Get salt used for encryption
    string saltHex = PlayerPrefs.GetString("playground_M1");
    // Reads the keys SaveLocalData wrote and overwrites Name and Pass with whatever Decrypt
    // returns.
    string nonce = PlayerPrefs.GetString("playground_M2");
    string encName = PlayerPrefs.GetString("playground_M3");
    string encPass = PlayerPrefs.GetString("playground_M4");

    string name = Crypto.Decrypt(encName, nonce, saltHex);
    string pass = Crypto.Decrypt(encPass, nonce, saltHex);
    Name = name;
    Pass = pass;
  }
  }
}

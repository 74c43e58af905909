// Stands in for the game's server: an HTTP server on 127.0.0.1 that answers POST /?api=NAME in the
// protocol of Zenlavan/WebAPI/APIConnection.cs from one JSON file per API (data/NAME.json, the
// result_data of a fixed player in decoded form; StartQuest may have one per quest, data/StartQuest_MAP_PART_QUEST.json),
// and serves the download files for GET by their path under
// data/ (a pack's file list is made from the files of its folder).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using LitJson;
using Zenlavan;
using App.UserData;
using Zenlavan.WebAPI.Response;

public static class GameServer
{
	const string SESSION_KEY = "stubsessionkey";
	const string SESSION_ID = "stubsessionid";
	const string FILE_LIST_NAME = "ODIJWLQXQNZHBK3J33VCS5BSV9";	// Download シーンのファイル一覧

	// マスターデータ: data は暗号化して { version, dataSize, dataStream } で返す
	static readonly HashSet<string> MasterApis = new HashSet<string> {
		"GetQuestList", "GetMaterialList", "GetCharaList", "GetGachaList", "GetCardSupportList", "GetCardOrnamentList",
		"GetCardSpatkList", "GetCardExatkList", "GetEnemyList", "GetEnemyAttackList", "GetMainMenuList", "GetCardEvolutionList",
		"GetMapList", "GetPartList", "GetCardLevelUpList", "GetQuestBattleList",
	};

	static HttpListener _listener;
	static string _dataDir;
	static JsonData _user;		// GetUserData: InitGame, SetNickname, SetTutorialStep, ContinueQuest, GetLoginBonus が書き換える
	static string _userFile;	// _user を保存するファイル (null なら保存しない)

	public static int Port { get; private set; }

	public static void Main( string[] args )
	{
		string env = Environment.GetEnvironmentVariable( "GAMESERVER_PORT" );
		Start( args.Length > 0 ? int.Parse( args[0] ) : !string.IsNullOrEmpty( env ) ? int.Parse( env ) : 8765 );
		Console.WriteLine( "GameServer listening on http://127.0.0.1:{0}/", Port );
		Thread.Sleep( Timeout.Infinite );
	}

	// userFile: where the player's data is kept between runs (the fixed player's file when it doesn't exist yet)
	public static void Start( int port, string userFile = null )
	{
		_dataDir = Path.Combine( AppContext.BaseDirectory, "data" );
		_userFile = userFile;
		_user = JsonMapper.ToObject( File.ReadAllText( userFile != null && File.Exists( userFile ) ? userFile : Path.Combine( _dataDir, "GetUserData.json" ) ) );
		Port = port;
		_listener = new HttpListener();
		_listener.Prefixes.Add( string.Format( "http://127.0.0.1:{0}/", port ) );
		_listener.Start();
		var listener = _listener;
		new Thread( () => serve( listener ) ) { IsBackground = true }.Start();
	}

	static void saveUser()
	{
		if( _userFile != null ) File.WriteAllText( _userFile, _user.ToJson() );
	}

	public static void Stop()
	{
		if( _listener == null ) return;
		_listener.Close();
		_listener = null;
	}

	static void serve( HttpListener listener )
	{
		while( listener.IsListening ){
			HttpListenerContext ctx;
			try {
				ctx = listener.GetContext();
			} catch( Exception ){
				return;
			}
			try {
				handle( ctx );
			} catch( Exception e ){
				Console.Error.WriteLine( "GameServer: {0}", e );
				ctx.Response.StatusCode = 500;
			}
			ctx.Response.Close();
		}
	}

	static void handle( HttpListenerContext ctx )
	{
		var req = ctx.Request;
		string api = req.QueryString["api"];
		byte[] body;
		if( req.HttpMethod == "POST" && api != null ){
			NameValueCollection form;
			using( var reader = new StreamReader( req.InputStream, Encoding.UTF8 ) ){
				form = HttpUtility.ParseQueryString( reader.ReadToEnd() );
			}
			body = Encoding.UTF8.GetBytes( answer( api, form, string.Format( "http://127.0.0.1:{0}", req.Url.Port ) ) );
			ctx.Response.ContentType = "application/json; charset=utf-8";
		} else {
			string path = Path.Combine( _dataDir, req.Url.AbsolutePath.TrimStart( '/' ) );
			if( Path.GetFileName( path ) == FILE_LIST_NAME ){
				body = fileList( Path.GetDirectoryName( path ) );
			} else if( File.Exists( path ) ){
				body = File.ReadAllBytes( path );
			} else {
				ctx.Response.StatusCode = 404;
				return;
			}
		}
		ctx.Response.OutputStream.Write( body, 0, body.Length );
	}

	/// <summary>
	/// パックのファイル一覧: "FL" + フォルダ内のファイルの「名前,サイズ,md5」の行 (一覧のファイル名を鍵に暗号化)。フォルダが無ければ空
	/// </summary>
	static byte[] fileList( string dir )
	{
		var list = new StringBuilder( "FL" );
		if( Directory.Exists( dir ) ){
			foreach( string file in Directory.GetFiles( dir, "*", SearchOption.AllDirectories ) ){
				byte[] bytes = File.ReadAllBytes( file );
				list.AppendFormat( "{0},{1},{2}\n", Path.GetRelativePath( dir, file ).Replace( '\\', '/' ), bytes.Length, PluginInterface.CalcMD5( bytes, 0 ) );
			}
		}
		byte[] data = Encoding.ASCII.GetBytes( list.ToString() );
		PackUtility.CryptDataFromKey( true, data, 2, data.Length - 2, FILE_LIST_NAME );
		return data;
	}

	/// <summary>
	/// API の応答: result, result_info (空で成功), result_code, セッション, result_data (JSON 文字列)
	/// </summary>
	static string answer( string api, NameValueCollection form, string baseUrl )
	{
		var res = new JsonData();
		res["result"] = "1";
		res["result_info"] = string.Empty;
		res["result_code"] = 0;
		res["session_key"] = SESSION_KEY;
		res["session_id"] = SESSION_ID;
		string data = null;
		lock( _user ){
			switch( api ){
			case "GetApiEndpoint":
				var ep = new JsonData();
				ep["api_endpoint"] = baseUrl;
				ep["api_endpoint2"] = baseUrl;
				ep["photon_endpoint"] = string.Empty;
				ep["resource_path"] = baseUrl + "/dl";
				ep["resource_version_path"] = baseUrl + "/dl";
				ep["wordpress_endpoint"] = baseUrl + "/wp";
				data = ep.ToJson();
				break;
			case "CreateAccount":
			case "FixCreateAccount":
				// アカウントはレスポンスの直下に載る
				var account = JsonMapper.ToObject( loadText( api ) );
				foreach( string key in account.Keys ) res[key] = account[key];
				break;
			case "GetUserData":
				_user["nowDate"]["date"] = DateTime.UtcNow.ToString( "yyyy-MM-dd HH:mm:ss" );
				data = cryptUserData( _user.ToJson() );
				break;
			case "InitGame":
			case "SetNickname":
				_user["nickname"] = form["nickname"];
				data = loadText( api );
				saveUser();
				break;
			case "SetTutorialStep":
				_user["tutorialStep"] = form["tutorial_step"];
				data = loadText( api );
				saveUser();
				break;
			case "GetLoginBonus":
				// 受け取ったボーナス (type 0 通常, 1 イベント) は翌日まで出ない。ToJson は子の変更前の文字列を残すので新しい日付を入れる
				var next = new JsonData();
				next["date"] = DateTime.UtcNow.Date.AddDays( 1 ).ToString( "yyyy-MM-dd HH:mm:ss" );
				_user[form["type"] == "1" ? "eventNextLoginBonusDate" : "normalNextLoginBonusDate"] = next;
				data = loadText( api );
				saveUser();
				break;
			case "StartQuest":
				// クエスト毎の応答 (StartQuest_map_part_quest.json) があればそれ、無ければ共通の応答
				data = loadText( string.Format( "{0}_{1}_{2}_{3}", api, form["map_id"], form["part_id"], form["quest_id"] ) ) ?? loadText( api );
				break;
			case "SearchUserFromUid":
				// The stand-in's other player is found by its uid (sent with leading zeros); another uid finds no one (190000)
				data = loadText( api );
				if( (string)JsonMapper.ToObject( data )["dataList"]["viewUserUid"] != ( form["user_uid"] ?? "" ).TrimStart( '0' ) ){
					res["result_info"] = "not_found";
					res["result_code"] = 190000;
					data = null;
				}
				break;
			case "SellCardData":
			case "CombineCardData":
				// The cards sold or used up are the ones sent
				var deleted = JsonMapper.ToObject( loadText( api ) );
				deleted["dataList"]["deleteIds"] = JsonMapper.ToObject( JsonMapper.ToJson( form[api == "SellCardData" ? "sell_card_ids" : "material_ids"].Split( '*' ) ) );
				data = deleted.ToJson();
				break;
			case "ContinueQuest":
				// 石は無償から先に使う。足りなければ断る
				var cost = JsonMapper.ToObject( loadText( api ) )["dataList"];
				int price = (int)cost["usePaidPoint"] + (int)cost["useFreePoint"];
				int free = (int)_user["freePoint"], paid = (int)_user["paidPoint"];
				if( free + paid < price ){
					res["result_info"] = "point_shortage";
					break;
				}
				cost["useFreePoint"] = Math.Min( free, price );
				cost["usePaidPoint"] = price - (int)cost["useFreePoint"];
				_user["freePoint"] = free - (int)cost["useFreePoint"];
				_user["paidPoint"] = paid - (int)cost["usePaidPoint"];
				saveUser();
				data = "{\"dataList\":" + cost.ToJson() + "}";
				break;
			case "PaymentGoogle":
			case "PaymentApple":
				// 検証できないレシート
				res["result_info"] = "invalid_response";
				break;
			default:
				data = loadText( api );
				if( data == null ){
					res["result_info"] = "api_not_found";
				} else if( MasterApis.Contains( api ) ){
					data = cryptMaster( JsonMapper.ToObject( data ) );
				}
				break;
			}
		}
		if( (string)res["result_info"] != string.Empty ) res["result"] = "0";
		res["result_data"] = data ?? string.Empty;
		return res.ToJson();
	}

	static string loadText( string api )
	{
		string path = Path.Combine( _dataDir, api + ".json" );
		return File.Exists( path ) ? File.ReadAllText( path ) : null;
	}

	/// <summary>
	/// マスターデータ { version, data } を CryptBase が解く形にする (鍵 "version dataSize")
	/// </summary>
	static string cryptMaster( JsonData master )
	{
		string version = master["version"].ToString();
		var ret = crypt( master["data"].ToJson(), ( size ) => string.Format( "{0} {1}", version, size ), MasterDataBase.cryptVersion );
		ret["version"] = version;
		return ret.ToJson();
	}

	/// <summary>
	/// ユーザーデータを CryptUserData が解く形にする (鍵 "appId sessionKey dataSize")
	/// </summary>
	static string cryptUserData( string json )
	{
		return crypt( json, ( size ) => string.Format( "{0} {1} {2}", CryptUserData.appId, SESSION_KEY, size ), PackUtility.Version.Default ).ToJson();
	}

	// "md5:json" を deflate し、鍵で暗号化して Base64 にする
	static JsonData crypt( string json, Func<int, string> key, PackUtility.Version version )
	{
		byte[] raw = Encoding.UTF8.GetBytes( PluginInterface.CalcMD5( Encoding.UTF8.GetBytes( json ), 0 ) + ":" + json );
		byte[] data = PluginInterface.GZDeflate( raw.Length + 1024, raw, raw.Length, 9 );
		PackUtility.CryptDataFromKey( true, data, 0, data.Length, key( raw.Length ), true, version );
		var ret = new JsonData();
		ret["dataSize"] = raw.Length;
		ret["dataStream"] = Convert.ToBase64String( data );
		return ret;
	}
}

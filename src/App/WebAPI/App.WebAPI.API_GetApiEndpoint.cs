/*
 * Asks the server for the API, Photon, resource and WordPress endpoints through "GetApiEndpoint",
 * sending only the app version and version type. It replaces API_Base's response handling with a
 * switch on result_info that opens retry or download dialogs and never calls OnError. A retry
 * dialog waits frame by frame for the button, calls context.Retry() and then yields an
 * EndEnumerator that carries the retry flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI {

public class GetApiEndpointData {
	public string api_endpoint;
	public string api_endpoint2;
	public string photon_endpoint;
	public string resource_path;
	public string resource_version_path;
	public string wordpress_endpoint;
}

// リトライ＆ダウンロードタイミング変更対応
public class API_GetApiEndpoint : API_Base<GetApiEndpointData> {

	public API_GetApiEndpoint() {
	}

	/// <summary>
	/// Only OnComplete is set; this class's ResponseNotifyHandler never calls OnError.
	/// </summary>
	public API_GetApiEndpoint( System.Action<string, int, GetApiEndpointData> cbComplete ) {
		this.OnComplete = cbComplete;
	}

    public override string APIName {
        get {
            return "GetApiEndpoint";
        }
    }

	/// <summary>
	/// Does not call base.setRequestParam, so app_id, session_id and kpi_platform are not sent.
	/// </summary>
	protected override void setRequestParam( APIRequest request ) {
        request.SetParam( "version", APIEnvironment.AppVersion );
        request.SetParam( "version_type", APIEnvironment.AppVersionType );
	}

    public override EnhancedEnumerator ResponseNotifyHandler( string apiName, APIContext context )
    {
        EnhancedEnumerator enumerator = null;

        APIResponse res = ( context != null ? context.Response : null );
        string result_info = ( res != null ? res.result_info : null );

        // A null context, response or result_info returns null, with no dialog.
        if ( result_info == null ) {
            return null;
        }

        switch ( result_info )
        {
            // Success, like "app_end" below, returns null with no dialog.
            case "" :
                break;
            case "invalid_state":
                enumerator = displayRetryWindow( "6.Network_InvalidState", context );
                break;
            case "time_out":
                enumerator = displayRetryWindow( "6.Network_Timeout", context );
                break;
            case "network_error":
                enumerator = displayRetryWindow( "6.Network_NetworkError", context );
                break;
            case "maintenance":
                // Maintenance is the only case shown without an error code line.
                enumerator = displayRetryWindow( "6.Network_Maintenance", context, false );
                break;
            case "app_end":
                break;
            case "invalid_supported_version":
                enumerator = DisplayDownloadDialog();
                break;
			// Any unlisted result_info gets the generic retry window, with the error code.
			default:
                enumerator = displayRetryWindow( "6.Network_Unknown", context );
                break;
        }

        return enumerator;
    }

    protected EnhancedEnumerator displayRetryWindow( string textId, APIContext context, bool isResultCode = true ) {
        return _displayRetryWindow( textId, context, isResultCode ).AsEnhanced();
    }

    /// <summary>
    /// Needs a non-null context, because both the error code line and the retry read from it.
    /// </summary>
    protected virtual IEnumerator _displayRetryWindow( string textId, APIContext context, bool isResultCode = true ) {

        bool retry = false;
        bool isEnd = false;

        var locMap = Singleton<LocalizeManager>.GetInstance().TextMapper;

        string top = string.Empty;

        if ( isResultCode ) {
            // For example result code 12 gives the localized text followed by a new line and
            // "Error Code : 12".
            top = locMap.GetText( textId ) + "\n" + string.Format( "Error Code : {0}", context.ResultCode.ToString() );
        } else {
            top = locMap.GetText( textId );
        }

        var right = locMap.GetText( "6.Network_Retry" );
        // The single button plays the OK sound, marks retry and end, and clears the window's close
        // callback.
        SingletonGO< CommonWindow >.Instance.SetUp( null, top, right, ()=>{
            SoundPlayer.OK();
            retry = true;
            isEnd = true;
            SingletonGO< CommonWindow >.Instance.SetCloseCallBack(null);
        }, true, false );
        SingletonGO< CommonWindow >.Instance.SortCanvas( 200 );

        // Yields null once per frame until the button sets isEnd.
        do {
            yield return null;
        } while ( !isEnd );

        if ( retry ) {
            // Retry runs before the final EndEnumerator is yielded.
            context.Retry();
        }

        yield return new EndEnumerator( retry );
	}

	public EnhancedEnumerator DisplayDownloadDialog()
	{
		return _DisplayDownloadDialog().AsEnhanced();
	}

	/// <summary>
	/// Shows the version message with a download button; the returned enumerator wraps this
	/// routine.
	/// </summary>
	protected virtual IEnumerator _DisplayDownloadDialog()
	{
		bool retry = false;
		bool isEnd = false;
		var locMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
		var top = locMap.GetText( "6.Network_InvalidVersion" );
		var btn = locMap.GetText( "6.Network_Download" );

		SingletonGO< CommonWindow >.Instance.SetUp( null, top, btn, ()=>{
			SoundPlayer.OK();
			Settings.SettingObject l_settings = Settings.SettingObject.GetInstance();
			// The button opens the app store page for the AppID from the app settings.
			PluginInterface.LaunchAppStore( l_settings.AppSetting.AppID );
		}, true, false );
		SingletonGO< CommonWindow >.Instance.SortCanvas( 200 );

		do {
			yield return null;
		} while ( !isEnd );

		yield return new EndEnumerator( retry );
    }

}}

/*
 * Builds the GetLocalizedTextList request, either from a ready parameter array or by choosing the
 * search parameters itself.
 */
namespace Zenlavan.WebAPI.Request
{
	/// <summary>
	/// テキストリストを取得する API のリクエスト情報
	/// </summary>
	public class GetLocalizedTextList : GetMasterDataRequest
	{
		/// <param name="version">現在サーバーで管理されているバージョン</param>
		/// <param name="paramList">APIParam の配列</param>
		public GetLocalizedTextList( string version, APIParam[] paramList, IAPIRequestNotification requestNotification = null, IAPIResponseNotification responseNotification = null )
			: base( "GetLocalizedTextList", version, paramList, requestNotification, responseNotification ) {}

		/// <param name="version">現在サーバーで管理されているバージョン</param>
		/// <param name="category">source_category: どのアプリのどこで表示されるメッセージか。MessageDictionaryTable.source_category </param>
		/// <param name="subcategory">source_subcategory:カテゴリ詳細。</param>
		/// <param name="list">messageのリスト（“,”でセパレート）： 抽出するメッセージのリスト</param>
		/// <remarks>
		/// listが指定された場合（正しくパースできず取得件数が0だった場合も含む）はlistのみを検索する。
		/// listが未指定だった場合はlistで指定されたmessageは含めず、source_category、source_subcategoryで結合して出力する。
		/// </remarks>
		public GetLocalizedTextList( string version, int category, string subcategory, string list, IAPIRequestNotification requestNotification = null, IAPIResponseNotification responseNotification = null )
			: base( "GetLocalizedTextList", version, null, requestNotification, responseNotification )
		{
			// A non-empty list wins, and category and subcategory are not sent; for example, list
			// "title,menu" yields only list plus version, while an empty list sends category and
			// subcategory instead.
			if( !string.IsNullOrEmpty( list ) ){
				SetParam( "list", list, false );
			}else{
				// category is an int, so in this branch it is always sent, zero included.
				SetParam( "category", category );
				SetParam( "subcategory", subcategory, false );
			}
		}
	}
}

namespace App
{
    /// <summary>
    /// ローカルパラメータ基底クラス
    /// ローカルパラメータはココを継承して自動解析
    /// </summary>
    public class LocalParamBase
    {
        /// <summary>
        /// Dictionary key. When it is empty, the element's position in the array is used instead.
        /// </summary>
        public string index;        // 検索時参照用（無ければインクリメント値が入る）
    }
}

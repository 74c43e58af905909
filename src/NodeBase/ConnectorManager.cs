/*
 * A static registry tracks the links between node junctions in a node editor. A link is made in
 * two steps: StartConnecting creates the pending current Connector, and Connect completes it, adds
 * it to the connectors list and indexes it under both end node IDs in connected. Disconnect
 * removes a link from both places. CreateNodeFunction turns a serialised connector list into
 * linked NodeFunction objects, and SetNodeFunctionParameters attaches their parameters. Init must
 * run first, because both collections start as null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeBase
{
	/// <summary>
	/// コネクター管理（各ジャンクションの接続関係管理）
	/// </summary>
	public static class ConnectorManager
	{
		/// <summary>
		/// The setter replaces only the list; the connected index is left as it was.
		/// </summary>
		public static List<Connector> Connectors { get{ return connectors; } set{ connectors = value; } }// 接続リスト
		public static Connector Current { get{ return current; } }
		public static bool HasCurrent { get{ return current != null; } }

		// ノードと接続情報の関連付け用構造体
		public class ConnectorWork
		{
			public JunctionPosition Pos;
			public Connector Con;
			public ConnectorWork( JunctionPosition pos, Connector con ) {
				Pos = pos;
				Con = con;
			}
		}

		// 接続中ノード
		static Dictionary<int,List<ConnectorWork>> connected;	// ノードIDに紐付いた接続情報のリスト
		/// <summary>
		/// This is the link being dragged. It belongs to neither collection until Connect, and
		/// CancelConnecting simply drops it.
		/// </summary>
		static Connector current;	// 接続中の接続情報
		static List<Connector> connectors = null;	// 接続リスト

		// 初期化
		public static void Init()
		{
			connectors = new List<Connector>();
			connected = new Dictionary<int,List<ConnectorWork>>();
			current = null;
		}

		// 接続情報のクリア
		public static void Clear()
		{
			connectors.Clear();
			connected.Clear();
			current = null;
		}

		// 指定のノードと位置がカレントかどうか
		public static bool IsCurrent( Node node, JunctionPosition position )
		{
			return HasCurrent && current.StartNode.Id == node.Id && current.StartPosition == position;
		}

		// 描画（全ての接続線の描画）
		public static void DrawUpdate( Texture2D texture, float offsX, float offsY, Vector2 mousePosition, bool isCreateArrow )
		{
			DrawConnectors( texture, offsX, offsY, isCreateArrow );
			if ( current != null ){
				current.DrawTo( mousePosition );
			}
		}
		public static void DrawConnectors( Texture2D texture, float offsX, float offsY, bool isCreateArrow )
		{
			// 登録されてる接続線全描画
			connectors.ForEach( (con) => con.Draw( texture, offsX, offsY, isCreateArrow ) );
		}
		
		// 接続状況（接続始め）
		public static void StartConnecting( Node startNode, JunctionPosition startPosition )
		{
			// Only one link can be pending at a time.
			if ( current != null )	throw new UnityException( "Already started connecting." );	// 接続中の物があったエラーを発行
			bool isStart = true;
			// ノードが接続リストが既にあるブロックにつぶされていたら遷移不可
			if ( connected.ContainsKey( startNode.Id ) ){
				List<ConnectorWork> conList = connected[ startNode.Id ];
				foreach ( ConnectorWork con in conList ){
					if ( con.Pos == startPosition ){
						isStart = false;	// つぶされているので遷移不可
						break;
					}
				}
			}
			if ( !isStart ) throw new UnityException( "Already connected node." );	// 接続が既に存在するエラーを発行

			current = new Connector( startNode, startPosition );	// 非接続状態 接続待ちListに追加
		}

		// 中止
		public static void CancelConnecting()
		{
			current = null;
		}
		// 繋ぐ
		public static void Connect( Node endNode, JunctionPosition endPosition )
		{
			if ( current == null )	throw new UnityException( "No current connector." );	// 自ノードが指定ノードに接続していないのでエラーを発行

			current.Connect( endNode, endPosition );	// 接続先として指定
			connectors.Add( current );					// 接続のリストに追加

			if ( !connected.ContainsKey( current.StartNode.Id ) ){	// 登録されていないなら
				connected[ current.StartNode.Id ] = new List<ConnectorWork>();
			}
			List<ConnectorWork> startums = connected[ current.StartNode.Id ];
			// Each link is indexed under both node IDs. A link from a node to itself gets two
			// entries in the same list.
			startums.Add( new ConnectorWork( current.StartPosition, current ) );

			if ( !connected.ContainsKey( current.EndNode.Id ) ){	// 登録されていないなら
				connected[ current.EndNode.Id ] = new List<ConnectorWork>();
			}
			List<ConnectorWork> endums = connected[ current.EndNode.Id ];
			endums.Add( new ConnectorWork( current.EndPosition, current ) );

			// 自分は接続終了
			current = null;
		}

		// 指定のノードIDの接続情報の取得
		public static ConnectorWork[] GetConnectorWork( Node node, JunctionPosition position )
		{
			// The result is null for a node with no index entry, and an empty array for a known
			// node whose position has no links.
			if ( connected.ContainsKey( node.Id ) ){
				List<ConnectorWork> ret = new List<ConnectorWork>();
				List<ConnectorWork> conList = connected[ node.Id ];
				foreach ( ConnectorWork con in conList ){
					if ( con.Pos == position ){
						ret.Add( con );
					}
				}
				return ret.ToArray();
			}
			return null;
		}

		
		// 指定の位置が接続されているか
		public static bool IsConnected( Node node, JunctionPosition position )
		{
			if ( connected.ContainsKey( node.Id ) ){
				List<ConnectorWork> conList = connected[ node.Id ];
				foreach ( ConnectorWork con in conList ) {
					if ( con.Pos == position ){
						return true;
					}
				}
			}
			return false;
		}

		// 指定の位置と接続を解除する
		public static void Disconnect( Node node, JunctionPosition position )
		{
			ConnectorWork[] cons = GetConnectorWork( node, position );
			if ( cons == null ){
				return;
			}

			foreach ( ConnectorWork w in cons ) {

				Connector con = w.Con;

				// 指定されたノードの接続ポジション情報で削除
				RemoveWork( con.StartNode.Id, con );
				// One RemoveWork call is enough for a self-link, because it removes every entry of
				// that connector from the list.
				if ( con.StartNode.Id != con.EndNode.Id ){
					RemoveWork( con.EndNode.Id, con );
				}

				connectors.Remove( con );
			}
		}
		public static void RemoveWork( int nodeId, Connector con )
		{
			// The indexer throws if nodeId has no entry, for example after Remove(node).
			List<ConnectorWork> conList = connected[ nodeId ];
			bool isLoop = true;
			// RemoveAt shifts later items down, so the for loop skips the item after each removal.
			// Whole passes repeat until one removes nothing.
			while ( isLoop ) {
				isLoop = false;
				for ( int i = 0; i < conList.Count; i ++ ){
					if ( conList[i].Con == con ){
						conList.RemoveAt( i );
						isLoop = true;
					}
				}
			}
		}
		
		// ノード削除時の専用
		// ノードを指定して、そのノードの接続情報を削除
		public static void Remove( Node node )
		{
			// Only this node's own index entry is dropped; the connectors list and other nodes'
			// entries for the same links stay.
			connected.Remove( node.Id );
		}

		// ノード接続情報から上記ノードクラスを生成する
		public static NodeFunction[] CreateNodeFunction( ref ConnectorXmlList data )
		{
			// One NodeFunction is made per distinct node ID, and each serialised link fills one
			// slot of its start node, chosen by StartPosition, with the end node. The array
			// follows the dictionary's value order.
			Dictionary<int,NodeFunction> funcTable = new Dictionary<int,NodeFunction>();

			// 登録されてるつなぎワーク全てを作る
			foreach ( ConnectorXml u in data.List ) {
				// 開始地点のノードのぶら下げを生成
				NodeFunction startN = null;
				if ( funcTable.ContainsKey( u.StartNode.id ) ){
					startN = funcTable[ u.StartNode.id ];
				}
				else {
					startN = new NodeFunction( u.StartNode.id, u.StartNode.function );
					funcTable.Add( startN.Id, startN );
				}
				// 終了地点のノードのぶら下げを生成
				NodeFunction endN = null;
				if ( funcTable.ContainsKey( u.EndNode.id ) ){
					endN = funcTable[ u.EndNode.id ];
				}
				else {
					endN = new NodeFunction( u.EndNode.id, u.EndNode.function );
					funcTable.Add( endN.Id, endN );
				}

				// スタート地点のノードにエンド地点のノードをぶら下げる
				startN.SetNode( u.StartPosition, endN );
			}

			NodeFunction[] ret = new NodeFunction[ funcTable.Values.Count ];
			funcTable.Values.CopyTo( ret, 0 );

			return ret;

		}

		/// <summary>
		/// ノードパラメータ情報をノードファンクションにセットする
		/// </summary>
		public static void SetNodeFunctionParameters( ref NodeFunction[] nodes, ref NodeParameterXmlList data )
		{
			// 走査
			for ( int i = 0; i < data.List.Count; i ++ ){
				// Every node whose ID matches a parameter entry receives that entry's parameters.
				foreach ( NodeFunction p in nodes ) {
					if ( p.Id == data.List[i].id ){
						p.SetParameters( data.List[i].parameters );
					}
				}
			}
		}

		/// <summary>
		/// 計算用データ配置図デバッグ
		/// </summary>
		public static void PrintNodeFunctions( NodeFunction [] nodes )
		{
			foreach ( NodeFunction p in nodes ) {
				if ( p.Parameters != null ){
					Debug.Log( "node " + p.Id + " params " + p.Parameters.Length );
				} else {
					Debug.Log( "node " + p.Id );
				}
				for ( int i = 0; i < p.Nodes.Length; i ++ ){
					// NodeFunction.none marks an empty slot, and the slot index is cast to eFunc
					// only to label the log line.
					if ( p.Nodes[i] != NodeFunction.none ){
						Debug.Log( "    " + ((NodeFunction.eFunc)i) + " : node " + p.Nodes[i].Id + " func " + p.Nodes[i].Function );
					}
				}
			}
		}
	}

	/// <summary>
	/// 一つの線の情報を管理する構造体
	/// </summary>
	public class Connector
	{
		/// <summary>
		/// EndNode and EndPosition stay unset until Connect is called.
		/// </summary>
		public Connector( Node node, JunctionPosition position )
		{
			StartNode = node;
			StartPosition = position;
		}

		public Node StartNode { get; private set; }			// つなぎ元ノード
		public JunctionPosition StartPosition { get; private set; }	// つなぎ元ノードの四角のどれか
		public Node EndNode { get; private set; }			// つなぎ先ノード
		public JunctionPosition EndPosition { get; private set; }	// つなぎ先ノードの四角のどれか

		// コネクター情報の構築
		public void Connect( Node node, JunctionPosition position )
		{
			EndNode = node;
			EndPosition = position;
		}

		/// <summary>
		/// コネクトフローの確定描画
		/// </summary>
		public void Draw( Texture2D texture, float offsX, float offsY, bool isCreateArrow )
		{
		}

		/// <summary>
		/// コネクトフロー競り出し描画（マウスに合わせて）
		/// </summary>
		public void DrawTo( Vector2 to )
		{
		}
	}
}

/*
 * NodeId hands out sequential node IDs from a static counter. NodeWindow holds the editor's layout
 * constants and the table of available functions, from which SetFunctions rebuilds parallel arrays
 * of names and numbers. FunctionData pairs a function's display name, number and parameters.
 */
using UnityEngine;

namespace NodeBase
{
	/// <summary>
	/// ノードIDの生成
	/// </summary>
	public static class NodeId
	{
		private static long id = 1;
		public static long Create()
		{
			// The current value is returned and then advanced, so the first Create after Clear
			// returns 1.
			long ret = id ++;
			return ret;
		}
		public static void Clear()
		{
			id = 1;
		}
		public static void Set( int i )
		{
			// Zero and negative values are ignored, so the counter never drops below 1. After
			// Set(5), Create returns 5.
			if ( i <= 0 ){
				return;	
			}
			id = i;
		}
		public static long ID { get{ return id; } }
	}

	/// <summary>
	/// ウインドウの仕様
	/// </summary>
	public static class NodeWindow
	{
		public static readonly Color LineColor = Color.gray;

		public static readonly float NodeWndWidth = 270f;
		public static readonly float NodeWidth = 100f;
		public static readonly float NodeHeight = 56f;
		public static readonly float NodeOffs = 10f;

		public static FunctionData[] FunctionData { get{ return functionData; } }
		public static string[] FunctionNames { get{ return functionNames; } }
		public static int[] Functions { get{ return functions; } }

		public static bool Enable { get{ return enable; } set{ enable = value; } }

		private static FunctionData[] functionData = null;
		private static string[] functionNames = null;
		private static int[] functions = null;
		private static bool enable = true;
		public static void SetFunctions( FunctionData[] datas )
		{
			functionData = datas;
			if ( functionData != null ){
				// Both arrays are index-aligned with functionData, and passing null clears them
				// too.
				functionNames = new string[ functionData.Length ];
				functions = new int[ functionData.Length ];
				for ( int i = 0; i < functionData.Length; i ++ ){
					functionNames[i] = functionData[i].Name;
					functions[i] = functionData[i].No;
				}
			} else {
				functionNames = null;
				functions = null;
			}
		}
		public static bool IsFunctions()
		{
			return functionData != null;
		}
		/// <summary>
		/// The default of −1 only asks whether a table exists. A non-negative fno is an array
		/// index, not a No value, and an index past the end gives false.
		/// </summary>
		public static bool IsFunctionParameters( int fno = -1 )
		{
			if ( fno >= 0 ){
				if ( functionData != null && fno < functionData.Length ){
					return functionData[fno].Params != null;
				}
				return false;
			}
			return functionData != null;
		}

		
		public static long GetMemorySize( NodeFunction[] nodes )
		{
			long ret = 0;
			return ret;
		}
	}

	/// <summary>
	/// 各ノードのファンクションと中身の設定
	/// </summary>
	public struct FunctionData
	{
		public string Name;
		public int No;
		public FuncParams Params;
		public FunctionData( string name, int no, FuncParams fparams )
		{
			Name = name;
			No = no;
			Params = fparams;
		}
	}
}

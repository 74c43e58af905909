using System;
using UnityEngine;

/// <summary>
/// A debug window drawn with the immediate GUI: a title bar with a minimise button over
/// vRowMax rows of text
/// </summary>
[Serializable]
public class DebugWindowGUI
{
	public const float vTitleH = 20f;
	private const float ROW_H = 20f;

	public string vTitle;
	public float vWidth;
	public int vRowMax;
	public bool Min;
	public Rect winRect;

	public static DebugWindowGUI Construct()
	{
		return new DebugWindowGUI();
	}

	public void InitWindow( string title, float x, float y, float width, int rowMax, bool min )
	{
		vTitle = title;
		vWidth = width;
		vRowMax = rowMax;
		Min = min;
		winRect = new Rect( x, y, width, 0f );
		calcWindow();
	}

	// Sizes the window to its width and rows
	public void calcWindow()
	{
		winRect.width = vWidth;
		winRect.height = vTitleH + ( Min ? 0f : vRowMax * ROW_H );
	}

	public void Draw( Action<int> drawWindow )
	{
		GUI.Box( winRect, vTitle );
		drawWindow( 0 );
	}

	// Draws the minimise button, right of x from the window's right edge; true when it was pressed
	public bool DrawWindowBegin( float x )
	{
		if( !GUI.Button( new Rect( winRect.width - x - vTitleH, 0f, vTitleH, vTitleH ), Min ? "+" : "-" ) ) return false;
		Min = !Min;
		return true;
	}

	public void DrawWindowEnd()
	{
	}
}

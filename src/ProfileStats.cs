using UnityEngine;
using System;
using System.Text;
using System.Linq;

[ExecuteInEditMode()]
public class ProfileStats : App.LocalSystem<ProfileStats>
{
	public enum DRAW_MODE {
		WINDOW,
		BOX,
		OTHER,
	}
	public const int SIZE_KB = 1024;
	public const int SIZE_MB = 1024 * 1024;
	public const float BoxWidth = 300;//<!ボックスの横幅
	public const float WndWidth = 310;//<!Windowの横幅
	public const string Title = "ProfileStats";//<!Windowのタイトル

	public bool m_IsShow = false;
	public bool m_IsShowFps = false;
	public bool m_IsShowMemory = false;
	public bool m_IsShowSubMemory = false;
	public bool m_IsShowGC = false;
	public bool m_IsShowEditor = false;

	[ButtonAttribute("CreateWindow", "Create Window")]
	public int CreateButton = 0;//<!プロパーティの[CreateWindow]ボタン用

	[HideInInspector]
	public DebugWindowGUI	Window;
	[HideInInspector]
	public int	LineCount = 0;

	const int mMeasureTimeMax = 16;
	public class MeasureTime {
		public float Start = 0;
		public float Time = 0;
	}
	public static MeasureTime[] mMeasureTime = null;
	public static int mMeasureTimeCnt = -1;

	private long m_UsedMemSize = 0;
	private long m_MaxUsedMemSize = 0;
	private long m_MaxtotalAllocMemSize = 0;
	private long m_CollectMemSize = 0;
	private float m_LastCollectTime = 0;
	private float m_LastCollectNum = 0;
	private float m_CollectDeltaTime = 0;
	private float m_LastCollectDeltaTime = 0;
	private float m_FontSizeBase = 15.175f;
	
	private long m_AllocRate = 0;
	private long m_LastAllocMemSize = 0;
	private float m_LastAllocSet = -9999;

	protected override void Awake()
	{
		if( !CheckInstance() ) return;
	}

	private void Start()
	{
		Window = DebugWindowGUI.Construct();
		Window.InitWindow(Title, 5, 5, WndWidth, 1, false );
	}
	
	private void OnGUI()
	{
		profileStats();
		if (m_IsShow)
		{
			if (Application.isPlaying) {
				Window.Draw(DrawWindow);
			} else if( m_IsShowEditor ){
				drawStats(DRAW_MODE.BOX );
			}
		}
	}

	public void Draw()
	{
		profileStats();
		drawStats(DRAW_MODE.OTHER);
	}

	private void DrawWindow(int id)
	{
		float x = 10;
		if( Window.DrawWindowBegin(x) ){
			Window.calcWindow();
		}
		
		if( Window.Min == false ){
			drawStats(DRAW_MODE.WINDOW);
		}
		
		GUI.DragWindow(new Rect( 0, 0, Window.winRect.width, DebugWindowGUI.vTitleH ));

		Window.DrawWindowEnd();
	}

	private void profileStats()
	{

		int _num = GC.CollectionCount(0);
		if (m_LastCollectNum != _num)
		{
			m_LastCollectNum = _num;
			m_CollectDeltaTime = Time.realtimeSinceStartup - m_LastCollectTime;
			m_LastCollectTime = Time.realtimeSinceStartup;
			m_LastCollectDeltaTime = Time.deltaTime;

			m_CollectMemSize = m_UsedMemSize;
        }

        m_UsedMemSize = GC.GetTotalMemory(false);
        if (m_UsedMemSize > m_MaxUsedMemSize)
            m_MaxUsedMemSize = m_UsedMemSize;

        long _totalMemSize = Profiler.GetTotalAllocatedMemory();
        if (_totalMemSize > m_MaxtotalAllocMemSize)
            m_MaxtotalAllocMemSize = _totalMemSize;

		if( Time.realtimeSinceStartup - m_LastAllocSet > 0.3f ){
			long _alloc_diff = m_UsedMemSize - m_LastAllocMemSize;
			m_LastAllocMemSize = m_UsedMemSize;
			m_LastAllocSet = Time.realtimeSinceStartup;
			
			if( _alloc_diff >= 0 ){
				m_AllocRate = _alloc_diff;
			}
		}
	}

	private void drawStats( DRAW_MODE mode=DRAW_MODE.WINDOW )
	{
		StringBuilder strState = new StringBuilder();
		StringBuilder strValue = new StringBuilder();

#if USE_ARKPREF
		if( App.LocalSystem<AppSystem>.isInstance() ){
			strState.Append(App.LocalSystem<AppSystem>.Instance.strFPS).AppendLine();
			strValue.AppendLine();
		}
#endif
		
		if (m_IsShowFps)
		{
			Window.vTitle = strState.ToString();
			if( Window.vRowMax != 0 ){
				Window.vWidth = BoxWidth-100;
				Window.vRowMax = 0;
				Window.calcWindow();
			}
		}
		else
		{
			if( Window.vRowMax == 0 ){
				Window.vTitle = Title;
				Window.vWidth = WndWidth;
			}
			
			strState.Append( "Used Mem" ).AppendLine();
			strValue.Append((m_UsedMemSize / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();

			strState.Append( "Max Used Mem" ).AppendLine();
			strValue.Append((m_MaxUsedMemSize / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			
			if (m_IsShowMemory)
			{
				strState.Append( "Used Prog Heap" ).AppendLine();
				strValue.Append((Profiler.usedHeapSize / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
				
				strState.Append( "Mono Used" ).AppendLine();
				strValue.Append((Profiler.GetMonoUsedSize() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
				
				strState.Append( "Mono Heap" ).AppendLine();
				strValue.Append((Profiler.GetMonoHeapSize() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			}

			strState.Append( "Total Alloc Mem" ).AppendLine();
			strValue.Append((Profiler.GetTotalAllocatedMemory() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			
			strState.Append( "Max Total Alloc Mem" ).AppendLine();
			strValue.Append((m_MaxtotalAllocMemSize / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
			
			if (m_IsShowSubMemory)
			{
				strState.Append( "Total Reserved Mem" ).AppendLine();
				strValue.Append((Profiler.GetTotalReservedMemory() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
				
				strState.Append( "Total Unused Res-Mem" ).AppendLine();
				strValue.Append((Profiler.GetTotalUnusedReservedMemory() / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
				
				strState.Append( "Graphic Memory" ).AppendLine();
				strValue.Append(SystemInfo.graphicsMemorySize.ToString() + " MB").AppendLine();
				
				strState.Append( "System Memory" ).AppendLine();
				strValue.Append(SystemInfo.systemMemorySize.ToString() + " MB").AppendLine();
			}
			
			if (m_IsShowGC)
			{
				strState.Append( "Allocation rate" ).AppendLine();
				strValue.Append((m_AllocRate / (float)SIZE_MB).ToString("0.00") + " MB").AppendLine();
				
				strState.Append( "Collection frequency" ).AppendLine();
				strValue.Append(m_CollectDeltaTime.ToString("0.00") + " s").AppendLine();
				
				strState.Append( "Last collect delta" ).AppendLine();
				strValue.Append(m_LastCollectDeltaTime.ToString("0.000") + " s (").Append((1.0f / m_LastCollectDeltaTime).ToString("0.0") + " fps)").AppendLine();
			}
		}

		LineCount = strState.ToString().ToList().Where((char c) => c.Equals('\n') ).Count();

		if ( mode == DRAW_MODE.BOX ) {
			GUI.Box(new Rect(5, 5, BoxWidth, m_FontSizeBase * LineCount + 5), string.Empty);
			GUI.Label(new Rect(10, 5, Screen.width, Screen.height), strState.ToString());
			GUI.Label(new Rect(200, 5, Screen.width, Screen.height), strValue.ToString());
		}else if( mode == DRAW_MODE.OTHER ){
			GUI.Label(new Rect(10, 0, Screen.width, Screen.height), strState.ToString());
			GUI.Label(new Rect(200, 0, Screen.width, Screen.height), strValue.ToString());
		} else {
			if( m_IsShowFps == false ){
				//<!計算した行数と現在の行数が違ったらWindow再計算
				if( Window.vRowMax != LineCount ){
					Window.vRowMax = LineCount;
					Window.calcWindow();
				}
				GUI.Label(new Rect(10, DebugWindowGUI.vTitleH, Screen.width, Screen.height), strState.ToString());
				GUI.Label(new Rect(200, DebugWindowGUI.vTitleH, Screen.width, Screen.height), strValue.ToString());
			}
		}
	}

	private void CreateWindow(){
	}

	public static void StartMeasureTime()
	{
		if(mMeasureTime == null){
			mMeasureTime = new MeasureTime[mMeasureTimeMax];
			for(int i=0; i<mMeasureTime.Length; ++i){
				mMeasureTime[i] = new MeasureTime();
			}
			mMeasureTimeCnt = 0;
		}

		if(mMeasureTimeCnt >= mMeasureTimeMax){
			ErrorFileLine("Measure Over!");
			return;
		}
		mMeasureTime[mMeasureTimeCnt].Start = Time.realtimeSinceStartup;
		mMeasureTimeCnt++;
	}

	public static float CalcMeasureTime()
	{
		if(mMeasureTimeCnt <= 0){
			ErrorFileLine("Measure Under!");
			return 0;
		}
		mMeasureTimeCnt--;
		mMeasureTime[mMeasureTimeCnt].Time = Time.realtimeSinceStartup - mMeasureTime[mMeasureTimeCnt].Start;
		return mMeasureTime[mMeasureTimeCnt].Time;
	}

	public static void ErrorFileLine(string message)
	{
		Debug.LogError(message);
	}
}

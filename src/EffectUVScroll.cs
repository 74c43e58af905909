/*
 * Scrolls the renderer's main texture offset at a fixed rate per axis, scaled by a speed factor
 * that SetTime changes.
 */
using UnityEngine;

//<! UV切り替えによるエフェクト管理コンポーネント
[ExecuteInEditMode()]
public class EffectUVScroll : MonoBehaviour
{
	public float scrollSpeedX;
	public float scrollSpeedY;
	
	private float m_time = 0.0f;
	private float m_speed = 1.0f;
	/**
	 * 更新間隔設定
	 */
	public void SetTime(float speed)
	{
		m_speed = speed;
	}

	void FixedUpdate()
	{
		GetComponent<Renderer>().material.mainTextureOffset = CalcUV( Time.fixedDeltaTime );
	}
	
	private Vector2 CalcUV(float time)
	{
		m_time += time * m_speed;
		// The time accumulates without bound and the modulo keeps each offset below 1 in size; for
		// example, m_time 2.5 at speed 0.5 gives 1.25 % 1 = 0.25.
		float speedX = (m_time * scrollSpeedX) % 1.0f;
		float speedY = (m_time * scrollSpeedY) % 1.0f;
		
		return new Vector2(speedX, speedY);
	}
}

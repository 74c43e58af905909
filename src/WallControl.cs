using UnityEngine;

/// <summary>
/// ギミックの壁: ギミックが有効/無効を切り替える
/// </summary>
public class WallControl : MonoBehaviour
{
}

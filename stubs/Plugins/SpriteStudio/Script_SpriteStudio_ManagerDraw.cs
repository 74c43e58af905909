// Stands in for SpriteStudio: Script_SpriteStudio_ManagerDraw, which draws the sprite animations (nothing is drawn).
using UnityEngine;

public class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
}

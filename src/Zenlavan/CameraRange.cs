/*
 * A MonoBehaviour with no members, excluded from SLua's Lua binding.
 */
using SLua;
using UnityEngine;

namespace Zenlavan
{
    [DoNotToLua()]
    public class CameraRange : MonoBehaviour
    {
    }
}

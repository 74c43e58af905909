/*
 * Declares App.Scene.Debug, an empty subclass of AppDbg.Debug.
 */
using UnityEngine;
using Zenlavan;
using App.WebAPI;

namespace App
{
    namespace Scene
    {
        public class Debug : AppDbg.Debug
        {
        }
    }
}

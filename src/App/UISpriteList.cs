/*
 * Keeps a sprite array assigned in the inspector and looks sprites up either by name or by
 * position.
 */
using UnityEngine;

namespace App {
    [AddComponentMenu("UI/SpriteList")]
    public class UISpriteList : MonoBehaviour {

        [SerializeField]
        Sprite[] m_Sprites;

        /// <summary>
        /// Linear scan that skips null slots and returns the first exact name match, or null when
        /// none matches.
        /// </summary>
        public Sprite Get(string name) {
            for(int i = 0;i < m_Sprites.Length;i ++) {
                if(m_Sprites[i] != null &&
                   m_Sprites[i].name == name){
                    return m_Sprites[i];
                }
            }
            return null;
        }

        public Sprite Get(int index) {
            return m_Sprites[index];
        }

        public int Count() {
            return m_Sprites.Length;
        }
    }
}

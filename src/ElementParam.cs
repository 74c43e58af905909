/*
 * Holds six-slot added attack and defence element arrays, all zero by default.
 */
using UnityEngine;

public class ElementParam : MonoBehaviour
{
    public int[] mAddAtkElement = new int[6] { 0, 0, 0, 0, 0, 0 };
    public int[] mAddDefElement = new int[6] { 0, 0, 0, 0, 0, 0 };
}

/*
 * MonoBehaviour holding one inspector-editable flag that defaults to true.
 */
using App.WebAPI;
using UnityEngine;

public class UIPartsSettingParam : MonoBehaviour
{
	public bool IsNewCardSetting = true;
}

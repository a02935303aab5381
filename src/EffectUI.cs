/*
 * Loads the effect prefab named _name from Resources "Object/Effects/" and places it at _local.
 */
using UnityEngine;

/// <summary>
/// Effect UI.
/// </summary>
public class EffectUI
{
	public static void create(string _name, Vector3 _local)
	{
		GameObject effectObj = ( GameObject.Instantiate( Resources.Load("Object/Effects/" + _name) ) as GameObject );
		effectObj.transform.localPosition = _local;
	}
}

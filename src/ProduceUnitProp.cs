/*
 * Holds per-unit data for a production icon, which the popup reads for display and spawning.
 */
using UnityEngine;

public class ProduceUnitProp : MonoBehaviour {
	public string UnitName;
	public int Index;
	public int Cost;
	public int HitPoint;
	public int Speed;
	public int Attack;
	public int Power;
	public int Range;
	public bool Lock;
	public Sprite ImagePreview;
}

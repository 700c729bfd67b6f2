/*
 * Editor-creatable asset holding a mileage value for each level.
 */
using UnityEngine;


[CreateAssetMenu]
public class XPTable : ScriptableObject
{
	public int[] m_mileagePerLevel;
}

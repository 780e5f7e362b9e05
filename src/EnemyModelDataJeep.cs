/*
 * Jeep model data that adds only an empty inspector-drawing override to its base.
 */
using UnityEngine;

public class EnemyModelDataJeep : EnemyModelData
{

	
	protected override void DrawInspectorGUI()
	{

	}
}

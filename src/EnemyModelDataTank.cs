/*
 * Tank model data that adds only an empty inspector-drawing override to its base.
 */
using UnityEngine;

public class EnemyModelDataTank : EnemyModelData
{


	
	protected override void DrawInspectorGUI()
	{

	}
}

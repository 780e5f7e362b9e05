using UnityEngine;

public class EnemyModelDataHelicopter : EnemyModelData
{
    /// <summary>
    /// Helicopters have no model settings to edit.
    /// </summary>
    protected override void DrawInspectorGUI()
    {
        // Nothing to draw
    }
}

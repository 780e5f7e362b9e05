/// <summary>
/// Draws a chooser for a script and a method name; the method name is passed by reference so it can
/// be updated.
/// </summary>
public interface IGUIScriptSelector
{	
	UnityEngine.MonoBehaviour DrawScriptSelection(UnityEngine.MonoBehaviour script, ref string method);
}

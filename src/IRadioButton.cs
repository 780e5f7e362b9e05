/// <summary>
/// Minimal view of a radio button: a named control with a settable boolean value.
/// </summary>
public interface IRadioButton
{
	bool Value{ get; set; }
	string name{ get; set; }
}

/*
 * General confirm popup built from params: an Ok delegate, a Cancel delegate, then the title,
 * message and two button text keys, each with a forfeit-style default key.
 */
using UnityEngine;

public class PopupOkCancel : PopupBase {

	public delegate void Delegate();

	private Delegate delegateOk;
	private Delegate delegateCancel;

	protected override void Start()
	{
		base.Start();

		Build();
	}

	private void Build() {
		int i=0;
		// Order matters: indices 0 and 1 hold the delegates, and 2 to 5 hold the texts.
		delegateOk = (Delegate)PopParamsFromList(param, i++);
		delegateCancel = (Delegate)PopParamsFromList(param, i++);
		Utils.InitSpriteText(base.transform, "base/title", GetStringFromParams(i++, "forfeit_title"), true);
		Utils.InitSpriteText(base.transform, "message", GetStringFromParams(i++, "forfeit_message"));
		Utils.InitSpriteText(base.transform, "buttonOk/text", GetStringFromParams(i++, "btn_yes"));
		Utils.InitSpriteText(base.transform, "buttonCancel/text", GetStringFromParams(i++, "btn_no"));
	}

	/// <summary>
	/// The delegate runs before the popup closes.
	/// </summary>
	private void Ok() {
		delegateOk();
		this.Close();
	}

	private void Cancel() {
		delegateCancel();
		this.Close();
	}
}

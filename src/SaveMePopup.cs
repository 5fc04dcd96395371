using System;

/// <summary>
/// Offers the second chance: accepting calls callback_Accept, refusing (or Back) calls callback_Cancel;
/// both close.
/// </summary>
public class SaveMePopup : ConfirmationPopup
{
    public Action callback_Cancel;

    public override void OnClick_Cancel()
    {
        base.OnClick_Cancel();
        if (callback_Cancel != null)
        {
            callback_Cancel();
        }
    }

    public override bool OnBackButton()
    {
        OnClick_Cancel();
        return true;
    }
}

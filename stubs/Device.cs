// Stand-ins for the device: native dialogs (MobileNativeDialog, MobileNativeMessage, MNDialogResult),
// shown on the screen print and answered by the player, and sharing (UM_ShareUtility), printed.
using System;
using UnityEngine;

// The first button is both YES and BUTTON_0, the second both NO and BUTTON_1.
public enum MNDialogResult { YES = 0, BUTTON_0 = 0, NO = 1, BUTTON_1 = 1 }

public class MobileNativeDialog
{
    public static MobileNativeDialog open;
    public readonly string title, message, yes, no;
    public event Action<MNDialogResult> OnComplete;

    static MobileNativeDialog() { Engine.OnReset += () => open = null; }

    public MobileNativeDialog(string title, string message, string yes, string no)
    {
        this.title = title;
        this.message = message;
        this.yes = yes;
        this.no = no;
        open = this;
    }

    public void Answer(MNDialogResult result)
    {
        open = null;
        OnComplete?.Invoke(result);
    }
}

public class MobileNativeMessage : MobileNativeDialog
{
    public MobileNativeMessage(string title, string message) : base(title, message, "Ok", null) { }
}

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message, Texture2D texture) { Engine.Say("share: " + caption + ": " + message); }
    public static void TwitterShare(string status, Texture2D texture) { Engine.Say("twitter: " + status); }
    public static void FacebookShare(string message, Texture2D texture) { Engine.Say("facebook: " + message); }
}

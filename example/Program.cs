// The start: does Unity's part. It loads "Menu", and turns each typed line into the player's input,
// runs frames until nothing is pending and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Between commands the only state kept here is the button list: Screen rebuilds it on every print,
/// and tap resolves numbers and names against it.
/// </summary>
public static class Program
{
    const string Commands = "tap <number|name>, choose <dropdown> <option number>, escape, yes, no, ok, wait <seconds>, print, quit";
    /// <summary>
    /// These are the tappable buttons of the last printed screen, in printed order, so "tap 2"
    /// means the one printed as [2]. Covered buttons are never added to it.
    /// </summary>
    static readonly List<Button> buttons = new List<Button>();

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // The first screen is printed before any input is read, as if "print" had been typed, so
        // frames have already run since the menu loaded.
        Console.Write(Type("print"));
        string line;
        // The loop stops at the end of input (ReadLine gives null), on "quit", or once a script
        // has set Engine.quit. That check comes first, so no further line is read after the game
        // quits.
        while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(Type(line));
    }

    // Does what the line says, runs frames until nothing is pending, and returns the screen.
    public static string Type(string line)
    {
        // The line splits into at most two parts, so the command is the first word and the rest
        // keeps its spaces: "choose Language 3" gives "choose" and "Language 3". An empty line
        // leaves words[0] empty and falls to the default case.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        // The dialog is taken before the command runs, so yes, no and ok answer only a dialog that
        // was already open when the line was typed.
        MobileNativeDialog dialog = MobileNativeDialog.open;
        switch (words[0])
        {
            case "tap":
                // A number from 1 to the list's size picks a button by position. Anything else,
                // including an out-of-range number such as "tap 0", is matched against button
                // names, ignoring case, and only among the listed buttons.
                Button button = int.TryParse(rest, out int n) && n > 0 && n <= buttons.Count ? buttons[n - 1]
                    : buttons.FirstOrDefault(b => b.name.Equals(rest, StringComparison.OrdinalIgnoreCase));
                if (button == null) return "no button " + rest + "\n";
                button.onClick.Invoke();
                break;
            case "choose":
                string[] choice = rest.Split(' ');
                // Dropdowns are looked up among the objects shown now, not in the button list.
                // With an empty rest, choice[0] is "" and no dropdown matches.
                Dropdown dropdown = OnScreen().Select(o => o.GetComponent<Dropdown>()).FirstOrDefault(d => d != null && d.name.Equals(choice[0], StringComparison.OrdinalIgnoreCase));
                if (dropdown == null || choice.Length < 2 || !int.TryParse(choice[1], out int option) || option < 1 || option > dropdown.options.Count)
                    return "no such dropdown option\n";
                // Options are numbered from 1 on the command line and from 0 in value, so "choose
                // Quality 2" sets 1.
                dropdown.value = option - 1;
                break;
            case "escape":
                Input.Release(KeyCode.Escape);
                break;
            case "yes": case "ok": case "no":
                if (dialog == null) return "no dialog open\n";
                // ok and yes both answer YES, which is also BUTTON_0, the first button.
                dialog.Answer(words[0] == "no" ? MNDialogResult.NO : MNDialogResult.YES);
                break;
            case "wait":
                // A missing or unreadable number waits one second, and the frames that follow
                // still run until idle.
                Engine.Run(float.TryParse(rest, out float seconds) ? seconds : 1);
                break;
            case "print":
                break;
            default:
                // This returns before any frame runs, so an unknown command leaves the game as it
                // was.
                return "commands: " + Commands + "\n";
        }
        Engine.RunUntilIdle();
        return Screen();
    }

    // Active objects, but for those whose animation put them off screen; what an overlay covers comes first.
    static List<GameObject> OnScreen() =>
        Engine.All(o => o.activeSelf && o.GetComponent<Animator>()?.trigger != "Hide").ToList();

    static string Screen()
    {
        StringBuilder s = new StringBuilder("== scene " + Engine.scene + " ==\n");
        // Numbering restarts at 1 on every print, so a number from an older screen can point at
        // another button.
        buttons.Clear();
        List<GameObject> shown = OnScreen();
        // This is the index of the last shown overlay, and buttons before it are under an overlay.
        // With no overlay shown it is -1, so nothing counts as covered.
        int top = shown.FindLastIndex(Scenes.overlays.Contains);
        for (int i = 0; i < shown.Count; i++)
        {
            GameObject o = shown[i];
            string indent = "";
            // Each ancestor adds two spaces: textRemoveAds, under NoAds under Menu, gets four.
            for (RectTransform p = o.transform.parent; p is not null; p = p.parent)
                indent += "  ";
            Text text = o.GetComponent<Text>();
            Button button = o.GetComponent<Button>();
            Animator animator = o.GetComponent<Animator>();
            // A covered button is printed without a number and left out of the list, so it can be
            // tapped neither by number nor by name.
            if (button != null && i < top)
                s.Append(indent + "(covered) " + o.name + "\n");
            else if (button != null)
            {
                buttons.Add(button);
                s.Append(indent + "[" + buttons.Count + "] " + o.name + "\n");
            }
            if (text != null && !string.IsNullOrEmpty(text.text))
                s.Append(indent + o.name + ": " + text.text + "\n");
            // The trigger comes first, then the controller's name, then each bool that is true,
            // and nulls are dropped. Trigger "Show", no controller and a true bool "Open" print
            // "Show Open".
            string[] animation = animator == null ? new string[0] : animator.bools.Where(b => b.Value).Select(b => b.Key)
                .Prepend(animator.runtimeAnimatorController?.name).Prepend(animator.trigger).Where(a => a != null).ToArray();
            if (animation.Length > 0)
                s.Append(indent + o.name + " animation: " + string.Join(" ", animation) + "\n");
        }
        MobileNativeDialog dialog = MobileNativeDialog.open;
        // A dialog without a no label is a message and is printed with its ok label only.
        if (dialog != null)
            s.Append("dialog: " + dialog.title + " | " + dialog.message + " | " + (dialog.no == null ? "ok: " + dialog.yes : "yes: " + dialog.yes + " | no: " + dialog.no) + "\n");
        foreach (string said in Engine.said)
            s.Append("> " + said + "\n");
        // The list is cleared after printing, so each message appears on one screen only.
        Engine.said.Clear();
        return s.Append(Engine.quit ? "(the game quit)\n" : "commands: " + Commands + "\n").ToString();
    }
}

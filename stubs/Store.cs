// Stand-in for the app store's billing. It answers unpaid: nothing is bought and nothing restored.
// Only a test's own call to AnswerPaidForTest makes it answer paid; then it keeps what was bought.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Store
{
    static bool paid;
    static readonly HashSet<string> owned = new HashSet<string>();

    static Store()
    {
        Engine.OnReset += () =>
        {
            paid = false;
            owned.Clear();
        };
    }

    public static void AnswerPaidForTest() { paid = true; }

    public static bool Buy(string product)
    {
        if (paid)
            owned.Add(product);
        Engine.Say("store: " + product + (paid ? " bought" : " not paid, nothing bought"));
        return paid;
    }

    public static string[] Restore()
    {
        Engine.Say(owned.Count == 0 ? "store: nothing to restore" : "store: restored " + string.Join(", ", owned));
        return owned.ToArray();
    }

    public static bool Owns(string product) => owned.Contains(product);
}

/*
 * Holds the user's bags and checks or spends currencies against the backend inventory counts.
 * Spend checks the count locally, then asks the server script to add a negative amount, and
 * reports through onDone. Null means success; anything else is an error name, a server response
 * text or a localisation id.
 */
using System;
using System.Collections.Generic;
using MsgPack;
using Playground;
using Playground.App;

/// <summary>
/// The user's bags by slot; currencies are the backend inventory counts, spent through the
/// player's addCurrency script.
/// </summary>
public class UserInventory
{
    public Dictionary<int, BagProperty> Bags { get; private set; }

    public UserInventory(Dictionary<int, BagProperty> bags)
    {
        Bags = bags;
    }

    public int AdBagsCount
    {
        get { return (int)Playground.Extension.Inventory.GetCount("ad_bags"); }
    }

    public bool HasEnoughCurrency(Currency currency, int amount)
    {
        return Playground.Extension.Inventory.GetCount(currency.ToString()) >= amount;
    }

    public void Spend(Currency currency, int amount, Action<string> onDone)
    {
        // A zero or negative amount succeeds at once, without a server call.
        if (amount <= 0)
        {
            onDone(null);
            return;
        }
        if (!HasEnoughCurrency(currency, amount))
        {
            onDone("ID_NOT_ENOUGH_CURRENCY");
            return;
        }
        MessagePackObjectDictionary args = new MessagePackObjectDictionary();
        // The inventory key is inv_ plus the enum name; a member named Coins would give inv_Coins.
        // The amount is sent as a negated string.
        args["arg0"] = "inv_" + currency;
        args["arg1"] = (-amount).ToString();
        Manager.LocalPlayer.ScriptRequest<MessagePackObjectDictionary, MessagePackObjectDictionary>("addCurrency", args, (type, results, err) =>
        {
            if (err != Error.NONE)
                onDone(err.ToString());
            else if (!results["success"].AsBoolean())
                onDone(results["response"].AsString());
            else
                onDone(null);
        });
    }
}

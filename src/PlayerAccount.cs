// A plain local stand-in for the game's account server: balances and owned items are kept in
// GameEngineStorage, and a new profile starts with the balances in GameData.json.
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine;

public class PlayerAccount {
    GameEnginePlist plist => GameEngineSingleton<GameEngineStorage>.Instance.plist;

    public List<string> instances => (plist.getString("Account_Instances") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).ToList();

    public int GetVirtualCurrencyBalance(string currency) => plist.getString("Account_" + currency) is string balance ? int.Parse(balance) : GameEngineSingleton<GameProfile>.Instance.data.balances[currency];

    public void Purchase(GameEngineItemDefinition item)
        {
        plist.setString("Account_" + item.currency, (GetVirtualCurrencyBalance(item.currency) - item.price).ToString());
        AddItem(item);
        }

    public void AddItem(GameEngineItemDefinition item)
        {
        List<string> owned = instances;
        owned.Add(item.id + "#" + (owned.Count + 1));
        plist.setString("Account_Instances", string.Join(";", owned));
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        }
}

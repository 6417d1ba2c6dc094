/*
 * Describes a shop item and derives the owned copies from the account's instance ids on each read.
 * An id matches when it starts with the item id plus '#', so item 'a' claims 'a#1' but not 'ab#1'.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameEngine {

    public class GameEngineItemDefinition : Object {
        public string id;
        public string itemName;
        public int price;
        public string currency;

        /// <summary>The copies of this item that the player owns.</summary>
        public List<GameEngineItemInstance> instances => GameEngineSingleton<PlayerAccount>.Instance.instances.Where(instanceId => instanceId.StartsWith(id + "#")).Select(instanceId => new GameEngineItemInstance { instanceId = instanceId }).ToList();
    }

    public class GameEngineItemInstance {
        public string instanceId;
    }
}

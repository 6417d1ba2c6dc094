/*
 * Trophy item type, adding nothing to GameEngineItemDefinition.
 */
using GameEngine;

namespace Gameplay {

    public class TrophyDefinition : GameEngineItemDefinition {
    }
}

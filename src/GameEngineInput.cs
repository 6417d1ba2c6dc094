/*
 * Holds the focused game object; Select replaces it whatever the immediate flag says.
 */
using UnityEngine;

namespace GameEngine {

    public class GameEngineInput {
        public GameObject selectedGameObject;

        public void Select(GameObject go, bool immediate)
            {
            selectedGameObject = go;
            }
    }
}

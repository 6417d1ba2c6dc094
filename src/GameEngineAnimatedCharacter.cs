/*
 * Exposes the renderer through which a character's material is read.
 */
using UnityEngine;

namespace GameEngine {

    public class GameEngineAnimatedCharacter : MonoBehaviour {
        public Renderer meshRenderer;
    }
}

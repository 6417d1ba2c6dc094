/*
 * Base menu: Awake hides it, Open marks it open, shows it, runs OnMenuOpening and sets input
 * focus, and Close reverses this with hooks before and after hiding.
 */
using UnityEngine;

namespace GameEngine {

    public class GameEngineMenu : MonoBehaviour {
        public GameObject initialSelectedGameObject;

        public bool IsOpen { get; private set; }

        public void Awake()
            {
            gameObject.SetActive(false);
            }

        public virtual void OnMenuOpening()
            {
            }

        public virtual void OnMenuClose()
            {
            }

        public virtual void OnMenuClosed()
            {
            }

        internal void Open()
            {
            IsOpen = true;
            gameObject.SetActive(true);
            OnMenuOpening();
            // Focus is set on every opening, to null when no initial object is set.
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = initialSelectedGameObject;
            }

        internal void Close()
            {
            OnMenuClose();
            IsOpen = false;
            gameObject.SetActive(false);
            OnMenuClosed();
            }
    }
}

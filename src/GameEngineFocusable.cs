/*
 * Holds up, down, right and confirm navigation targets for controller focus; each setter only
 * overwrites its own field, and unset links stay null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameEngine {

    /// <summary>Controller navigation links from this object to others.</summary>
    public class GameEngineFocusable : MonoBehaviour {
        public Selectable navigationUp;
        public Selectable navigationDown;
        public Selectable navigationRight;
        public Selectable navigationConfirm;

        /// <summary>
        /// Passing null clears the link, since the value is stored as given.
        /// </summary>
        public void SetNavigationUp(Selectable selectable)
            {
            navigationUp = selectable;
            }

        public void SetNavigationDown(Selectable selectable)
            {
            navigationDown = selectable;
            }

        public void SetNavigationRight(Selectable selectable)
            {
            navigationRight = selectable;
            }

        public void SetNavigationConfirm(Selectable selectable)
            {
            navigationConfirm = selectable;
            }
    }
}

// Stand-in for Unity's UI package (UnityEngine.UI): only the members that the game's code calls.
using UnityEngine;

namespace UnityEngine.UI {

    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Selectable : MonoBehaviour {
        public Graphic targetGraphic;
        public bool interactable = true;
    }

    public class Button : Selectable {
    }

    public class InputField : Selectable {
        public string text = "";
    }
}

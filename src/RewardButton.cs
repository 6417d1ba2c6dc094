/*
 * Reward button that passes its click to onClick, which must be assigned first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay {

    public class RewardButton : MonoBehaviour {
        public Text labelText;
        public Action onClick;

        public void OnClicked()
            {
            onClick();
            }
    }
}

using System;
using UnityEngine;

namespace GameEngine {

    public interface IGameEngineSnapScrollViewSelection {
        int GameEngineSnapScrollViewGetSelectedIndex(GameEngineSnapScrollView snapScrollView);
    }

    /// <summary>A scroll view whose pages are the children of content, one selected at a time.</summary>
    public class GameEngineSnapScrollView : MonoBehaviour {
        public Transform content;
        public Transform selectedTransform;
        public int firstVisible;

        public Action<int, Transform> onPageChange;
        public IGameEngineSnapScrollViewSelection selectionInterface;

        /// <summary>Selects the page that the selection interface names, after the pages changed.</summary>
        public void Rebuild()
            {
            SelectPage(selectionInterface.GameEngineSnapScrollViewGetSelectedIndex(this));
            }

        public void SelectPage(int page)
            {
            selectedTransform = page >= 0 && page < content.childCount ? content.GetChild(page) : null;
            onPageChange?.Invoke(page, selectedTransform);
            }

        public void EnsureFirstVisible(Transform page)
            {
            firstVisible = content.children.IndexOf(page);
            }
    }
}

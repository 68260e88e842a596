using System;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// The quiz on/off button: one click handler and an icon that shows the panel's state.
    /// </summary>
    public class QuizButton : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _image;

        public void SetCallBack(Action m_callBack)
        {
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => m_callBack?.Invoke());
        }

        public void SetSprite(Sprite m_sprite)
        {
            _image.sprite = m_sprite;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// Builds the pieces of a quiz line inside a container: shape cells (sprite by shape, tint by colour),
    /// sign and number cells, numbered answer options and blank cells that pad a grid row.
    /// </summary>
    public class QuizUI : MonoBehaviour
    {
        [Serializable]
        public class ShapeSprite
        {
            public Shapes shape;
            public Sprite sprite;
        }

        [Serializable]
        public class ShapeColorValue
        {
            public ShapeColor shapeColor;
            public Color color;
        }

        [SerializeField] private GameObject _shapePrefab;
        [SerializeField] private GameObject _signPrefab;
        [SerializeField] private GameObject _optionPrefab;
        [SerializeField] private GameObject _emptyBlockPrefab;
        [SerializeField] private List<ShapeSprite> _shapeSprites = new List<ShapeSprite>();
        [SerializeField] private List<ShapeColorValue> _shapeColors = new List<ShapeColorValue>();

        public Text SpawnSign(string m_sign, Transform m_container)
        {
            Text signText = Instantiate(_signPrefab, m_container).GetComponentInChildren<Text>(true);
            signText.text = m_sign;
            return signText;
        }

        public void SpawnShape(ShapeData m_shapeData, Transform m_container)
        {
            Image shapeImage = Instantiate(_shapePrefab, m_container).GetComponentInChildren<Image>(true);
            ShapeSprite shapeSprite = _shapeSprites.FirstOrDefault(x => x.shape == m_shapeData.shape);
            if (shapeSprite != null)
            {
                shapeImage.sprite = shapeSprite.sprite;
            }
            ShapeColorValue shapeColor = _shapeColors.FirstOrDefault(x => x.shapeColor == m_shapeData.color);
            if (shapeColor != null)
            {
                shapeImage.color = shapeColor.color;
            }
        }

        public Text SpawnOptions(int m_optionNo, string m_option, Transform m_container)
        {
            Text optionText = Instantiate(_optionPrefab, m_container).GetComponentInChildren<Text>(true);
            optionText.text = m_optionNo + ". " + m_option;
            return optionText;
        }

        public void SpawnEmptyBlocks(int m_count, Transform m_container)
        {
            for (int i = 0; i < m_count; i++)
            {
                Instantiate(_emptyBlockPrefab, m_container);
            }
        }
    }
}

/*
 * Serializable data model for one quiz round: two equation questions, each a list of shapes joined
 * by symbols with loosely typed answer options, plus clue equations whose shapes lead to an answer
 * shape carrying a value.
 */
using System.Collections.Generic;

namespace CasinoGames
{
    [System.Serializable]
    public class QuizDetail
    {
        public Question A;
        public Question B;
        public List<ShapesQueAn> shapesQueAns;
    }

    [System.Serializable]
    public class Question
    {
        public List<ShapeData> questions;
        public List<object> options;
    }

    [System.Serializable]
    public class ShapeData
    {
        public Shapes shape;
        public string symbol;
        public ShapeColor color;
        public int value;
    }

    [System.Serializable]
    public class ShapesQueAn
    {
        public List<ShapeData> que;
        public ShapeData ans;
    }
}

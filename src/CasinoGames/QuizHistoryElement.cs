/*
 * Fills one quiz-history row: the quiz number, a combinations/points label, the A and optional B
 * questions with their numbered options, and a grid of shape equations. Each container is cleared
 * before spawning. All visual pieces come from the QuizUI passed in, so this row only decides
 * their order and layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class QuizHistoryElement : MonoBehaviour
    {
        private const int NUMBER_OF_COLUMNS_IN_SHAP_CONTAINER = 13;
        [SerializeField]
        private Transform questionAContainer;
        [SerializeField]
        private Transform questionBContainer;
        [SerializeField]
        private Transform answerAContainer;
        [SerializeField]
        private Transform answerBContainer;
        [SerializeField]
        private Transform shapeContainer;
        [SerializeField]
        private Text quizNoText;
        [SerializeField]
        private Text combinationText;

        /// <summary>
        /// The combination text reads "3/10" for 3 combinations and 10 points. Part B is drawn only
        /// when the quiz has one and this row has a container for it.
        /// </summary>
        public void ShowQuestion(int m_quzNo, QuizDetail m_quizDetails, int m_combinations, int m_point, QuizUI m_uiScript)
        {
            quizNoText.text = m_quzNo.ToString() ?? "";
            combinationText.text = m_combinations.ToString() + "/" + m_point.ToString();
            SpawnQuestion(m_quizDetails.A.questions, questionAContainer, m_uiScript);
            SpawnAns(m_quizDetails.A.options, answerAContainer, m_uiScript);
            if (m_quizDetails.B != null && questionBContainer != null)
            {
                SpawnQuestion(m_quizDetails.B.questions, questionBContainer, m_uiScript);
                SpawnAns(m_quizDetails.B.options, answerBContainer, m_uiScript);
            }
            SpawnShapes(m_quizDetails.shapesQueAns, shapeContainer, m_uiScript);
        }

        /// <summary>
        /// The first shape stands alone and each later shape is preceded by its own symbol, so
        /// three shapes give shape, sign, shape, sign, shape.
        /// </summary>
        void SpawnQuestion(List<ShapeData> m_questions, Transform m_Container, QuizUI m_uiScript)
        {
            CommonUtility.DeleteAllChild(m_Container);
            for (int i = 0; i < m_questions.Count; i++)
            {
                if (i > 0)
                {
                    m_uiScript.SpawnSign(m_questions[i].symbol, m_Container);
                    m_uiScript.SpawnShape(m_questions[i],m_Container);
                }
                else
                {
                    m_uiScript.SpawnShape(m_questions[i],m_Container);
                }
            }
        }
        /// <summary>
        /// Options are numbered from 1 in list order.
        /// </summary>
        void SpawnAns(List<object> m_ans, Transform m_Container, QuizUI m_uiScript)
        {
            CommonUtility.DeleteAllChild(m_Container);
            for (int i = 0; i < m_ans.Count; i++)
            {
                m_uiScript.SpawnOptions(i + 1, CommonUtility.ParseQuizAnswer(m_ans[i]), m_Container);
            }
        }

        /// <summary>
        /// Lays equations into rows of 13 cells. A one-shape equation takes 3 cells (shape, =,
        /// value), and any other takes 5 using the first two shapes; a spacer block follows when
        /// the row still has room beyond the equation. If an equation would not fit, the rest of
        /// the row is first padded with empty blocks. Trace: two two-shape equations leave 13-6=7,
        /// then 7-6=1, and a one-shape equation then pads 1 and restarts the row at 13.
        /// </summary>
        void SpawnShapes(List<ShapesQueAn> m_shapesQueAns,Transform m_shapeContainer, QuizUI m_uiScript)
        {
            int emptyShapesToEnd = NUMBER_OF_COLUMNS_IN_SHAP_CONTAINER;
            CommonUtility.DeleteAllChild(m_shapeContainer);
            for (int i = 0; i < m_shapesQueAns.Count; i++)
            {
                if (m_shapesQueAns[i].que.Count == 1)
                {
                    if (emptyShapesToEnd < 3)
                    {
                        m_uiScript.SpawnEmptyBlocks(emptyShapesToEnd,m_shapeContainer);
                        emptyShapesToEnd = NUMBER_OF_COLUMNS_IN_SHAP_CONTAINER;
                    }
                    m_uiScript.SpawnShape(m_shapesQueAns[i].que[0], m_shapeContainer);
                    m_uiScript.SpawnSign("=",m_shapeContainer);
                    m_uiScript.SpawnSign(m_shapesQueAns[i].ans.value.ToString() ?? "", m_shapeContainer);
                    if(emptyShapesToEnd > 3)
                    {
                        m_uiScript.SpawnEmptyBlocks(1, m_shapeContainer);
                        emptyShapesToEnd-=4;
                    }else
                    {
                        emptyShapesToEnd -= 3;
                    }
                }else
                {
                    if (emptyShapesToEnd < 5)
                    {
                        m_uiScript.SpawnEmptyBlocks(emptyShapesToEnd, m_shapeContainer);
                        emptyShapesToEnd = NUMBER_OF_COLUMNS_IN_SHAP_CONTAINER;
                    }
                    m_uiScript.SpawnShape(m_shapesQueAns[i].que[0], m_shapeContainer);
                    m_uiScript.SpawnSign("+", m_shapeContainer);
                    m_uiScript.SpawnShape(m_shapesQueAns[i].que[1], m_shapeContainer);
                    m_uiScript.SpawnSign("=", m_shapeContainer);
                    m_uiScript.SpawnSign(m_shapesQueAns[i].ans.value.ToString() ?? "", m_shapeContainer);
                    if (emptyShapesToEnd > 5)
                    {
                        m_uiScript.SpawnEmptyBlocks(1, m_shapeContainer);
                        emptyShapesToEnd -= 6;
                    }
                    else
                    {
                        emptyShapesToEnd -= 5;
                    }
                }
            }
        }
    }
}

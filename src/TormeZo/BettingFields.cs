/*
 * BetField holds a cell's typed amount together with the amounts its row and column fields feed
 * into it. BettingFields pairs each input field under the three UI parents with a BetField and
 * hooks up its change listener. Typing in any field then updates the stored amounts and calls the
 * given callback, so the grid's amounts always follow the text.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TormeZo
{
    [System.Serializable]
    public class BetField
    {
        public TMP_InputField inputField;
        public double enteredAmount;
        public double rowAmount;
        public double columnAmount;

        public double GetQuantity()
        {
            // Example: a cell with 5 typed, 10 from its row and 2 from its column counts 17.
            return enteredAmount + rowAmount + columnAmount;
        }
    }

    // The 10x10 entry grid of one contest: cell [i][j] is the number i*10+j, and an amount typed
    // in row i or column j is added to every cell of that row or column.
    [System.Serializable]
    public class BettingFields
    {
        public List<BetField> columns = new List<BetField>();
        public List<BetField> rows = new List<BetField>();
        public List<List<BetField>> fieldMattrix = new List<List<BetField>>();

        public BettingFields(Transform m_columnParent, Transform m_rowParent, Transform m_matrixParent, Action m_onAmountChanged)
        {
            // The row count comes from the row parent's children and the column count from the
            // column parent's. The matrix parent must hold rows times columns children, laid out
            // row by row.
            for (int i = 0; i < m_rowParent.childCount; i++)
            {
                // A copy for the listener below, so each row field updates its own row.
                int row = i;
                fieldMattrix.Add(new List<BetField>());
                for (int j = 0; j < m_columnParent.childCount; j++)
                {
                    // With 10 columns, row 2, column 3 is matrix child 23.
                    fieldMattrix[i].Add(CreateField(m_matrixParent.GetChild(i * m_columnParent.childCount + j), m_amount => m_onAmountChanged?.Invoke()));
                }
                rows.Add(CreateField(m_rowParent.GetChild(i), m_amount =>
                {
                    // A new row amount replaces the old one in each cell of the row; it is not
                    // added to it.
                    fieldMattrix[row].ForEach(x => x.rowAmount = m_amount);
                    m_onAmountChanged?.Invoke();
                }));
            }
            for (int j = 0; j < m_columnParent.childCount; j++)
            {
                int column = j;
                columns.Add(CreateField(m_columnParent.GetChild(j), m_amount =>
                {
                    fieldMattrix.ForEach(x => x[column].columnAmount = m_amount);
                    m_onAmountChanged?.Invoke();
                }));
            }
        }

        BetField CreateField(Transform m_parent, Action<double> m_onChanged)
        {
            BetField field = new BetField();
            field.inputField = m_parent.GetComponentInChildren<TMP_InputField>();
            field.inputField.onValueChanged.AddListener(m_text =>
            {
                // Text that is not a number, an empty field included, makes TryParse set the
                // amount to 0.
                double.TryParse(m_text, out field.enteredAmount);
                m_onChanged(field.enteredAmount);
            });
            return field;
        }

        // Emptying a field's text runs its change listener, which zeroes the amounts it feeds.
        public void ClearBets()
        {
            columns.ForEach(x => x.inputField.text = "");
            rows.ForEach(x => x.inputField.text = "");
            fieldMattrix.ForEach(x => x.ForEach(y => y.inputField.text = ""));
        }
    }
}

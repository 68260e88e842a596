/*
 * A serializable data holder with two card lists and a validity flag; it has no behaviour of its
 * own.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;

namespace Rummy
{
    [System.Serializable]
    public class CardComparisonResult
    {
        public List<Card> additionalCards;
        public List<ServerCardObject> missingCards;
        public bool isAllCardValid;
    }
}

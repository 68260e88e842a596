/*
 * Records the table's requested state and slides the target's local position to the matching
 * vector with a DOTween move; Init places it at the normal position at once, without animation.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// Slides the table between its resting place and the place used for betting (American roulette).
    /// Tables that never move leave targetObject unassigned.
    /// </summary>
    [Serializable]
    public class PositionChangeData
    {
        public enum PositionState
        {
            Normal,
            Betting
        }

        public Transform targetObject;
        public Vector3 normalPosition;
        public Vector3 bettingPosition;
        public float moveDuration = 0.5f;

        /// <summary>
        /// Set before the target check, so GetPositionState reports the requested state even when
        /// no target is assigned.
        /// </summary>
        private PositionState _positionState;

        public void Init()
        {
            _positionState = PositionState.Normal;
            if (targetObject != null)
            {
                targetObject.localPosition = normalPosition;
            }
        }

        public void MoveObjectToState(PositionState m_positionState)
        {
            _positionState = m_positionState;
            if (targetObject != null)
            {
                // Stops any move still running on this transform, so quick state changes don't
                // leave two tweens fighting.
                targetObject.DOKill();
                targetObject.DOLocalMove(m_positionState == PositionState.Betting ? bettingPosition : normalPosition, moveDuration);
            }
        }

        public PositionState GetPositionState()
        {
            return _positionState;
        }
    }
}

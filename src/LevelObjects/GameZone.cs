/*
 * Keeps a local copy of the play zone's current circle and the circle it shrinks toward, by
 * listening for match rules property changes and copying each matching value into a field.
 * Property names it does not know are ignored.
 */
using System;
using MMO.Common.World.Rules;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Зона игры: текущий круг (за ним смерть) и круг, к которому он сужается. Следует за свойствами
    /// правил матча.
    /// </summary>
    public class GameZone : MonoBehaviour
    {
        /// <summary>
        /// All six values stay 0 until their property is raised, and only changes raised after
        /// Start reach this object.
        /// </summary>
        public float centerX;
        public float centerY;
        public float radius;
        public float targetCenterX;
        public float targetCenterY;
        public float targetRadius;

        void Start()
        {
            Core.Game.Instance.onGameRulesPropertyChanged += OnGameRulesPropertyChanged;
        }

        void OnDestroy()
        {
            // Unsubscribing here stops the event from calling into a destroyed object.
            Core.Game.Instance.onGameRulesPropertyChanged -= OnGameRulesPropertyChanged;
        }

        void OnGameRulesPropertyChanged(string name, object value)
        {
            switch (name)
            {
                // Convert.ToSingle accepts any boxed numeric type, so an int 50 becomes 50f; a
                // value it cannot convert throws.
                case Domination.ZoneCenterX: centerX = Convert.ToSingle(value); break;
                case Domination.ZoneCenterY: centerY = Convert.ToSingle(value); break;
                case Domination.ZoneRadius: radius = Convert.ToSingle(value); break;
                case Domination.ZoneTargetCenterX: targetCenterX = Convert.ToSingle(value); break;
                case Domination.ZoneTargetCenterY: targetCenterY = Convert.ToSingle(value); break;
                case Domination.ZoneTargetRadius: targetRadius = Convert.ToSingle(value); break;
            }
        }
    }
}

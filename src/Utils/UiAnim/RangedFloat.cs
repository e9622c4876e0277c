/*
 * A serializable float range that picks random values, and an attribute that bounds its slider in
 * the editor.
 */
using System;
using UnityEngine;

namespace Utils.UiAnim {
    [Serializable]
    public struct RangedFloat {
        public float minValue;
        public float maxValue;

        /// <summary>
        /// Unity's float Random.Range includes both ends, so either bound can come back.
        /// </summary>
        public float GetRandom() {
            return UnityEngine.Random.Range (minValue, maxValue);
        }
    }

    /// <summary>
    /// Bounds the editor's slider for a RangedFloat field.
    /// </summary>
    public class MinMaxRangeAttribute : PropertyAttribute {
        public float Min;
        public float Max;

        public MinMaxRangeAttribute(float min, float max) {
            Min = min;
            Max = max;
        }
    }
}

using UnityEngine;

namespace GartaLio
{
    /// <summary>
    /// Limits of a RangedFloat for its Inspector drawer.
    /// </summary>
    public class MinMaxRangeAttribute : PropertyAttribute
    {
        public float Min { get; private set; }
        public float Max { get; private set; }

        public MinMaxRangeAttribute(float aMin, float aMax)
        {
            Min = aMin;
            Max = aMax;
        }
    }
}

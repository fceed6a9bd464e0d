using System;

namespace GartaLio
{
    [Serializable]
    public struct RangedFloat
    {
        public float minValue;
        public float maxValue;
    }
}

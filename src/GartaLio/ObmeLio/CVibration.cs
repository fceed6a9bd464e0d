using System;

namespace GartaLio.ObmeLio
{
    /// <summary>
    /// One motor's vibration: the intensity starts after delay seconds, then falls by decay per second.
    /// </summary>
    [Serializable]
    public class CVibration
    {
        public float intensity;
        public float decay;
        public float delay;
    }
}

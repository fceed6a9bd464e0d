using System;

namespace GartaLio.ObmeLio
{
    public static class CEnumUtils
    {
        public static T[] GetValues<T>()
        {
            return (T[])Enum.GetValues( typeof( T ) );
        }
    }
}

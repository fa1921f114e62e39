// Stand-in for ALib's GoodValue class: ALib is not in this repository.
using System;

namespace ALib
{
    public static class GoodValue
    {
        public static void Assert(bool value)
        {
            if (!value)
            {
                throw new Exception("GoodValue assertion failed");
            }
        }
    }
}

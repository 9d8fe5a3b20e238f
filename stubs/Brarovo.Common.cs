// Stand-in for the host's common libraries Brarovo.Common and Brarovo.Framework.Common (not to be
// had here): the members the plug-in uses.
namespace Brarovo.Common
{
    public class Triplet<TFirst, TSecond, TThird>
    {
        public Triplet(TFirst first, TSecond second, TThird third)
        {
            First = first;
            Second = second;
            Third = third;
        }

        public TFirst First { get; private set; }
        public TSecond Second { get; private set; }
        public TThird Third { get; private set; }
    }
}

namespace Brarovo.Framework.Common
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}

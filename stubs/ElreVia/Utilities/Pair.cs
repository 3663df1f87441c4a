// Stand-in for the host platform: two values kept together.
namespace _3S.ElreVia.Utilities
{
    public class Pair<A, B>
    {
        public A first;

        public B second;

        public Pair(A a, B b)
        {
            first = a;
            second = b;
        }
    }
}

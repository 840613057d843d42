/*
 * Repeat wraps a + b into 0..c-1 by repeated subtraction or addition; for example, Repeat(4, 3, 5)
 * gives 2.
 */
namespace IxdeTo.PokerWorld.Slots.Utils
{
    public class MathUtils
    {
        public static int Repeat(int a, int b, int c)
        {
            a = a + b;

            if (b > 0)
            {
                while (a >= c) a -= c;
            }
            else
            {
                while (a < 0) a += c;
            }
            return a;
        }
    }
}

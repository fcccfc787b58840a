// Stand-in for the FontStashSharp library: FSColor, four bytes R, G, B, A in that order.
namespace FontStashSharp
{
    public struct FSColor
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public FSColor(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }
    }
}

// Stand-in for the XNA framework: KeyboardState, the set of keyboard keys (virtual-key codes 1-255) held down at one moment.
namespace Microsoft.Xna.Framework.Input
{
    public struct KeyboardState
    {
        private ulong keys0, keys1, keys2, keys3;

        public void AddPressedKey(int key) => setKey(key, true);

        internal void RemovePressedKey(int key) => setKey(key, false);

        private void setKey(int key, bool down)
        {
            if (key <= 0 || key > 255)
                return;
            ulong bit = 1UL << (key & 63);
            switch (key >> 6)
            {
                case 0: keys0 = down ? keys0 | bit : keys0 & ~bit; break;
                case 1: keys1 = down ? keys1 | bit : keys1 & ~bit; break;
                case 2: keys2 = down ? keys2 | bit : keys2 & ~bit; break;
                default: keys3 = down ? keys3 | bit : keys3 & ~bit; break;
            }
        }

        public bool IsKeyDown(Keys key)
        {
            int k = (int)key;
            if (k <= 0 || k > 255)
                return false;
            ulong bits = (k >> 6) switch { 0 => keys0, 1 => keys1, 2 => keys2, _ => keys3 };
            return (bits & (1UL << (k & 63))) != 0;
        }
    }
}

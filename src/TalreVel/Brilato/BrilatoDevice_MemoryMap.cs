namespace TalreVel.Brilato
{
    /// <summary>
    /// The meter's registers as read, two bytes per register in host byte order, register n at
    /// byte n * 2. Registers 0..127 cover the whole register map.
    /// </summary>
    class BrilatoDevice_MemoryMap
    {
        public const int RegistersCount = 128;

        public byte[] MemoryMap = new byte[RegistersCount * 2];

        public void Clear()
        {
            System.Array.Clear(MemoryMap, 0, MemoryMap.Length);
        }
    }
}

/*
 * Bundles five integer readings into one struct, copied whole on assignment.
 */
namespace DranoRex
{
    public struct sIdsHardInfo
    {
        public int m_nHddTemp;
        public int m_nCpuTemp;
        public int m_nAmbTemp;
        public int m_nCpuLoad;
        public int m_nFanSpeed;
    }
}

// 替身: 三菱 MX Component 的 ActiveX 控件 (AxActProgTypeLib / AxActUtlTypeLib), 由三菱的安装程序提供, 此处无法获得。
// Stand-in for a PLC station behind MX Component: no network, only a word memory per station
// (its host address), kept for the life of the program so that a reconnect sees the same words.
using System.Collections.Generic;

namespace MXComponent
{
    public class Station
    {
        private static readonly Dictionary<string, Dictionary<string, short>> memories = new Dictionary<string, Dictionary<string, short>>();

        protected string station = "";

        public void CreateControl()
        {
        }

        /// <summary>
        /// 读取软元件的字 (D750 与 d750 为同一软元件), 未写入的字为 0
        /// </summary>
        public int ReadDeviceBlock2(string szDevice, int lSize, out short lData)
        {
            Memory().TryGetValue(szDevice.ToUpperInvariant(), out lData);
            return 0;
        }

        /// <summary>
        /// 写入软元件的字
        /// </summary>
        public int WriteDeviceBlock2(string szDevice, int lSize, ref short lData)
        {
            Memory()[szDevice.ToUpperInvariant()] = lData;
            return 0;
        }

        private Dictionary<string, short> Memory()
        {
            if (!memories.ContainsKey(station))
            {
                memories[station] = new Dictionary<string, short>();
            }
            return memories[station];
        }
    }
}

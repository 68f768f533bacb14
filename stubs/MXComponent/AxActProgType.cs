// 替身: MX Component 的 AxActProgTypeLib.AxActProgType (见 Station.cs)。
namespace AxActProgTypeLib
{
    public class AxActProgType : MXComponent.Station
    {
        public int ActUnitType { get; set; }

        public int ActProtocolType { get; set; }

        public string ActPassword { get; set; }

        /// <summary>
        /// 站的地址, 也是其字内存的名字
        /// </summary>
        public string ActHostAddress
        {
            get { return station; }
            set { station = value; }
        }

        public int Open()
        {
            return 0;
        }
    }
}

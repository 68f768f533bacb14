// 替身: MX Component 的 AxActUtlTypeLib.AxActUtlType (见 Station.cs): 逻辑站号在通讯设置工具中设定, 此处为一个站。
namespace AxActUtlTypeLib
{
    public class AxActUtlType : MXComponent.Station
    {
    }
}

// Stand-in for Visual WebGUI's handle to an image embedded in an assembly.
using System.Drawing;

namespace Gizmox.WebGUI.Common.Resources
{
    public class AssemblyResourceHandle
    {
        public string Name { get; }
        public Image Image { get; }
        public AssemblyResourceHandle(string name, Image image) { Name = name; Image = image; }
    }
}

namespace BrineRia
{
    // Visual Studio
    public enum Enum_VsFile { Others = 0, Text, Image, Xml, Xaml, Dll, Pdb, XmlConfiguration, CsharpProject, CsharpCode, VsPx };
}

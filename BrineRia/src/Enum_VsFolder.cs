namespace BrineRia
{
    // Visual Studio
    public enum Enum_VsFolder { Others = 0, Project, Item, ItemSrc, ItemBin, ItemObj, ItemProperties, Git, Vs };
}

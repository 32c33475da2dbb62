using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using SolmeLin.Shell.Models;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// A node of the project tree: a parent link, an optional bound view, and persistence to XML and
    /// to the binary stream.
    /// </summary>
    public interface IModel : IDisposable, INotifyPropertyChanged
    {
        IModel Parent { get; }
        IViewModel View { get; set; }
        void Save(XElement xele);
        void Load(XElement xele);
        void Save(BinaryWriter writer);
        void Load(BinaryReader reader);
    }
}
